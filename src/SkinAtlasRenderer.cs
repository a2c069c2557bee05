/*
 * Renders car skin instances into one shared render-texture atlas and remaps car mesh UVs into
 * each skin's cell. AddSkin instantiates skin prefabs as children and marks the atlas dirty, and
 * AddCar records a car's mesh renderers and marks UVs dirty. When the atlas is dirty, Pack lays
 * the skins out in a grid through GetTextureSize and sizes the texture. It then renders once with
 * the camera, hides the skins and flags every car for a UV rewrite. UpdateUVs then moves each
 * car's UVs into its skin's cell, assigns an atlas material and raises OnUpdateUVs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkinAtlasRenderer : MonoBehaviour
{
	private Camera m_camera;

	public Material combinedMaterial;

	public Material combinedMaterialInGame;

	public Material ghostMaterial;

	public bool garageRender;

	private RenderTexture m_renderTexture;

	public static Action OnUpdateUVs;

	/// <summary>
	/// Keyed by CarSkinDef.uniqueID; an AtlasCarDef's skinName must match one of these keys for its
	/// UVs to be remapped.
	/// </summary>
	private Dictionary<string, AtlasSkin> skins = new Dictionary<string, AtlasSkin>();

	/// <summary>
	/// Starts true so the first Pack always lays out and renders the atlas.
	/// </summary>
	private bool atlasDirty = true;

	private bool uvDirty = true;

	/// <summary>
	/// Keyed by the name passed to AddCar.
	/// </summary>
	private Dictionary<string, AtlasCarDef> cars = new Dictionary<string, AtlasCarDef>();

	public static SkinAtlasRenderer Instance = null;

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		// Each Awake overwrites Instance, so it refers to the last renderer that woke.
		Instance = this;
	}

	public void Clear()
	{
		U2.Debugger.LogFormatColor("red", "cars count = {0}", cars.Count);
		cars.Clear();
		U2.Debugger.LogFormatColor("red", "skins count = {0}", skins.Count);
		Dictionary<string, AtlasSkin>.Enumerator enumerator = skins.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, AtlasSkin> current = enumerator.Current;
			if (current.Value != null && null != current.Value.skinInstance)
			{
				current.Value.skinInstance.SetActive(false);
				UnityEngine.Object.Destroy(current.Value.skinInstance);
			}
			else
			{
				U2.Debugger.LogFormatColor("red", "skin.Value = {0}", current.Value);
				U2.Debugger.LogFormatColor("red", "skin.Value.skinInstance = {0}", current.Value.skinInstance);
			}
		}
		skins.Clear();
	}

	public bool Contains(string name)
	{
		return skins.ContainsKey(name);
	}

	/// <summary>
	/// A name already registered is ignored, and the renderer list is captured now, so renderers
	/// added under renderRoot later are not remapped.
	/// </summary>
	public void AddCar(string name, string skinName, GameObject renderRoot, bool ghost = false)
	{
		if (!cars.ContainsKey(name))
		{
			AtlasCarDef atlasCarDef = new AtlasCarDef();
			atlasCarDef.ghost = ghost;
			atlasCarDef.skinName = skinName;
			atlasCarDef.renderers = renderRoot.GetComponentsInChildren<MeshRenderer>();
			cars.Add(name, atlasCarDef);
			uvDirty = true;
		}
	}

	public void AddSkin(GameObject prefab, CarSkinDef carSkin)
	{
		if (!skins.ContainsKey(carSkin.uniqueID))
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
			// worldPositionStays false keeps the prefab's local transform; GetTextureSize sets the
			// final cell position before rendering.
			gameObject.transform.SetParent(base.transform, false);
			CarBaseSkin component = gameObject.GetComponent<CarBaseSkin>();
			component.SetSkin(carSkin);
			AtlasSkin atlasSkin = new AtlasSkin();
			atlasSkin.skinInstance = gameObject;
			skins.Add(carSkin.uniqueID, atlasSkin);
			atlasDirty = true;
		}
	}

	public void Pack()
	{
		if (atlasDirty)
		{
			// GetTextureSize also activates and positions every skin, so it must run before
			// DoRender.
			int textureSize = GetTextureSize();
			UpdateTexture(textureSize);
			DoRender();
			atlasDirty = false;
			uvDirty = true;
			// Every car's own flag is set because cell positions may have moved, and UpdateUV
			// skips cars whose flag is clear.
			foreach (KeyValuePair<string, AtlasCarDef> car in cars)
			{
				car.Value.uvDirty = true;
			}
		}
		UpdateUVs();
	}

	public void DoRender()
	{
		m_camera.enabled = true;
		// The camera stays disabled except for this one manual render, so the atlas is drawn only
		// when Pack asks.
		m_camera.Render();
		m_camera.enabled = false;
		Dictionary<string, AtlasSkin>.Enumerator enumerator = skins.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.skinInstance.gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		DestroyTexture();
	}

	/// <summary>
	/// Example: 5 skins outside the garage give divisor 2, gridSize 3 and texture 1024/2 = 512;
	/// skin index 4 gets pos (1/3, 1/3), so x = 1 - 1.5 = -0.5 and local x = -0.5/3 + 1/6 = 0, the
	/// centre cell. With no skins the grid is 1 and the result 256.
	/// </summary>
	public int GetTextureSize()
	{
		int count = skins.Count;
		int divisor = 2;
		int gridSize = 1;
		int textureSize = 256;
		// The garage menu state or the garageRender flag selects full-size textures, which makes a
		// single skin 1024 instead of 256.
		if (MenuStateController.Instance != null && MenuStateController.Instance.IsGarage())
		{
			divisor = 1;
			textureSize = 1024;
		}
		if (garageRender)
		{
			divisor = 1;
			textureSize = 1024;
		}
		if (count > 1)
		{
			gridSize = 2;
			textureSize = 512 / divisor;
		}
		if (count > 4)
		{
			gridSize = 3;
			textureSize = 1024 / divisor;
		}
		if (count > 9)
		{
			gridSize = 4;
			textureSize = 1024 / divisor;
		}
		if (count > 16)
		{
			gridSize = 6;
			textureSize = 2048 / divisor;
		}
		int index = 0;
		float cellSize = 1f / (float)gridSize;
		float skinScale = 0.1f;
		Dictionary<string, AtlasSkin>.Enumerator enumerator = skins.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.skinInstance.gameObject.SetActive(true);
			enumerator.Current.Value.pos = new Vector2((float)(index % gridSize) * cellSize, (float)(index / gridSize) * cellSize);
			enumerator.Current.Value.size = new Vector2(cellSize, cellSize);
			Vector2 vector = enumerator.Current.Value.pos / cellSize;
			float x = vector.x - (float)gridSize * 0.5f;
			float y = vector.y - (float)gridSize * 0.5f;
			enumerator.Current.Value.skinInstance.transform.localScale = Vector3.one * cellSize * skinScale;
			enumerator.Current.Value.skinInstance.transform.localPosition = new Vector3(x * cellSize + cellSize * 0.5f, y * cellSize + cellSize * 0.5f, 5f);
			index++;
		}
		return textureSize;
	}

	private void UpdateTexture(int textureSize)
	{
		// The texture is rebuilt only when the size changes; each rebuild rebinds the camera and
		// all three materials.
		if (m_renderTexture == null || m_renderTexture.width != textureSize || m_renderTexture.height != textureSize)
		{
			DestroyTexture();
			m_renderTexture = new RenderTexture(textureSize, textureSize, 0, RenderTextureFormat.Default);
			m_renderTexture.hideFlags = HideFlags.DontSave;
			m_renderTexture.antiAliasing = 8;
			m_camera.targetTexture = m_renderTexture;
			combinedMaterial.mainTexture = m_renderTexture;
			combinedMaterialInGame.mainTexture = m_renderTexture;
			// A copy is made so the texture is set on this instance instead of the assigned
			// material asset.
			ghostMaterial = new Material(ghostMaterial);
			ghostMaterial.mainTexture = m_renderTexture;
		}
	}

	private void DestroyTexture()
	{
		if (m_renderTexture != null)
		{
			m_renderTexture.Release();
			UnityEngine.Object.Destroy(m_renderTexture);
			m_renderTexture = null;
		}
	}

	public RenderTexture GetCameraTexture()
	{
		if (m_camera != null)
		{
			// Dropping the reference hands the texture to the caller: DestroyTexture will no
			// longer release it, and the next UpdateTexture creates a fresh one.
			m_renderTexture = null;
			return m_camera.targetTexture;
		}
		return null;
	}

	/// <summary>
	/// Runs only when uvDirty is set; AddCar and a re-pack in Pack both set it.
	/// </summary>
	public void UpdateUVs()
	{
		if (uvDirty)
		{
			foreach (KeyValuePair<string, AtlasCarDef> car in cars)
			{
				UpdateUV(car.Value);
			}
			uvDirty = false;
			if (OnUpdateUVs != null)
			{
				OnUpdateUVs();
			}
		}
	}

	/// <summary>
	/// uv2 keeps the mesh's original UVs, so repeated calls remap from the originals instead of
	/// compounding. Example: original (0.5, 0.5) in a 1/3 cell at pos (1/3, 0) becomes (0.5/3 +
	/// 1/3, 0.5/3) = (0.5, 0.167); only size.x is used because cells are square.
	/// </summary>
	private void UpdateUV(AtlasCarDef atlasCar)
	{
		bool inGame = !(SceneManager.GetActiveScene().name == Singleton.mainmenuScene);
		Material material = null;
		if (atlasCar.ghost)
		{
			// One ghost material copy per call is shared by all of this car's renderers.
			material = new Material(ghostMaterial);
		}
		if (atlasCar.uvDirty)
		{
			MeshRenderer[] renderers = atlasCar.renderers;
			string skinName = atlasCar.skinName;
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] != null)
				{
					MeshFilter component = renderers[i].GetComponent<MeshFilter>();
					if (component != null)
					{
						// MeshFilter.mesh returns a per-renderer instance, so the UV edits do not
						// touch the shared mesh asset.
						Mesh mesh = component.mesh;
						if (mesh != null)
						{
							Vector2[] uv = mesh.uv;
							Vector2[] uv2 = mesh.uv2;
							if (uv2.Length > 0)
							{
								uv = uv2;
							}
							mesh.uv2 = uv;
							if (skins.ContainsKey(skinName))
							{
								Vector2 pos = skins[skinName].pos;
								float x = skins[skinName].size.x;
								for (int j = 0; j < uv.Length; j++)
								{
									uv[j] = uv[j] * x + pos;
								}
								mesh.uv = uv;
								renderers[i].GetComponent<MeshFilter>().mesh = mesh;
								if (atlasCar.ghost)
								{
									renderers[i].material = material;
								}
								else if (inGame)
								{
									renderers[i].material = combinedMaterialInGame;
								}
								else
								{
									// Outside the game scene each renderer gets its own copy of
									// the combined material.
									renderers[i].material = new Material(combinedMaterial);
								}
							}
							else
							{
								Debug.LogError("not found in the atlas!!" + skinName);
							}
						}
						else
						{
							Debug.LogError("updateUV: mesh null");
						}
					}
					else
					{
						Debug.LogError("UpdateUV:MeshFilter null");
					}
				}
				else
				{
					Debug.LogError("UpdateUV: object null");
				}
			}
			// The flag is cleared even when some renderers failed, so those are not retried until
			// the next re-pack.
			atlasCar.uvDirty = false;
		}
	}
}
