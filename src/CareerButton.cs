/*
 * Runs one tile in the career track list. SetInfo fills the tile from a TrackDef and a lock flag.
 * A locked tile shows the part reward for its track. An unlocked tile shows its earned stars or
 * crowns and a chest when LevelSaveMgr reports a new record, and tutorial hints and car animations
 * are set up where they apply. The stored lock flag gates OnClick, which hands the track to the
 * career page. OnClickChest resends the saved result for this track through LevelSaveMgr and, on
 * success, deletes it and shows rewards or a notice.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CareerButton : MonoBehaviour
{
    public Image bgImage;
    public TextMeshProUGUI levelName;
    /// <summary>
    /// Set only by SetInfo with a non-null TrackDef. CheckTutorialHint, OnClick, ShowChest and
    /// trackSave all read it.
    /// </summary>
    TrackDef track;

    public Transform starRoot;
    public Transform topBar;
    public Transform lockedRoot;

    public Sprite starSprite;
    public Sprite crownSprite;

    public Transform dropRoot;
    public Image dropSprite;
    public TextMeshProUGUI dropName;

    public TextMeshProUGUI comingSoonText;
    public TextMeshProUGUI comingSoonTextShadow;

    public Transform lockSprite;

    public GameObject chest;

    public GameObject hint;

    public GameObject tutorialCar;
    public GameObject tutorialCarAfter;

    public GameObject logoBoss;
    public GameObject logoCup;

    /// <summary>
    /// Starts from SetInfo's isLocked, may be cleared by the develop unlock-all option, and then
    /// gates clicks, hints and visuals.
    /// </summary>
    private bool _isLocked = false;

    private void OnEnable()
    {
        if (comingSoonText != null)
        {
            comingSoonText.SetText(ScriptLocalization.Get("CAREER_COMING_SOON"));
        }
        if (comingSoonTextShadow != null)
        {
            comingSoonTextShadow.SetText(ScriptLocalization.Get("CAREER_COMING_SOON"));
        }
    }

    public void SetInfo(TrackDef trackInfo, bool isLocked = true)
    {
        // A null track, as used for coming-soon tiles, returns at once. The prefab stays as
        // authored and track stays unset.
        if (trackInfo == null)
        {
            return;
        }
        track = trackInfo;

        _isLocked = isLocked;

        if (bgImage != null)
        {
            bgImage.sprite = track.sprite;
        }
        if (levelName != null)
        {
            levelName.text = ScriptLocalization.Get(track.levelName);
        }

        // In develop builds with the unlock-all option on, the tile shows as unlocked whatever
        // isLocked says.
        if (GameConfig.DevelopOption)
        {
            bool unlockAll = OptionsController.UnlockAllLevel;
            if (unlockAll)
            {
                _isLocked = !unlockAll;
            }
        }

        int stars = LevelManager.Instance.GetTrackStars(track.trackID);

        int crowns = LevelManager.Instance.GetTrackCrowns(track.trackID);
        if (lockedRoot != null)
        {
            lockedRoot.gameObject.SetActive(_isLocked);
        }

        if (_isLocked)
        {
            // The reward is looked up by show id. When it names a car, the lock icon is hidden and
            // the drop shows the part sprite. The BODY part is labelled as the whole car, and any
            // other part as a part.
            UnlockCarPart part = CareerPartRewardConfig.Instance.getUnlockPartByTrack(track.showId);
            if (part != null && !string.IsNullOrEmpty(part.carName))
            {
                if (lockSprite != null)
                {
                    lockSprite.gameObject.SetActive(false);
                }
                dropSprite.sprite = part.sprite;
                string key = "CAREER_REWARDS_PART";
                if (part.part == CarManager.CarPart.BODY)
                {
                    key = "CAREER_REWARDS_CAR";
                }

                if (dropName != null)
                {
                    dropName.SetText(ScriptLocalization.Get(key));
                }
            }
            else if (dropRoot != null)
            {
                // With no reward to show, the whole drop area is hidden.
                dropRoot.gameObject.SetActive(false);
            }
        }

        if (starRoot != null)
            starRoot.gameObject.SetActive(!_isLocked);

        if (topBar != null)
        {
            topBar.gameObject.SetActive(!_isLocked);
        }

        if (!_isLocked)
        {
            if (starRoot != null)
            {
                Sprite sprit = starSprite;
                // Crowns take precedence over stars. Example: 3 stars and 2 crowns show crown
                // sprites, the first two white and the rest black.
                if (crowns > 0)
                {
                    sprit = crownSprite;
                    stars = crowns;
                }
                Debug.Log("starroot children" + starRoot.childCount);
                for (int i = 0; i < starRoot.childCount; i++)
                {
                    starRoot.GetChild(i).GetComponent<Image>().sprite = sprit;
                    starRoot.GetChild(i).GetComponent<Image>().color = (stars > i) ? Color.white : Color.black;
                }
                ShowChest();
            }
        }

        // Button interactability follows the lock flag. The ButtonHelper then recolours so its
        // colours match the new state.
        if (GetComponent<Button>() != null)
        {
            GetComponent<Button>().interactable = !_isLocked;
            if (GetComponent<ButtonHelper>() != null)
            {
                GetComponent<ButtonHelper>().UpdateColors();
            }
        }

        if (logoBoss != null && logoCup != null)
        {
            logoBoss.gameObject.SetActive(track.boss);
            logoCup.gameObject.SetActive(!track.boss);
        }

        // Hints only run for tracks up to CareerHindLevel. Any earlier repeat is cancelled first
        // so repeated SetInfo calls don't stack. Earlier tracks check at once and then every
        // second, while the track at that level waits 3 s before its first check.
        if (hint != null && trackInfo.showId <= MenuTutorialController.Instance.CareerHindLevel)
        {
            this.CancelInvoke("CheckTutorialHint");
            if (trackInfo.showId < MenuTutorialController.Instance.CareerHindLevel)
            {
                CheckTutorialHint();
                this.InvokeRepeating("CheckTutorialHint", 1f, 1f);
            }
            else
            {
                this.InvokeRepeating("CheckTutorialHint", 3f, 1f);
            }
        }

        //加小车动画
        if (tutorialCar != null && tutorialCarAfter != null && trackInfo.showId == 4 && !MenuTutorialController.Instance.SkipTutorial)
        {
            // While the cloud key is 0, the callback is removed and then added, so the tile is
            // subscribed at most once. Once the key is set, tutorialCarAfter shows only while the
            // track has no stars.
            if (CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyCareerGiveCar, 0) == 0)
            {
                MenuTutorialController.Instance.careerCarCallback -= CareerCarCallback;
                MenuTutorialController.Instance.careerCarCallback += CareerCarCallback;
            }
            else
            {
                tutorialCarAfter.gameObject.SetActive((stars < 1));
            }
        }
    }



    /// <summary>
    /// Stars are read again on each call because this runs on a repeating timer. Whether the hint
    /// shows is decided by MenuTutorialController.
    /// </summary>
    public void CheckTutorialHint()
    {
        int stars = LevelManager.Instance.GetTrackStars(track.trackID);
        hint.gameObject.SetActive(MenuTutorialController.Instance.CheckCareerMenuHintShow(track.showId, _isLocked, stars));
    }

    /// <summary>
    /// A one-shot handler that shows the tutorial car and then unsubscribes itself.
    /// </summary>
    private void CareerCarCallback()
    {
        if (tutorialCar != null)
        {
            tutorialCar.SetActive(true);
        }
        MenuTutorialController.Instance.careerCarCallback -= CareerCarCallback;
    }
    private void Start()
    {

    }

    /// <summary>
    /// Clicks on locked tiles do nothing. The track goes into the static careerTrack before the
    /// career page opens so the page can read it.
    /// </summary>
    public void OnClick()
    {
        if (!_isLocked)
        {
            if (MenuTutorialController.Instance.pointer.gameObject.activeInHierarchy)
            {
                MenuTutorialController.Instance.pointer.gameObject.SetActive(false);
            }

            CareerMenuController.careerTrack = track;

            MenuStateController.Instance.OpenMenu(MenuState.CAREER_PAGE);
        }
    }

    /// <summary>
    /// The chest is visible only while LevelSaveMgr reports a new record for this track.
    /// </summary>
    void ShowChest()
    {
        if (chest != null)
        {
            bool ret = Singleton<LevelSaveMgr>.Instance.IsNewRecord(track.trackID);
            chest.SetActive(ret);
        }
    }

    /// <summary>
    /// The save entry is fetched again on every access and may be null.
    /// </summary>
    LevelTrackSave trackSave { get { return Singleton<LevelSaveMgr>.Instance.GetTrackSave(track.trackID); } }

    //修复数据
    public void OnClickChest()
    {
        // Needs the network and a saved entry for this track. Without either, a server-failure
        // popup appears and nothing is sent.
        if (!U2NetStatus.IsNetAvailable || trackSave == null)
        {
            PopupController.Instance.ShowPlainText(ScriptLocalization.Get("SERVER_FAILED"), ScriptLocalization.Get("INTENET_REQUIRED"), null, true, true);
            return;
        }

        // On success the saved entry is deleted and the chest refreshed. Code 0 opens the race
        // rewards, any other code shows an already-claimed notice, and a failure shows an
        // internet-required popup.
        Singleton<LevelSaveMgr>.Instance.FinishCareerRaceRepair(
            trackSave.showPos, trackSave.stars, trackSave.trackID, (ok, code) =>
            {
                Debug.Log("FinishCareerRaceRepair: " + ok + "    " + code);
                if (ok)
                {
                    Singleton<LevelSaveMgr>.Instance.DeleteLevel(track.trackID);
                    ShowChest();
                    if (code == 0)
                    {
                        RaceRewardsMenuController.openState = RewardState.Race;
                        MenuStateController.Instance.OpenMenu(MenuState.REWARDS);
                    }		      
						      else
						      {
						      	PopupController.Instance.ShowPlainText(ScriptLocalization.Get("FRIENDS_INFO"), ScriptLocalization.Get("CHEST_DISCONNECT_CLAIMED"), null, true, true);
						      }
                }
                else
                {
                    PopupController.Instance.ShowPlainText(ScriptLocalization.Get("FRIENDS_INFO"), ScriptLocalization.Get("INTENET_REQUIRED"), null, true, true);
                }
            });
    }
}
