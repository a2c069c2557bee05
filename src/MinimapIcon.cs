using UnityEngine;
using UnityEngine.UI;

public class MinimapIcon : MonoBehaviour {

	ArcadeCarController car = null;
	Image image = null;
	Spline defaultSpline;
	Minimap minimapInstance;

	public Color PlayerColor = Color.blue;
	public Color OtherColor = Color.red;
	private Color iconColor;

	// Use this for initialization
	void Start () {
		minimapInstance = Minimap.Instance;

		image = GetComponent<Image>();
		car = GetComponentInParent<ArcadeCarController>();
		defaultSpline = SceneReferences.Instance.DefaultSpline;

		// No icon for ghosts in cup races, or when there is no minimap or car.
		if(minimapInstance == null || car == null || (car.IsGhost() && GameManager.currentCupTrack != null)){
			gameObject.SetActive(false);
		}
		else{
			iconColor = car.IsPlayer() ? PlayerColor : OtherColor;
			
			transform.SetParent(minimapInstance.transform, false);
			
			// The player icon, or in ghost view mode the icon of the ghost the minimap follows, is
			// drawn on top and becomes the one the minimap keeps centred.
			if(GameManager.Instance.Settings.GhostViewMode ? car == GameManager.Instance.GetGhost() : car.IsPlayer())
			{
				transform.SetAsLastSibling();
				minimapInstance.PlayerIcon = transform;
			}
			else
			{
				transform.SetAsFirstSibling();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(!car.gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			return;
		}

		float t = car.GetRoadT(false);

		// When start > end the window wraps past 1, so either side counts as inside.
		if(minimapInstance.start < minimapInstance.end)
		{
			image.enabled = t >= minimapInstance.start && t <= minimapInstance.end;
		}
		else
		{
			image.enabled = t >= minimapInstance.start || t <= minimapInstance.end;
		}
		
		if(image.enabled)
		{
			// Fades within 0.05 of either window edge: 0.025 inside gives alpha 0.5 times the
			// canvas and base alpha.
			float d = Mathf.Min(Mathf.Abs(minimapInstance.start-t), Mathf.Abs(minimapInstance.end-t))/0.05f;
			iconColor.a = Mathf.Clamp01(d) * minimapInstance.canvasGroup.alpha * minimapInstance.baseAlpha;
			
			image.color = iconColor;
			
			Vector3 pos = defaultSpline.transform.InverseTransformPoint(car.transform.position);
			pos.y = pos.z;
			pos.z = 0;
			
			transform.localPosition = pos;
		}
	}
}
