/*
 * Runs a step-by-step new-player guide over the menus, choosing each step from per-step flags in
 * CloudPlayerPrefs and the star counts of tracks in LevelManager. A step is a serialized
 * TutorialItem found by ID. If it has text, a UITalk dialog is shown first, and when it ends the
 * pointer and a highlight hole around the item's target RectTransform appear. Clicking the
 * target's Button removes the listener and hides the root. While the root is active, Update moves
 * the hole whenever the target moves. Most checks return early when SkipTutorial is true, and
 * steps upload analytics keys through InfocManager.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuTutorialController : MonoBehaviour {

    /// <summary>
    /// One configurable guide step, matched by ID. margin pads the highlight in screen pixels.
    /// pointer is an offset in the pointer parent's local space. maskOffset and maskScale place and
    /// size maskShow relative to the pointer.
    /// </summary>
    [Serializable]
    public class TutorialItem
    {
        public string ID;
        public RectTransform targetItem;
        /// <summary>
        /// Only whether this is empty matters: when it is not, the dialog text is localized from ID
        /// rather than taken from this field.
        /// </summary>
        public string tutorialText;
        public float margin = 20;
        /// <summary>
        /// When true, a click listener is added to the first Button found under targetItem, so that
        /// clicking it hides the tutorial.
        /// </summary>
        public bool isButton = true;
        public Vector2 pointer = new Vector2(0, 0);
        public Vector2 maskOffset = new Vector2(0, 0);
        public Vector2 maskScale = new Vector2(1, 1);
        public bool showHighlight = true;
        public bool showPointer = true;
        public bool showPointerHand = true;
    }

    [SerializeField]
    public List<TutorialItem> tutorialItems = new List<TutorialItem> ();
    /// <summary>
    /// Flag keys stored in CloudPlayerPrefs: they are read with default 0 and set to 1 once the
    /// step is done.
    /// </summary>
    public readonly string TutorialKeyUnlockCar = "TutorialKeyUnlockCar";

    public readonly string TutorialKeyCareer = "TutorialKeyCareer";
    public readonly string TutorialKeyCareerSecond = "TutorialKeyCareerSecond";
    public readonly string TutorialKeyGarageUpgrade = "TutorialKeyGarageUpgrade";
    public readonly string TutorialKeySelectCar = "TutorialKeySelectCar";
    public readonly string TutorialKeyMultiMatch = "TutorialKeyMultiMatch";
    public readonly string TutorialKeyToGarage = "TutorialKeyToGarage";
    public readonly string TutorialKeyToGarageBack = "TutorialKeyToGarageBack";
	public readonly string TutorialKeyCareerGiveCar = "TutorialKeyCareerGiveCar";
	public readonly string TutorialKeyCareerGiveCarOver = "TutorialKeyCareerGiveCarOver";
    public readonly string TutorialKeyCarSkinBefore = "TutorialKeyCarSkinBefore";
    public readonly string TutorialKeyCarSkin = "TutorialKeyCarSkin";
    public readonly string TutorialKeyGarageSkinItem = "TutorialKeyGarageSkinItem";
    public readonly string TutorialKeyGarageSkinButton = "TutorialKeyGarageSkinButton";
    public readonly string TutorialKeyGarageSkinButtonBack = "TutorialKeyGarageSkinButtonBack";
    public readonly string TutorialKeyMultiMatchTalk = "TutorialKeyMultiMatchTalk";

	/// <summary>
	/// Set when the player already had at least five parts of "6.muscle1" during the give-car
	/// window. CheckTutorialCareerGiveCarOver then skips the unlock sequence.
	/// </summary>
	public static bool careerGiveCarHadGet = false;
    public Camera uiCamera;
    public GameObject root;
    public GameObject lockScreen;
	/// <summary>
	/// left, right, top and bottom are full-screen strips around the hole and frame spans the hole
	/// itself. RefreshMaskPointPosition sets all of them through normalized anchors.
	/// </summary>
	public RectTransform left;
	public RectTransform right;
	public RectTransform top;
	public RectTransform bottom;
	public RectTransform frame;
    public RectTransform maskShow;
    public RectTransform pointer;
    public RectTransform pointerHand;

    public UITalk uiTalk;

    public GameObject clickBackGarage;
    public ScrollRect scrollRectCareer;

    /// <summary>
    /// currentItem is set in ShowTutorial and target in TalkOverShowPointer. Update reads target
    /// whenever the root is active.
    /// </summary>
    TutorialItem currentItem;
	RectTransform target;
	/// <summary>
	/// Each TalkOverShowPointer call adds OnButtonClick with +=, and this combined delegate
	/// instance is the one added to and later removed from the Button.
	/// </summary>
	UnityEngine.Events.UnityAction onButtonDelegate;

	static MenuTutorialController _instance;

	//轨迹中拆到骏马回车场解锁车 奖励车运镜
	public static bool isOpenTrackFiveUnlockCar = false;
	public System.Action careerCarCallback;

    //解锁琥珀战魂 运镜结束回调
    public System.Action garageSkinItemShowCallBack;
    //解锁琥珀战魂 确认界面回调
    public System.Action garageSkinButtonCallBack;

	/// <summary>
	/// CareerHindLevel caps the track showId or index that gets a career hint, MultiHindLevel is
	/// the track whose stars allow the multi hint, and stars on TutorialOverLevel make SkipTutorial
	/// true.
	/// </summary>
	public int CareerHindLevel = 4;
    public int MultiHindLevel = 4;
    public int TutorialOverLevel = 5;
    /// <summary>
    /// Track showIds used as thresholds: the multi step lies between 2 and 3, the upgrade step
    /// needs stars on 1, and the give-car window lies between 3 and 4.
    /// </summary>
    private int _openMultiLevel = 2, _openMultiLevelNext = 3, _gradeLevel = 1, _careerGiveCarLevel = 3, _careerGiveCarLevelNext = 4;
    

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so the last instance to wake is the one reached by
	/// other code.
	/// </summary>
	public static MenuTutorialController Instance { get { return _instance; } private set { _instance = value; } }

	/// <summary>
	/// Copied from the current item in TalkOverShowPointer and used as a pixel pad in
	/// RefreshMaskPointPosition.
	/// </summary>
	private float margin = 20;
	private void Awake()
	{
		Instance = this;
	}
	private void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Target position at the last refresh, which UpdateAreaFast compares against.
	/// </summary>
	private Vector3 targetWorldPosition = Vector3.zero;

	public bool isOpen { get { return root != null && root.activeInHierarchy; } }

    //开启第一次解锁车
    public bool isHasGetUnlockCar()
    {
        if (SkipTutorial)
            return false;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyUnlockCar, 0) == 0)
        {
            int star1 = LevelManager.Instance.GetTrackStarsByShowID(0);
            //没有第一关记录
            if (star1 == 0)
            {
                return true;
            }
        }
        return false;
    }

    public void setHasUnlockCar()
    {
        CloudPlayerPrefs.Instance.SetInt(TutorialKeyUnlockCar, 1);
    }

    //主菜单跳到生涯菜单资源解决
    public bool isNeedGoToMainMenu()
    {
		if (SkipTutorial)
			return false;

		//启动提醒购买车辆升级
		if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageUpgrade, 0) == 0)
        {
            int star1 = LevelManager.Instance.GetTrackStarsByShowID(1);
            int star2 = LevelManager.Instance.GetTrackStarsByShowID(2);
            //有第一关记录,但是没有第二关记录
            if (star1 > 0 && star2 <= 0)
            {
                return true;
            }
        }
        else if(CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            int star2 = LevelManager.Instance.GetTrackStarsByShowID(2);
            int star3 = LevelManager.Instance.GetTrackStarsByShowID(3);
            //有第二关记录,但是没有第三关记录
            if (star2 > 0 && star3 <= 0)
            {
                return true;
            }
        }
        return false;
    }

    //回到车库开启解锁琥珀战魂
    public bool isNeedToOpenGarage()
    {
        // Needs the multi flag done, the to-garage flag unset, stars on track 2 and a positive
        // rank from PlayerHelper.
        if (!SkipTutorial && CloudPlayerPrefs.Instance.GetInt(TutorialKeyToGarage, 0) == 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 1)
        {
            int star = LevelManager.Instance.GetTrackStarsByShowID(2);
            int rank = PlayerHelper.GetRank;
            //有第二关记录,排名显示
            if (star > 0 && rank > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sign-in stays blocked until the multi flag is set, unless the tutorial is skipped.
    /// </summary>
    public bool IsCanOpenSignIn()
    {
        if (SkipTutorial)
            return true;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
        UpdateAreaFast();
    }

	/// <summary>
	/// Linear search in which the first item with a matching ID wins. An unknown ID shows nothing.
	/// </summary>
	public void ShowTutorial(string tutorialId)
	{
        for (int i = 0; i < tutorialItems.Count; i++)
        {
            if (tutorialItems[i].ID == tutorialId)
            {
                ShowTutorial(tutorialItems[i]);
                break;
            }
        }
    }

	/// <summary>
	/// The lock screen is raised and the root hidden while the step is set up. With text, the lock
	/// screen drops as soon as the talk is shown, and the pointer appears in the talk's completion
	/// callback. Without text, the pointer is shown at once.
	/// </summary>
	private void ShowTutorial(TutorialItem tutorialItem)
	{
        if (tutorialItem == null)
            return;
		Debug.Log("Show menu tutorial: " + tutorialItem.ID);
        if (lockScreen != null)
        {
            lockScreen.gameObject.SetActive(true);
        }
        currentItem = tutorialItem;
        root.SetActive(false);

        bool hasTutorialText = !String.IsNullOrEmpty(tutorialItem.tutorialText);

		if (hasTutorialText)
		{
			string tutorialText = ScriptLocalization.Get(tutorialItem.ID);
            string displayStr = tutorialText;
            // A key of 0 means no mapping for this ID, so nothing is uploaded.
            int talkInfocKey = GetInfocKeyWithTalkOrTutorial(tutorialItem.ID, true);
            if (talkInfocKey != 0)
            {
                InfocUploadTutorial(talkInfocKey);
            }
			uiTalk.ShowTalk(displayStr, 0, () => {
				TalkOverShowPointer(tutorialItem);
			}, false);
            if (lockScreen != null)
            {
                lockScreen.gameObject.SetActive(false);
            }
        }
		else
		{
			TalkOverShowPointer(tutorialItem);
		}
	}

	private void TalkOverShowPointer(MenuTutorialController.TutorialItem tutorialItem)
	{
        // Second analytics phase. For IDs that map to one key for both phases, such as _01_2, key
        // 15 is uploaded again here after the talk phase uploaded it.
        int tutorialInfocKey = GetInfocKeyWithTalkOrTutorial(tutorialItem.ID, false);
        if (tutorialInfocKey != 0)
        {
            InfocUploadTutorial(tutorialInfocKey);
        }

        margin = tutorialItem.margin;
		// target must be set before UpdateArea, because RefreshMaskPointPosition reads its
		// position.
		target = tutorialItem.targetItem;

		onButtonDelegate += OnButtonClick;

		if (tutorialItem.isButton)
		{
			Button b = target.GetComponentInChildren<Button> ();
			b.onClick.AddListener (onButtonDelegate);
		}

        // With showHighlight false, every mask and pointer piece is hidden and only the root
        // content is shown.
        if(currentItem.showHighlight)
            UpdateArea();
        else
            SetArea(false);
        root.SetActive(true);
        if (lockScreen != null)
        {
            lockScreen.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Removes the listener from the first Button under whatever target the last
	/// TalkOverShowPointer set, then hides the root.
	/// </summary>
	private void OnButtonClick()
	{
		Debug.Log("on tutorial button click");
		Button b = target.GetComponentInChildren<Button> ();
		b.onClick.RemoveListener (onButtonDelegate);
        HideTutorial();
    }

    private void OpenTutorial(bool left = true)
    {
        root.SetActive(true);
    }
    public void HideTutorial()
    {
        root.SetActive(false);
    }

    /// <summary>
    /// Toggles all eight overlay pieces together. UpdateArea then overrides the two pointer pieces
    /// per item.
    /// </summary>
    private void SetArea(bool enable)
    {
        pointer.gameObject.SetActive(enable);
        pointerHand.gameObject.SetActive(enable);
        left.gameObject.SetActive(enable);
        right.gameObject.SetActive(enable);
        top.gameObject.SetActive(enable);
        bottom.gameObject.SetActive(enable);
        frame.gameObject.SetActive(enable);
        maskShow.gameObject.SetActive(enable);
    }

	//移动距离大于某值才刷新
	private void UpdateAreaFast()
	{
		if (!root.gameObject.activeInHierarchy)
			return;
		if (Vector3.SqrMagnitude(targetWorldPosition - target.position) > 0.1f)
		{
			RefreshMaskPointPosition ();
		}
	}

	/// <summary>
	/// Forces a refresh regardless of how far the target moved, provided the root is active.
	/// </summary>
	public void CheckTutorialUpdateArea()
	{
		if (!root.gameObject.activeInHierarchy)
			return;
		RefreshMaskPointPosition ();
	}

    private void UpdateArea()
    {
        SetArea(true);
        pointer.gameObject.SetActive(currentItem.showPointer);
        pointerHand.gameObject.SetActive(currentItem.showPointerHand);
        RefreshMaskPointPosition();
    }

    /// <summary>
    /// Projects the target's top-left and bottom-right world corners to screen pixels through
    /// uiCamera, pads them by margin, and divides by the screen size to get 0..1 anchors. For
    /// example, on a 1920x1080 screen with corners (500,600) and (700,400) and margin 20: l = 0.25,
    /// r = 0.375, t ≈ 0.574 and b ≈ 0.352.
    /// </summary>
    private void RefreshMaskPointPosition()
    {
		targetWorldPosition = target.position;
        Rect targetRect = GetWorldCoordinates(target);

        float l = targetRect.xMin;
        float r = targetRect.xMax;
        float t = targetRect.yMax;
        float b = targetRect.yMin;
        Vector2 startWorld = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(l, t));
        Vector2 endWorld = RectTransformUtility.WorldToScreenPoint(uiCamera, new Vector3(r, b));

        l = (startWorld.x - margin) / Screen.width;
        r = (endWorld.x + margin) / Screen.width;
        t = (startWorld.y + margin) / Screen.height;
        b = (endWorld.y - margin) / Screen.height;

        // The target pivot, converted into the pointer parent's space plus the item offset. The
        // Vector3 is assigned to a Vector2, so z is dropped.
        pointer.anchoredPosition = pointer.parent.InverseTransformPoint(target.position) + new Vector3(currentItem.pointer.x, currentItem.pointer.y, 0);
        // maskShow restarts from the pointer's local position on each refresh, so scale and offset
        // are applied fresh rather than accumulated.
        maskShow.transform.localPosition = pointer.transform.localPosition ;
		maskShow.transform.localScale = new Vector3(currentItem.maskScale.x, currentItem.maskScale.y, 1);
		maskShow.transform.localPosition += new Vector3(currentItem.maskOffset.x, currentItem.maskOffset.y, 1);

        // left covers x 0..l and right covers r..1 at full height. top and bottom cover only the
        // l..r column above t and below b, so the four strips never overlap and frame fills the
        // gap.
        left.anchorMin = new Vector2(0, 0);
        left.anchorMax = new Vector2(l, 1);
        right.anchorMin = new Vector2(r, 0);
        right.anchorMax = new Vector2(1, 1);
        top.anchorMin = new Vector2(l, t);
        top.anchorMax = new Vector2(r, 1);
        bottom.anchorMin = new Vector2(l, 0);
        bottom.anchorMax = new Vector2(r, b);
        frame.anchorMin = new Vector2(l, b);
        frame.anchorMax = new Vector2(r, t);
    }

    /// <summary>
    /// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order. Only
    /// corners 0 and 2 are used, which spans the axis-aligned box between them.
    /// </summary>
    public Rect GetWorldCoordinates(RectTransform uiElement)
    {
        Vector3[] corners = new Vector3[4];
        uiElement.GetWorldCorners(corners);
        Rect rect = new Rect(
            corners[0].x,
            corners[0].y,
            corners[2].x - corners[0].x,
            corners[2].y - corners[0].y
        );
        return rect;
    }

    /// <summary>
    /// Evaluated on each access: either a local PlayerPrefs flag above 0, or any stars on track
    /// TutorialOverLevel.
    /// </summary>
    public bool SkipTutorial
    {
        get
        {
            return PlayerPrefs.GetInt("skip_tutorial", 0) > 0 || LevelManager.Instance.GetTrackStarsByShowID(TutorialOverLevel) > 0;
        }
    }

	/// <summary>
	/// Stored in local PlayerPrefs as 0 or 1.
	/// </summary>
	public bool IsFinishFirstTrain
	{
		get
		{
			return PlayerPrefs.GetInt("finishTrainScene", 0) == 1;
		}
		set
		{
			if (value == false)
			{
				PlayerPrefs.SetInt ("finishTrainScene", 0);
			}
			else
			{
				PlayerPrefs.SetInt ("finishTrainScene", 1);
			}
		}
	}

	/// <summary>
	///  普通关赛车场  中间
	/// </summary>
	public void CheckTutorialCareer1()
	{
        if (SkipTutorial)
            return;
        //生涯1
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 0 && LevelManager.Instance.GetTrackStarsByShowID(0) <= 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyUnlockCar, 0) == 1)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_01");
            if (scrollRectCareer != null)
            {
                scrollRectCareer.enabled = false;
            }
        }
    }

	/// <summary>
	/// Follow-up career step: it has no star check and turns scrolling back on.
	/// </summary>
	public void CheckTutorialCareer2()
	{
        if (SkipTutorial)
            return;
        //生涯1
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyUnlockCar, 0) == 1)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_01_2");
            if (scrollRectCareer != null)
            {
                scrollRectCareer.enabled = true;
            }
        }
    }



    /// <summary>
    ///  普通关赛车场 第二关
    /// </summary>
    public void CheckTutorialCareerSecond1()
    {
        if (SkipTutorial)
            return;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1 && LevelManager.Instance.GetTrackStarsByShowID(1) <= 0 && LevelManager.Instance.GetTrackStarsByShowID(0) > 0)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_13");
            if (scrollRectCareer != null)
            {
                scrollRectCareer.enabled = false;
            }
        }
    }

    public void CheckTutorialCareerSecond2()
    {
        if (SkipTutorial)
            return;
        //生涯1
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1 && LevelManager.Instance.GetTrackStarsByShowID(1) <= 0 && LevelManager.Instance.GetTrackStarsByShowID(0) > 0)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_13_2");
            if (scrollRectCareer != null)
            {
                scrollRectCareer.enabled = true;
            }
        }
    }

	/// <summary>
	/// 打开车库页面时执行
	/// </summary>
	public void CheckTutorialGarage()
	{
        if (SkipTutorial)
            return;
        if (TutorialGarageUpgradeCanActive() && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 1)
        {
            MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
        }
    }

	/// <summary>
	/// Redirects to the main menu while the multi step is pending, with stars on track 2 and none
	/// on track 3.
	/// </summary>
	public void CheckTutorialMulti()
	{
        if (SkipTutorial)
            return;
        if (LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevel) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevelNext) <= 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
            return;
        }

    }

    /// <summary>
    /// Within the window of stars on track 3 and none on track 4, it records whether the car was
    /// already owned. It then shows the talk once, but the flag is set only in the completion
    /// callback. The callback runs careerCarCallback only when the car was not owned before.
    /// </summary>
    public void CheckTutorialCareerGiveCar()
    {
        if (SkipTutorial)
            return;
        if (LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevel) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevelNext) <= 0)
        {
            bool unlockedCarBefore = CarManager.Instance.GetCarParts("6.muscle1").Count >= 5;
            if (unlockedCarBefore)
            {
                careerGiveCarHadGet = true;
            }
            if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerGiveCar, 0) == 0)
            {
                InfocUploadTutorial(32);
                uiTalk.ShowTalk(ScriptLocalization.Get("NEWHAND_FUNCTIONAL_DIALOGUE_07"), 0, () =>
                {
                    CloudPlayerPrefs.Instance.SetInt(TutorialKeyCareerGiveCar, 1);
                    //刷新解锁车赛道
                    if (!unlockedCarBefore && careerCarCallback != null)
                    {
                        careerCarCallback();
                    }
                }, false);
            }
            
        }
    }
    //赛道5解锁车辆的状态，不打开运镜
    public void CheckTutorialCareerGiveCarUnlock()
    {
        if (SkipTutorial)
            return;
        if (LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevel) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevelNext) <= 0)
        {
            bool ckeck = CarManager.Instance.GetCarParts("6.muscle1").Count >= 5;
            if (ckeck)
            {
                careerGiveCarHadGet = true;
            }
        }
    }
    //第六关有解锁车，播放运镜
    public bool CheckTutorialCareerGiveCarOver()
    {
        // The window is shifted by one, to stars on track 4 and none on track 5. The over-flag is
        // set before branching, so this runs at most once. If the car parts are present and were
        // not owned earlier, it unlocks the car, saves, opens CAR_UNLOCK and returns true.
        // Otherwise it marks the select-car step and returns false.
        if (SkipTutorial)
            return false;
        if (LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevel + 1) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_careerGiveCarLevelNext + 1) <= 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerGiveCar, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerGiveCarOver, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyCareerGiveCarOver, 1);
            bool ckeck = CarManager.Instance.GetCarParts("6.muscle1").Count >= 5;
            if (ckeck && !careerGiveCarHadGet)
            {
                InfocUploadTutorial(33);
                CarInfo carInfo = CarManager.Instance.GetCar(2);
                CarManager.Instance.SetUnlockedCarID(CarManager.Instance.GetCarIdByCar(carInfo));
                CloudPlayerPrefs.Instance.SaveToBackend();
                MenuStateController.Instance.OpenMenu(MenuState.CAR_UNLOCK);
                isOpenTrackFiveUnlockCar = true;
                return true;
            }
            else
            {
                CloudPlayerPrefs.Instance.SetInt(TutorialKeySelectCar, 1);
                InfocUploadTutorial(99);
            }
        }
        return false;
    }


    /// <summary>
    /// 生涯最后一步结束时的缓存
    /// </summary>
    public void OnSetTutorialCareerFinish()
    {
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyCareerSecond, 1);
        }
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyCareer, 1);
        }
    }

    /// <summary>
    /// 第五赛道之前显示提示
    /// </summary>
    public bool CheckCareerMenuHintShow()
    {
        bool show = false;

        int track_showId = CareerMenuController.careerTrack.showId;
        int star = LevelManager.Instance.GetTrackStarsByShowID(CareerMenuController.careerTrack.showId);
        //生涯1
        show = !SkipTutorial && track_showId <= CareerHindLevel && star < 1 && !root.activeInHierarchy && !uiTalk.gameObject.activeInHierarchy && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 1;
        return show;
    }

    /// <summary>
    /// Same rule, but with the index, lock state and stars supplied by the caller, and it also
    /// requires the track to be unlocked.
    /// </summary>
    public bool CheckCareerMenuHintShow(int index, bool locked, int starCount)
    {
        bool show = false;

        //生涯1
        show = !SkipTutorial && index <= CareerHindLevel && !locked && starCount < 1 && !root.activeInHierarchy && !uiTalk.gameObject.activeInHierarchy && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 1;
        return show;
    }

    /// <summary>
    /// 第五赛道完成,多人赛没有完成时提示
    /// </summary>
    public bool CheckMultiHintShow()
    {
        bool show = false;
        //多人赛1
        show = (LevelManager.Instance.GetTrackStarsByShowID(MultiHindLevel) > 0 && !root.activeInHierarchy && !uiTalk.gameObject.activeInHierarchy);
        return show;
    }

    /// <summary>
    /// True while the career step is unset and track 2 has no stars.
    /// </summary>
    public bool InTutorialNotShowNotice()
    {
        bool show = false;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 0 && LevelManager.Instance.GetTrackStarsByShowID(2) <= 0)
        {
            show = true;
        }
        return show;
    }


    /// <summary>
    /// Checked in priority order, and the first match wins: go to career if the first career step
    /// is done but not the second, otherwise the upgrade dialog, otherwise the multi dialog.
    /// _openMultiLevel + 1 equals _openMultiLevelNext.
    /// </summary>
    public void CheckTutorialMenuTabButton()
	{
        if (SkipTutorial)
            return;
        if (MenuStateController.Instance.isOpen(MenuState.MAINMENU) && !MenuStateController.Instance.isOpen(MenuState.CAREER) && !MenuStateController.Instance.isOpen(MenuState.CAREER_PAGE) && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 0)
        {
            MenuStateController.Instance.OpenMenu(MenuState.CAREER);
            return;
        }
        //车辆升级指引
        if (TutorialGarageUpgradeCanActive() && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 1)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_02");
            return;
        }
        //多人赛1
        if (LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevel) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevel + 1) <= 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_04");
            return;
        }
    }

    /// <summary>
    /// Both conditions must hold: the second career step is done, the upgrade step is not, track 1
    /// has stars, and the selected car is the starting car with zero upgrades.
    /// </summary>
    public bool TutorialGarageUpgradeCanActive()
    {
        if (SkipTutorial)
            return false;
        int currentCarPartsCount = CarManager.Instance.GetTotalUpgradeCount(CarManager.Instance.GetSelectedCar().prefabName);
        bool condition1 = CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareerSecond, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageUpgrade, 0) == 0 && LevelManager.Instance.GetTrackStarsByShowID(_gradeLevel) > 0;
        bool condition2 = CarManager.Instance.GetSelectedCar().prefabName == CarManager.startingCar && currentCarPartsCount == 0;
        return condition1 && condition2;
    }

    /// <summary>
    /// Selects car 0 in the selector and refreshes its menu, so the highlighted upgrade target
    /// belongs to the starting car.
    /// </summary>
    public void CheckTutorialGarage(CarSelectorSwap carSelector)
    {
        if (SkipTutorial)
            return;
        if (TutorialGarageUpgradeCanActive())
        {
            carSelector.SelectCar(0);
            carSelector.UpdateCarMenu(0);
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_02_2");
        }
    }


    /// <summary>
    /// 第一关胜利但是第一关车没有升级,给添加提示
    /// </summary>
    public void CheckTutorialUpgradePurchase()
    {
        if (SkipTutorial)
            return;
        if (TutorialGarageUpgradeCanActive() && LevelManager.Instance.GetTrackStarsByShowID(0) > 0)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_03");
        }
    }
    /// <summary>
    /// 关闭车辆升级指引
    /// </summary>
    /// <param name="force"></param>
    public void CloseUpgradeTutorial(bool force)
    {
        if (SkipTutorial)
            return;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageUpgrade, 0) == 0)
        {
            if (force)
            {
                CheckTutorialGarageFinish();
            }
            else
            {
                int currentCarPartsCount = CarManager.Instance.GetTotalUpgradeCount(CarManager.Instance.GetSelectedCar().prefabName);
                if (CarManager.Instance.GetSelectedCar().prefabName == CarManager.startingCar && currentCarPartsCount == 3 && !SkipTutorial)
                {
                    CheckTutorialGarageFinish();
                }
            }
        }
    }

    /// <summary>
    /// Runs once per flag: it uploads key 22, hides the guide, marks the upgrade step done and
    /// opens the career menu.
    /// </summary>
    public void CheckTutorialGarageFinish()
    {
        if (SkipTutorial)
            return;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageUpgrade, 0) == 0)
        {
            InfocUploadTutorial(22);
            HideTutorial();
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyGarageUpgrade, 1);
            MenuStateController.Instance.OpenMenu(MenuState.CAREER);
        }
    }

    /// <summary>
    /// A pending multi step shows its dialog and returns. Otherwise stars on track 3 mark the multi
    /// step done. The final talk is independent of both: it plays once after the skin button step,
    /// and its flag is set before it shows.
    /// </summary>
    public void CheckTutorialMultiMatchOrTalk()
    {
        if (SkipTutorial)
            return;
        //多人赛1
        if (LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevel) > 0 && LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevelNext) <= 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_04_2");
            return;
        }
        //多人赛2
        if (LevelManager.Instance.GetTrackStarsByShowID(_openMultiLevel + 1) > 0 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatch, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyMultiMatch, 1);
        }

        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageSkinButton, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyMultiMatchTalk, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyMultiMatchTalk, 1);
            uiTalk.ShowTalk(ScriptLocalization.Get("NEWHAND_FUNCTIONAL_DIALOGUE_14"), 0, () =>
            {

            }, false);
        }
    }

    /// <summary>
    /// Does not set the skin flag itself, so it can show again until CheckTutorialGarageSkinTalk
    /// sets it.
    /// </summary>
    public void CheckTutorialGarageSkin()
    {
        if (SkipTutorial)
            return;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeySelectCar, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCarSkin, 0) == 0)
        {

            CloudPlayerPrefs.Instance.SetInt(TutorialKeyCarSkinBefore, 1);
            ShowTutorial("NEWHAND_FUNCTIONAL_DIALOGUE_08");
        }
    }

    /// <summary>
    /// Sets the skin flag first, so it starts the coroutine only once.
    /// </summary>
    public void CheckTutorialGarageSkinTalk()
    {
        if (SkipTutorial)
            return;
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeySelectCar, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyCarSkin, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyCarSkin, 1);
            StopCoroutine(WaitTimeCheckTutorialGarageSkinTalk());
            StartCoroutine(WaitTimeCheckTutorialGarageSkinTalk());
        }
    }

    IEnumerator WaitTimeCheckTutorialGarageSkinTalk()
    {
        // Waits one frame before invoking the callback.
        yield return 0;
        if (garageSkinItemShowCallBack != null)
        {
            garageSkinItemShowCallBack();
        }
    }

    /// <summary>
    /// The flag is per player: the key is functionKey + "_" + the player's ID.
    /// </summary>
    public void SetFunctionOpen(string functionKey)
    {
        CloudPlayerPrefs.Instance.SetInt(functionKey + "_" + MyPlayer.Me.ID, 1);
    }

    /// <summary>
    /// Returns true when it used the back press to redirect. The skin path marks all three
    /// garage-skin flags and opens MULTI. Otherwise the to-garage path marks its back flag and
    /// opens CAREER.
    /// </summary>
    public bool OnBackButtonCloseTutorial()
    {
        if (SkipTutorial)
            return false;
        if (clickBackGarage != null && clickBackGarage.activeInHierarchy)
        {
            clickBackGarage.SetActive(false);
        }
        if (CloudPlayerPrefs.Instance.GetInt(TutorialKeyCarSkin, 0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyGarageSkinButtonBack, 0) == 0)
        {
            clickBackGarage.SetActive(false);
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyGarageSkinItem, 1);
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyGarageSkinButton, 1);
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyGarageSkinButtonBack, 1);
            ClearGarage();
            MenuStateController.Instance.OpenMenu(MenuState.MULTI);
            return true;
        }
        if(CloudPlayerPrefs.Instance.GetInt(TutorialKeyToGarage,0) == 1 && CloudPlayerPrefs.Instance.GetInt(TutorialKeyToGarageBack, 0) == 0)
        {
            CloudPlayerPrefs.Instance.SetInt(TutorialKeyToGarageBack, 1);
            ClearGarage();
            MenuStateController.Instance.OpenMenu(MenuState.CAREER);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the menu state, then deactivates each of the five garage sub-pages that is still
    /// active.
    /// </summary>
    void ClearGarage()
    {
        MenuStateController.ResetMenu();
        if (MenuStateController.Instance.garage.activeInHierarchy)
            MenuStateController.Instance.garage.gameObject.SetActive(false);
        if (MenuStateController.Instance.paint.activeInHierarchy)
            MenuStateController.Instance.paint.gameObject.SetActive(false);
        if (MenuStateController.Instance.decorate.activeInHierarchy)
            MenuStateController.Instance.decorate.gameObject.SetActive(false);
        if (MenuStateController.Instance.upgrade.activeInHierarchy)
            MenuStateController.Instance.upgrade.gameObject.SetActive(false);
        if (MenuStateController.Instance.shop.activeInHierarchy)
            MenuStateController.Instance.shop.gameObject.SetActive(false);
    }

    #region 引导infoc统计

    /// <summary>
    /// Maps a step ID and phase to an analytics key. IDs with a single key return it for both
    /// phases, and unknown IDs return 0, which callers skip.
    /// </summary>
    public int GetInfocKeyWithTalkOrTutorial(string tutorialId, bool talk)
    {
        int infocKey = 0;
        switch (tutorialId)
        {
            case "NEWHAND_FUNCTIONAL_DIALOGUE_01":
                infocKey = talk ? 13 : 14;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_01_2":
                infocKey = 15;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_02":
                infocKey = talk ? 19 : 20;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_02_2":
                infocKey = 21;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_04":
                infocKey = talk ? 25 : 26;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_04_2":
                infocKey = 27;
                break;
            case "NEWHAND_FUNCTIONAL_DIALOGUE_08":
                infocKey = talk ? 34 : 35;
                break;
            default:
                break;
        }
        return infocKey;
    }

    /// <summary>
    /// Sends the key as InfocType.Training through the InfocManager singleton.
    /// </summary>
    public void InfocUploadTutorial(int infocKey)
    {
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Training, infocKey);
    }
    #endregion
}
