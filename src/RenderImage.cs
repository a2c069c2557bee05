/*
 * Shows a Camera's view inside a UI element. On each Update while active, UpdateCamera measures
 * the RectTransform's screen rect, fits the camera to it, keeps a RenderTexture of the same pixel
 * size, and renders the camera into that texture by hand. mainTexture hands the texture to the
 * Graphic for drawing. The texture is rebuilt when the size changes and released on disable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Camera))]
public class RenderImage : Graphic {

	public float size;
	
	// Cached 
	private Canvas m_canvas;

	private Camera m_camera;
	private RectTransform m_rectTransform;
	private RenderTexture m_renderTexture;

	protected override void OnEnable() {
		m_rectTransform = GetComponent<RectTransform>();

		base.OnEnable();
	}

	protected override void OnDisable() {
		if (m_renderTexture != null) {
			m_renderTexture.Release();
			DestroyImmediate(m_renderTexture);
			m_renderTexture = null;
		}
		
		base.OnDisable();
	}

    void Update() {
		if (gameObject.activeInHierarchy) {
			UpdateCamera();
		}
    }

    public void UpdateCamera() {
		if (m_camera == null) {
			m_camera = GetComponent<Camera>();
		}
		if (m_camera == null) {
			m_camera = gameObject.AddComponent<Camera>();
		}

		// Disabled so that it renders only through the explicit Render call below, into the
		// texture.
		m_camera.enabled = false;

		Rect rect = GetScreenRect(m_rectTransform);

		// Hack to avoid invalid camera rects
		if(rect.width <= 0.001f) {
			rect.width = 1;
		}
		if(rect.height <= 0.001f) {
			rect.height = 1;
		}
		// size scales the view against the rect's shorter side. For example, a 200x100 rect with
		// size 1 gives textureScale 100, and an orthographic camera then gets orthographicSize
		// 50/100 = 0.5.
		float textureScale = size * Mathf.Min(rect.width, rect.height);

		if(m_camera.orthographic) {
			m_camera.orthographicSize = ((rect.height * 0.5f) / textureScale);
			m_camera.ResetAspect();
		} else {
			float d = rect.height;
			float d2 = textureScale;
			m_camera.aspect = rect.width / rect.height;
		}
		
		if(m_renderTexture != null) {
			// Sizes are compared after truncation to int, the same values the texture is created
			// with.
			if(m_renderTexture.width != (int)rect.width || m_renderTexture.height != (int)rect.height) {
				m_renderTexture.Release();
				DestroyImmediate(m_renderTexture);
				m_renderTexture = null;
			}
		}
		
		if (rect.width > 0.0f && rect.height > 0.0f) {
			if (m_renderTexture == null || !m_renderTexture.IsCreated()) {
				Debug.Log("create new renderimage");
				m_renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 24);
				m_renderTexture.hideFlags = HideFlags.DontSave;
				m_renderTexture.Create();

				// Marks the material dirty so the Graphic picks up the new mainTexture.
				SetMaterialDirty();
			}
		
			m_camera.targetTexture = m_renderTexture;
			m_camera.rect = new Rect(0, 0, 1, 1);
			m_camera.Render();
		}
    }
	
	private Rect GetScreenRect(RectTransform rectTransform) {
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);

		float xMin = float.PositiveInfinity, xMax = float.NegativeInfinity, yMin = float.PositiveInfinity, yMax = float.NegativeInfinity;
		Canvas canvas = GetCanvas();
		Camera cam = null;
		// Screen-space-camera canvases project through their camera; any other canvas passes a
		// null camera.
		if(canvas != null &&canvas.renderMode == RenderMode.ScreenSpaceCamera) {
			cam = canvas.worldCamera;
		}

		// Taking the min and max over all four projected corners gives axis-aligned screen bounds
		// even when the element is rotated.
		for(int i = 0; i < 4; ++i) {
			Vector2 screenCoord = RectTransformUtility.WorldToScreenPoint(cam, corners[i]);
			if(screenCoord.x < xMin) xMin = screenCoord.x;
			if(screenCoord.x > xMax) xMax = screenCoord.x;
			if(screenCoord.y < yMin) yMin = screenCoord.y;
			if(screenCoord.y > yMax) yMax = screenCoord.y;
		}

		Rect result = new Rect(xMin, yMin, xMax - xMin, yMax -yMin);
		return result;
	}
	
	private Canvas GetCanvas() {
		Transform t = transform;
		Canvas parent = null;

		parent = t.GetComponentInParent<Canvas>();
		return parent;
	}

	public override Texture mainTexture {
		get
		{
			return m_renderTexture;
		}
	}
}
