/*
 * Renders the shadow meshes of registered items into one shared render texture laid out as a
 * square grid. Each item's shadow receiver samples its own cell of that texture. Items join
 * through AddRenderItem. On the next LateUpdate after the count changes, the texture is rebuilt at
 * a grid size that fits the count, and InitItems reassigns the cells. Each frame, the shadow
 * meshes of visible items are turned to follow their target relative to the light, then the camera
 * renders once into the texture.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent ( typeof (Camera ))]
public class CarShadowRender : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Groups the receiver renderer that shows the texture, the shadow mesh placed in the camera's
	/// view, the transform it follows and the visibility check. The constructor caches the first
	/// MeshRenderer found under shadowMesh.
	/// </summary>
	public class ShadowRenderItem {
		public Renderer shadowRenderer;
		public Transform shadowMesh;
		public Transform shadowTarget;
		public CarVisibilityHelper visibilityHelper;
		public MeshRenderer shadowMeshRenderer;

		public ShadowRenderItem(Renderer shadowRenderer, Transform shadowMesh, Transform shadowTarget, CarVisibilityHelper visibilityHelper){
			this.shadowRenderer = shadowRenderer;
			this.shadowMesh = shadowMesh;
			this.shadowTarget = shadowTarget;
			this.visibilityHelper = visibilityHelper;
			this.shadowMeshRenderer = shadowMesh.GetComponentInChildren<MeshRenderer>();
		}
	}

	private Camera m_camera;
	private RenderTexture m_renderTexture ;
	public int width = 64;
	public int height = 64;

	private List<ShadowRenderItem> items = new List<ShadowRenderItem>();

	public static CarShadowRender Instance;

	private Transform light;

	private int prevCount = 0;

	private bool simpleShadows = false;

	void Awake()
	{
		simpleShadows = true;
	}

	public void AddRenderItem(ShadowRenderItem sr)
	{
		items.Add(sr);
	}

	void OnDestroy()
	{
		DestroyTexture();
	}

	private void CreateTexture()
	{
		// Picks the smallest grid side i from 1 to 4 with i*i at least the item count. For
		// example, 5 items give 3, a 3x3 grid. Zero items give 1, and above 16 items the loop
		// never breaks, so size stays 1.
		int size = 1;
		for(int i = 1;i < 5;i++){
			if(i*i >= items.Count){
				size = i;
				break;
			}
		}

		m_renderTexture = new RenderTexture(width * size, height * size, 0, RenderTextureFormat.ARGB32);
		m_renderTexture.hideFlags = HideFlags.HideAndDontSave;
		m_camera.targetTexture = m_renderTexture;

		InitItems(size);

		Debug.Log("create texture with size: " + size);
	}

	private void InitItems(int size)
	{
		for(int i = 0;i < items.Count;i++){
			items[i].shadowRenderer.material.mainTexture = m_renderTexture;
			items[i].shadowRenderer.GetComponent<FastShadowReceiver.MeshShadowReceiver>().uvID = i;
			items[i].shadowRenderer.GetComponent<FastShadowReceiver.MeshShadowReceiver>().uvWidthCount = size;
			items[i].shadowRenderer.GetComponent<FastShadowReceiver.MeshShadowReceiver>().uvHeightCount = size;

			float x1 = 1f/size;
			// Item i goes to column i / size and row i % size, and each cell is
			// 2*orthographicSize/size wide. For example, with size 2, item 3 lands at (1, 1) in
			// cell units. Each mesh is also scaled by 1/size to fit its cell.
			float x = (i / size) * m_camera.orthographicSize * x1 * 2f;
			float y = ((i % size) * m_camera.orthographicSize * x1 * 2f);
			float z = 4f;

			// Shifts the grid toward negative x and y. A single cell needs no shift, and size 3
			// shifts by two cell halves instead of one.
			Vector2 ad = new Vector2(-m_camera.orthographicSize * x1, -m_camera.orthographicSize * x1);
			if(size == 1){
				ad = Vector2.zero;
			}else if(size == 3 || size == 5){
				ad = new Vector2(-m_camera.orthographicSize * x1 * 2, -m_camera.orthographicSize * x1 * 2);
			}

			items[i].shadowMesh.localPosition =  new Vector3(x + ad.x, y + ad.y, z);
			items[i].shadowMesh.localScale =  Vector3.one * x1;
		}
	}

	private void DestroyTexture()
	{
		if(m_renderTexture != null)
		{
			m_renderTexture.Release() ;
			DestroyImmediate(m_renderTexture) ;
			m_renderTexture = null ;
		}
	}

	void LateUpdate()
	{
		// Awake sets this flag. While it stays true, no texture is built and nothing is rendered.
		if(simpleShadows){
			return;
		}

		// A change in item count destroys the texture, so the block below rebuilds it with a new
		// grid size and fresh cell assignments.
		if(prevCount != items.Count){
			DestroyTexture();
			prevCount = items.Count;
		}

		if(m_renderTexture == null){
			CreateTexture();
			light = SceneReferences.Instance.CarShadowLight;
		}

		if(m_renderTexture != null){
			for(int i = 0;i < items.Count;i++){
				bool vis = items[i].visibilityHelper.IsVisible();
				items[i].shadowMeshRenderer.enabled = vis;
				if(vis){
					if(items[i].shadowTarget != null){
						// The rotation uses the light's forward with the target's forward as up.
						// Applying its inverse to the target's rotation expresses the target's
						// orientation in the light's frame.
						Quaternion lightRotation = Quaternion.LookRotation(light.forward, items[i].shadowTarget.forward);
						if(items[i].shadowMesh != null){
							items[i].shadowMesh.rotation = Quaternion.Inverse(lightRotation) * items[i].shadowTarget.rotation;
						}
					}
				}

			}

			// Renders manually once per frame, after every visible shadow mesh has been posed.
			m_camera.Render();
		}
	}

	public Texture mainTexture { get { return m_renderTexture; } }

	public Camera GetCamera()
	{
		return m_camera;
	}
}
