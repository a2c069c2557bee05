/*
 * Drives a menu tutorial overlay from a singleton that holds TutorialItem entries whose targets
 * can be swapped at run time. ShowTutorial copies the chosen item's target, margin and button
 * hookup into fields, then calls UpdateArea or SetArea(false). The highlight is four anchored
 * panels (left, right, top, bottom) and a frame that surround the target's screen rectangle, with
 * pointers placed over it. A separate list of TextInfoItem messages counts down, slides each
 * expired message off screen and turns the pointers back on once no message is still showing.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaNex;
using TMPro;
using System.Collections.Generic;

public class MenuTutorialControllerTemp : MonoBehaviour
{
	[System.Serializable]
	public class TutorialItem
	{
		public string ID;
		public RectTransform targetItem;
		public RectTransform targetItemRight;
		public string tutorialText;
		public bool left = true;
		public float margin = 20f;
		public bool isButton = true;
		public Vector2 pointer = new Vector2(0f,0f);
		public bool showHighlight = true;
		public bool showPointer = true;
	}

	/// <summary>
	/// A timed message; keepTime only counts down once isEnd is set or isEndKeepTime is cleared.
	/// </summary>
	public class TextInfoItem
	{
		public GameObject Obj;
		public float keepTime;
		public bool isEnd;
		public string strTextInfo = string.Empty;
		public bool isEndKeepTime = true;
	}

	public Camera uiCamera;
	private float transitionTime = 0.25f;
	private float direction = 1f;
	private RectTransform target;
	private RectTransform targetRight;
	public RectTransform left;
	public RectTransform right;
	public RectTransform top;
	public RectTransform bottom;
	public RectTransform frame;

	public TextMeshProUGUI tutorialText;

	public RectTransform targetPosition1;
	public RectTransform targetPosition2;
	public RectTransform pointer;
	public RectTransform pointer2;
	public RectTransform Turoral_Fresh;

	private static MenuTutorialControllerTemp _instance;
	private float transitionTimer;
	private float margin;
	private string showID = string.Empty;
	private Vector3 targetWorldPosition = Vector3.zero;
	private bool animate;
	private TutorialItem currentItem;

	private bool showTutorial;
	public static string currentID = string.Empty;
	/// <summary>
	/// True only while root is assigned and active in the hierarchy.
	/// </summary>
	public bool isOpen
	{
		get
		{
			return root != null && root.activeInHierarchy;
		}
	}
	private float delayTimer;

	[SerializeField]
	public List<TutorialItem>  tutorialItems = new List<TutorialItem>();

	public List<TextInfoItem>  ShowTextInfoList = new List<TextInfoItem>();

	/// <summary>
	/// Finished messages are collected here and removed after the loop, because removing from
	/// ShowTextInfoList inside its foreach would break the enumerator.
	/// </summary>
	public List<TextInfoItem>  deleteList = new List<TextInfoItem>();

	public GameObject root;

	private bool bIsPauseSence = false;
	private TextInfoItem itemFirstShow;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; a second instance's Awake replaces the first.
	/// </summary>
	public static MenuTutorialControllerTemp Instance
	{
		get
		{
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		// Snaps both pointers to their configured anchor positions before any tutorial runs.
		pointer.transform.position = targetPosition1.transform.position;
		pointer2.transform.position = targetPosition2.transform.position;

	}

	private void OnDestroy()
	{
		Instance = null;
	}

	void Update()
	{
	}

	private void checkDeleteTextInfo()
	{
		foreach (var item in ShowTextInfoList) {
			if (item.isEndKeepTime && !item.isEnd) {
				continue;
			}

			// Each call removes 1/60 from keepTime, so a keepTime of 0.5 expires on the 30th call.
			item.keepTime -= 1 / 60.0000f;
			if (item.keepTime <= 0) {
				var actionObj = item.Obj.GetComponent<ActionHandler>();

				actionObj.UseUnscaledTime = true;

				// Uses unscaled time so the exit still plays while the game is paused; the message
				// slides from x 0 to x -2000 over 0.7 s, and Destroy is chained onto the same
				// object.
				actionObj.MoveTo(item.Obj.GetComponent<changeSizeForShowText>().gameObject, new Vector3(0,200,0), new Vector3(-2000,200,0), 0.7f, Easing.EasingType.SINE_IN)
					.Destroy(item.Obj.GetComponent<changeSizeForShowText>().gameObject);

				deleteList.Add(item);
			}
		}
		foreach (var item in deleteList) {
			ShowTextInfoList.Remove(item);
		}
		deleteList.Clear();

		if (!bIsPauseSence) {
			// Unless paused, pointers come back when the list is empty or the newest message has
			// run out its time.
			if (ShowTextInfoList.Count <= 0 || ( ShowTextInfoList.Count > 0 && ShowTextInfoList[ShowTextInfoList.Count - 1].keepTime < 0 )) {
				SetArea(true);
			}
		}
	}

	/// <summary>
	/// Only the first item with a matching ID is updated; an unknown ID is silently ignored.
	/// </summary>
	public void SetTutorialTarget(string tutorialID, RectTransform target)
	{
		for (int i = 0; i < tutorialItems.Count; i++) {
			if (tutorialItems[i].ID == tutorialID) {
				tutorialItems[i].targetItem = target;
				break;
			}
		}
	}

	private void ShowTutorial(TutorialItem tutorialItem)
	{
		Debug.Log("Show menu tutorial: " + tutorialItem.ID);
		currentItem = tutorialItem;
		currentID = tutorialItem.ID;
		margin = tutorialItem.margin;
		target = tutorialItem.targetItem;
		targetRight = tutorialItem.targetItemRight;
		// Button items need a Button somewhere under the target, or GetComponentInChildren returns
		// null.
		if (tutorialItem.isButton) {
			target.GetComponentInChildren<Button>().onClick.AddListener(onButtonDelegate);
		}
		if (currentItem.showHighlight) {
			UpdateArea();
		} else {
			SetArea(false);
		}
	}

	private UnityEngine.Events.UnityAction onButtonDelegate;

	/// <summary>
	/// The flag only affects the two pointers; the four panels, the frame and Turoral_Fresh are
	/// hidden either way.
	/// </summary>
	private void SetArea(bool enable)
	{
		pointer.gameObject.SetActive(enable);
		pointer2.gameObject.SetActive(enable);
		left.gameObject.SetActive(false);
		right.gameObject.SetActive(false);
		top.gameObject.SetActive(false);
		bottom.gameObject.SetActive(false);
		frame.gameObject.SetActive(false);
		Turoral_Fresh.gameObject.SetActive(false);
	}

	/// <summary>
	/// Relayouts only when the target has moved since the last layout by a squared world distance
	/// above 2, i.e. more than about 1.41 units.
	/// </summary>
	private void UpdateAreaFast()
	{
		if (Vector3.SqrMagnitude(targetWorldPosition - target.position) > 2f) {
			Debug.LogWarning("tutorial was too quick, re-adjusting");
			targetWorldPosition = target.position;
			Rect worldCoordinates = GetWorldCoordinates(target);
			float xMin = worldCoordinates.xMin;
			float xMax = worldCoordinates.xMax;
			float yMax = worldCoordinates.yMax;
			float yMin = worldCoordinates.yMin;
			Vector2 topLeft = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(xMin, yMax, 0f));
			Vector2 bottomRight = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(xMax, yMin, 0f));
			// Converts pixel edges, widened by margin, to 0–1 anchors; for example a left edge at
			// 500 px with margin 20 on a 1080 px screen gives xMin = 480 / 1080 ≈ 0.444.
			xMin = (topLeft.x - margin) / (float)Screen.width;
			xMax = (bottomRight.x + margin) / (float)Screen.width;
			yMax = (topLeft.y + margin) / (float)Screen.height;
			yMin = (bottomRight.y - margin) / (float)Screen.height;
			// The pointer sits at the target's position in its parent's space, shifted by the
			// target's pixel width and height scaled by currentItem.pointer.
			pointer.anchoredPosition = ( pointer.parent.InverseTransformPoint(target.position) + new Vector3(Mathf.Abs(topLeft.x - bottomRight.x) * currentItem.pointer.x, Mathf.Abs(topLeft.y - bottomRight.y) * currentItem.pointer.y, 0f) );
			// Left and right panels span the full height outside the hole, top and bottom fill the
			// strip above and below it, and the frame matches the hole exactly.
			left.anchorMin = new Vector2(0f, 0f);
			left.anchorMax = new Vector2(xMin, 1f);
			right.anchorMin = new Vector2(xMax, 0f);
			right.anchorMax = new Vector2(1f, 1f);
			top.anchorMin = new Vector2(xMin, yMax);
			top.anchorMax = new Vector2(xMax, 1f);
			bottom.anchorMin = new Vector2(xMin, 0f);
			bottom.anchorMax = new Vector2(xMax, yMin);
			frame.anchorMin = new Vector2(xMin, yMin);
			frame.anchorMax = new Vector2(xMax, yMax);
		}
	}

	private void UpdateArea()
	{
	}

	/// <summary>
	/// Same layout as UpdateAreaFast but always runs and places any pointer over any target; its
	/// offset factors are 0, so the pointer lands on the target's position.
	/// </summary>
	private void UpdatePointPosition(RectTransform targetItem, RectTransform pointItem)
	{
		targetWorldPosition = targetItem.position;
		Rect worldCoordinates = GetWorldCoordinates(targetItem);
		float xMin = worldCoordinates.xMin;
		float xMax = worldCoordinates.xMax;
		float yMax = worldCoordinates.yMax;
		float yMin = worldCoordinates.yMin;
		Vector2 topLeft = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(xMin, yMax, 0f));
		Vector2 bottomRight = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(xMax, yMin, 0f));
		xMin = (topLeft.x - margin) / (float)Screen.width;
		xMax = (bottomRight.x + margin) / (float)Screen.width;
		yMax = (topLeft.y + margin) / (float)Screen.height;
		yMin = (bottomRight.y - margin) / (float)Screen.height;
		pointItem.anchoredPosition = ( pointItem.parent.InverseTransformPoint(targetItem.position) + new Vector3(Mathf.Abs(topLeft.x - bottomRight.x) * 0f, Mathf.Abs(topLeft.y - bottomRight.y) * 0f, 0f) );
		left.anchorMin = new Vector2(0f, 0f);
		left.anchorMax = new Vector2(xMin, 1f);
		right.anchorMin = new Vector2(xMax, 0f);
		right.anchorMax = new Vector2(1f, 1f);
		top.anchorMin = new Vector2(xMin, yMax);
		top.anchorMax = new Vector2(xMax, 1f);
		bottom.anchorMin = new Vector2(xMin, 0f);
		bottom.anchorMax = new Vector2(xMax, yMin);
		frame.anchorMin = new Vector2(xMin, yMin);
		frame.anchorMax = new Vector2(xMax, yMax);
	}

	/// <summary>
	/// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0 and 2
	/// give the origin and size of the world-space rectangle.
	/// </summary>
	public Rect GetWorldCoordinates(RectTransform uiElement)
	{
		Vector3[] array = new Vector3[4];
		uiElement.GetWorldCorners(array);
		Rect result = new Rect(array[0].x, array[0].y, array[2].x - array[0].x, array[2].y - array[0].y);
		return result;
	}
}
