/*
 * Packs car textures into one render-texture atlas and points car meshes at it. Names are
 * registered with AddTexture; Pack then loads each texture from Resources, lays a quad clone per
 * texture into a grid, renders the grid once through this object's camera, and rewrites every
 * car's mesh UVs into its own cell with one shared material instance. The atlas is rebuilt only on
 * the first Pack and after AddTexture adds a new name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One atlas cell: pos is its lower-left corner and size its side, both in atlas UV units; tex is
/// set only while Pack draws.
/// </summary>
public class AtlasTexture
{
	public Texture tex;
	public Vector2 pos;
	public Vector2 size;
}

public class MeshRenderOptimizer : MonoBehaviour {
	public static MeshRenderOptimizer Instance = null;
	int index = 0;

	public GameObject quad;
	private Camera m_camera;               // Camera
	private RenderTexture m_renderTexture;  // Render Tex
	
	// material used by renderer
	public Material combinedMaterial = null;
	private Material combinedMaterialInstance = null;
	public Material unlitMaterial;
	Dictionary<string, AtlasTexture> textures = new Dictionary<string, AtlasTexture>();
	bool atlasDirty = true;

	void Awake(){
		m_camera = GetComponent<Camera>();
		Instance = this;
	}

	public void Clear ()
	{
		textures.Clear();
	}
	
	public bool Contains (string name)
	{
		return textures.ContainsKey(name);
	}

	public void AddTexture (string name)
	{
		// Duplicate names are ignored and do not force a rebuild.
		if(!textures.ContainsKey(name))
		{
			AtlasTexture texture = new AtlasTexture();
			texture.tex = null;
			
			textures.Add(name, texture);
			atlasDirty = true;
		}
	}

	// prepare atlas texture coord area
	public void Pack ()
	{
		if(atlasDirty)
		{
			int textureCount = textures.Count;
			string textureQuality = SettingsManager.Instance.GetStringByName("textureQuality");
			// Quality divides the atlas size: Low by 4, High by 1, anything else by 2.
			int exceptionQuality = 2;
			if(textureQuality == "Low")
				exceptionQuality = 4;
			else if(textureQuality == "High")
				exceptionQuality = 1;

			int atlasCount = 2;
			int size = 512 / exceptionQuality;
			// Up to 4 textures use a 2×2 grid, 5 to 9 a 3×3 grid and 10 or more a 4×4 grid; 6
			// textures on Low give a 256-pixel 3×3 atlas with unit 1/3.
			if(textureCount > 4)
			{
				atlasCount = 3;
				size = 1024 / exceptionQuality;
			}
			if(textureCount > 9)
			{
				atlasCount = 4;
				size = 1024 / exceptionQuality;
			}

			// process the textures
			int index = 0;
			float unit = 1.0f / atlasCount;
			foreach(KeyValuePair<string, AtlasTexture> texture in textures)
			{
				// Cells fill row by row: in a 3×3 grid the texture at index 4 gets pos (1/3, 1/3).
				texture.Value.pos = new Vector2((index % atlasCount) * unit, (index / atlasCount) * unit);
				texture.Value.size = new Vector2(unit, unit);
				
				index ++;
			}

			quad.SetActive(true);

			// set basic quad
			quad.GetComponent<MeshRenderer>().material = unlitMaterial;

			DestroyTexture();
			
			m_renderTexture = new RenderTexture(size, size, 0, RenderTextureFormat.ARGB32); // Create Render Tex
			m_renderTexture.hideFlags = HideFlags.HideAndDontSave;
			m_camera.targetTexture = m_renderTexture;

			// temp quad settings
			List<GameObject> quads = new List<GameObject>();

			foreach(KeyValuePair<string, AtlasTexture> texture in textures)
			{
				Texture file = Resources.Load<Texture>("CarTextures/" + texture.Key);
				texture.Value.tex = file;

				Debug.Log("loading texture: " + "CarTextures/" + texture.Key);

				Vector2 thisPos = texture.Value.pos / unit;

				GameObject thisQuad = GameObject.Instantiate(quad) as GameObject;
				thisQuad.transform.parent = transform;
				
				float x = thisPos.x - atlasCount * 0.5f;
				float y = thisPos.y - atlasCount * 0.5f;

				thisQuad.transform.localScale  = Vector3.one * unit;
				// Cells are centred so the grid tiles a 1×1 square around the local origin at z 5:
				// in a 2×2 grid column 0 lands at x -0.25 and column 1 at 0.25.
				thisQuad.transform.localPosition = new Vector3( x * unit + unit * 0.5f, y * unit + unit * 0.5f, 5);
				
				thisQuad.GetComponent<MeshRenderer>().material.mainTexture = texture.Value.tex;
				quads.Add(thisQuad);
			}
			
			// render to our atlas texture
			quad.GetComponent<MeshRenderer>().material.mainTexture = m_renderTexture;
			combinedMaterialInstance = new Material(combinedMaterial);
			combinedMaterialInstance.mainTexture = m_renderTexture;
			
			// The camera renders only on this explicit call and is disabled right after, so the
			// atlas is drawn once per rebuild.
			m_camera.enabled = true;
			m_camera.Render();
			quad.GetComponent<MeshRenderer>().material = combinedMaterialInstance;
			m_camera.enabled = false;
			quad.SetActive(false);

			for(int i = 0; i < quads.Count; i ++)
			{
				Destroy(quads[i].gameObject);
			}

			// Dropping the references before unloading unused assets lets the source textures go
			// now that their pixels live in the atlas.
			foreach(KeyValuePair<string, AtlasTexture> texture in textures)
			{
				texture.Value.tex = null;
			}
			Resources.UnloadUnusedAssets();

			Debug.Log("packed " + textures.Count + " textures");
			atlasDirty = false;
		}

		// update uv for texture atlas
		List<ArcadeCarController> cars = GameManager.Instance.Cars;

		// UVs are refreshed for all cars even when the atlas was not rebuilt.
		for(int i = 0; i < cars.Count; i ++)
		{
			UpdateUV(cars[i].carRenderers, cars[i].textureName);
		}

	}

	// Update is called once per frame
	void Update () {
	}


	void OnDestroy () {
		DestroyTexture();
	}

	void DestroyTexture ()
	{
		if(m_renderTexture)
		{
			m_renderTexture.Release();
			DestroyImmediate(m_renderTexture);
			m_renderTexture = null;
		}
	}

	public void UpdateUV (MeshRenderer[] objects, string textureName)
	{
		for(int i = 0; i < objects.Length; i ++)
		{
			Mesh mesh = objects[i].GetComponent<MeshFilter>().mesh;
			
			Vector2[] uv = mesh.uv;
			
			// Unscaled UVs are kept in uv2: the first call takes them from uv, later calls read
			// them back from uv2, so repeated Packs never scale coordinates twice.
			Vector2[] uv2 = mesh.uv2;
			if(uv2.Length > 0)
				uv = uv2;
			
			mesh.uv2 = uv;

			if(textures.ContainsKey(textureName))
			{
				Vector2 textureOffset = textures[textureName].pos;
				float textureScale = textures[textureName].size.x; 
				
				for(int j = 0; j < uv.Length; j++)
				{
					// For example uv (0.5, 0.5) in a cell at (1/3, 0) with size 1/3 becomes (0.5,
					// 0.1667).
					uv[j] = uv[j] * textureScale + textureOffset;
				}
			}
			else
			{
				// A missing name leaves the UVs unscaled, but the renderer still gets the atlas
				// material.
				Debug.LogError("not found in the atlas!!" + textureName);
			}
			
			mesh.uv = uv;
			objects[i].GetComponent<MeshFilter>().mesh = mesh;

			objects[i].material = combinedMaterialInstance;
		}
	}
}
