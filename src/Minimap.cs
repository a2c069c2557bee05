/*
 * Draws a moving slice of the track centreline as a 2D minimap line and keeps the followed car's
 * icon centred. Init samples the spline once into flattened vertices; each LateUpdate eases t
 * toward the car's road position, starts a window 0.15 behind it and picks 40 points from that
 * window for the line. The minimap hides on pause, race end, the player finishing, or when the
 * minimap setting is not On, and returns on resume or reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Minimap : MonoBehaviour {
	public static Minimap Instance;
	public Transform PlayerIcon = null;
	public CanvasGroup canvasGroup;
	public Spline spline;
	public LineRenderer minimapLine;
	[Range(0, 1)] public float scale = 0.2f;
	[Range(1, 20)] public int step = 10;
	[Range(0, 1)] public float length = 0.3f;
	[Range(0, 1)] public float start;
	public float width = 10f;
	[Range(0, 1)] public float baseAlpha = 0.8f;

	[SerializeField, HideInInspector] private List<Vector3> leftVertices = new List<Vector3>();
	[SerializeField, HideInInspector] private List<Vector3> rightVertices = new List<Vector3>();
	[SerializeField, HideInInspector] private List<Vector3> midVertices = new List<Vector3>();

	private float t;
	private MeshFilter meshFilter;
	private RectTransform rect;
	private bool CalculateRotation = true;
	private Color color = Color.white;

	private bool useMinimap = true;
	private Vector3[] linePoints = new Vector3[40];

	/// <summary>
	/// On a closed spline the window can wrap past 1: start 0.9 with length 0.3 gives end 0.2. On
	/// an open one it stops at 1.
	/// </summary>
	public float end{
		get{
			float end = start + length;
			if(end > 1){
				if(spline.closedSpline) end --;
				else end = 1;
			}
			return end;
		}
		// Unlike the getter, the setter wraps a negative start by adding 1 on open splines too.
		set{
			start = value - length;
			if(start < 0){
				start += 1;
			}
		}
	}	

	void Awake(){
		Instance = this;
		// Init runs before the setting check, and the events are hooked even when the minimap is
		// turned off.
		Init();

		PauseMenu.OnShow += OnPause;
		PauseMenu.OnHide += OnContinue;
		Race.OnResetGame += OnResetGame;
		Race.OnRaceEnd += OnRaceEnd;
		Race.OnPlayerFinished += OnPlayerFinished;

		if(SettingsManager.Instance.GetStringByName("minimap") != "On"){
			gameObject.SetActive(false);
			useMinimap = false;
			return;
		}
	}

	void OnRaceEnd(){
		gameObject.SetActive(false);
	}

	void OnPlayerFinished(ArcadeCarController car, float time){
		if(car.IsPlayer()){
			gameObject.SetActive(false);
		}
	}

	void OnResetGame(){
		gameObject.SetActive(true);
		t = 0;
		UpdateMesh();
	}

	/// <summary>
	/// The events are static, so unhooking here stops them calling into a destroyed minimap.
	/// </summary>
	void OnDestroy(){
		PauseMenu.OnShow -= OnPause;
		PauseMenu.OnHide -= OnContinue;
		Race.OnResetGame -= OnResetGame;
		Race.OnRaceEnd -= OnRaceEnd;
		Race.OnPlayerFinished -= OnPlayerFinished;
	}

	void OnPause(){
		gameObject.SetActive(false);
	}
	
	void OnContinue(){
		gameObject.SetActive(true);
	}

	// Use this for initialization
	public void Init ()
	{
		if(spline == null && SceneReferences.Instance != null)
			spline = SceneReferences.Instance.DefaultSpline;

		rect = GetComponent<RectTransform>();
		color = SceneReferences.Instance.minimapColor;

		GenerateVertices();
		// The line starts fully transparent; GenerateMesh sets its alpha every frame.
		SetMinimapColor(new Color(color.r, color.g, color.b, 0));
	}

	void Start ()
	{
		CalculateRotation = SceneReferences.Instance.autoRotateMinimap;

		if(CalculateRotation)
		{
			// Vector3.Angle is unsigned, so the angle is 0 to 180 degrees before the 8-degree
			// offset.
			float angle = Vector3.Angle((-CameraController.Instance.offset), Vector3.forward);
			transform.localRotation = Quaternion.Euler(0, 0, angle-8);
		}
		else
		{
			// Without auto-rotation the fixed scene angle turns the parent, not this object.
			transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, SceneReferences.Instance.minimapAngle));
		}
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if(canvasGroup.alpha == 0)
			return;

		// OnResetGame and OnContinue can reactivate the object, so a disabled minimap switches
		// itself off again here.
		if(!useMinimap)
		{
			gameObject.SetActive(false);
			return;
		}

		ArcadeCarController car = GameManager.Instance.PlayerCar;
		if(car == null)
		{
			car = GameManager.Instance.GetGhost();
		}
		if(car == null)
			return;

		float pt = car.GetRoadT(true);
		t = Utils.LerpAround01(t, pt, Time.deltaTime);

		UpdateMesh();

		// track player pos in minimap
		if(PlayerIcon != null){
			Vector3 iconPosition = PlayerIcon.position;

			// The icon's offset in the parent's space is subtracted from the anchored position,
			// moving the map so the icon sits at the parent's origin; only x and y count.
			Vector3 direction = transform.parent.InverseTransformPoint(iconPosition);

			direction.z = 0;

			rect.anchoredPosition3D -= direction;
		}
	}

	/// <summary>
	/// Wraps by whole units into 0 to 1, keeping exactly 1: -0.1 gives 0.9 and 1.2 gives 0.2.
	/// </summary>
	float ClosedT(float t)
	{
		for(; t > 1; t--)
		{}

		for(; t < 0; t++)
		{}

		return t;
	}
	
	public void UpdateMesh()
	{
		// Starting 0.15 behind t centres the car in the default 0.3-long window; open splines
		// clamp at 0 instead of wrapping.
		if(!spline.closedSpline)
		start = Mathf.Clamp01(t - 0.15f);
		else start = ClosedT(t - 0.15f);
		GenerateMesh();
	}

	public void GenerateVertices ()
	{
		// Each spline point yields 1/scale samples: 100 points with scale 0.2 give step 0.002,
		// about 500 vertices.
		float step = 1.0f / spline.RealPoints.Count * scale;
		Spline.SplinePosition sp;
		Vector3 up;
		float shift = 0f;
		leftVertices.Clear();
		rightVertices.Clear();
		midVertices.Clear();

		// Build the vertices
		for (float t = 0; t <= 1f; t += step)
		{
			sp = spline.GetPoint(t, true);
			// switch z, y axis for 2d minimap
			sp.pos.y = sp.pos.z;
			// Spline z becomes minimap y, and each later vertex sits 0.001 further toward negative
			// z.
			sp.pos.z = -shift;

			sp.dir.y = sp.dir.z;
			sp.dir.z = 0f;
			sp.dir = sp.dir.normalized;

			// Crossing the flattened direction with -forward gives its in-plane perpendicular,
			// which offsets the left and right edges by width.
			up = Vector3.Cross(sp.dir, -Vector3.forward);
			Vector3 l = sp.pos + up * width;
			Vector3 r = sp.pos - up * width;
			leftVertices.Add(l);
			rightVertices.Add(r);
			midVertices.Add(sp.pos);

			shift += 0.001f;
		}
	}

	public void SetMinimapColor(Color c){
		minimapLine.sharedMaterial.color = c;
	}

	public void GenerateMesh()
	{
		// Line alpha follows the canvas group and is 0 while the canvas is inactive.
		float canvasAlpha = canvasGroup.gameObject.activeInHierarchy?canvasGroup.alpha:0;
		SetMinimapColor(new Color(color.r, color.g, color.b, canvasAlpha * baseAlpha));

		// Picks 40 evenly spaced points from start across the window. On a closed spline indices
		// wrap once, so length must stay at or below 1; on an open one they stop at the last vertex.
		int initialVertexCountInverse = (int)(start * (midVertices.Count-1));

		int stepVertexCountInverse = (int)(midVertices.Count * length) / step;


		int lineCount = 40;
		int initialPointIndex = initialVertexCountInverse;
		// span of vertices covered by the line
		int gap = (int)(midVertices.Count * length);
		// With 500 vertices and length 0.3, gap is 150 and deltaCount 3, so the 40 points span 120
		// vertices; a gap under 40 makes deltaCount 0 and every point the same vertex.
		int deltaCount = gap / lineCount;
		for(int i = 0; i < lineCount; i ++){
			initialPointIndex = initialVertexCountInverse + i * deltaCount;
			if(initialPointIndex >= midVertices.Count){
				if(spline.closedSpline) initialPointIndex -= midVertices.Count;
				else initialPointIndex = midVertices.Count - 1;
			}
			linePoints[i] = midVertices[initialPointIndex];
		}

		minimapLine.SetPositions(linePoints);
	}
}
