/*
 * Sets up the chest-unlock dialog. Init picks the message text, the visible buttons and the video
 * placement ID, based on whether a video is forced and on the key count from
 * EconomyHelper.GetChestBoost. RequestVideo and UseVideo read and spend a separate chest-open
 * video allowance, also kept by EconomyHelper. Init sets the active state of all four controls on
 * every path, so calling it again fully refreshes the dialog.
 */
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestUnlockController : MonoBehaviour
{
    public GameObject cancelButton;
    public GameObject unlockButton;
    public GameObject videoButton;
    public GameObject keyRoot;
    public TextMeshProUGUI keyCount;
    public TextMeshProUGUI contentText;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// With forceVideo, only video and cancel are offered and the key display is hidden. Otherwise
    /// the current key count decides the text and buttons.
    /// </summary>
    public void Init(bool forceVideo)
    {
        if (forceVideo)
        {
            contentText.text = I2.Loc.ScriptLocalization.Get("KEY_VIDEO_OPEN");
            unlockButton.SetActive(false);
            videoButton.SetActive(true);
            cancelButton.SetActive(true);
            keyRoot.SetActive(false);
            videoButton.GetComponent<VideoButton>().placementID = "MYSTERY_BOX";
        }
        else
        {
            videoButton.GetComponent<VideoButton>().placementID = "CHEST_OPEN_NORMAL";
            keyRoot.SetActive(true);
            EconomyHelper.IntervalHelper intervalHelper = EconomyHelper.GetChestBoost();
            int value = intervalHelper.getValue();
            // An infinite allowance shows sprite 0 from the text's sprite asset instead of a
            // number.
            if (intervalHelper.infiniteValue)
            {
                keyCount.text = "<sprite=0>";
            }
            else
            {
                // Shown as current over maximum, for example 2/5.
                keyCount.text = value.ToString() + "/" + intervalHelper.maxValue.ToString();
            }

            // Red marks that no key is available.
            keyCount.color = (value > 0 || intervalHelper.infiniteValue ? Color.white : Color.red);

            bool hasVideos = true;
            if (value > 0 || intervalHelper.infiniteValue)
            {
                if (hasVideos)
                {
                    contentText.text = I2.Loc.ScriptLocalization.Get("KEY_OR_VIDEO");
                    unlockButton.SetActive(true);
                    videoButton.SetActive(true);
                    cancelButton.SetActive(false);
                }
                else
                {
                    contentText.text = I2.Loc.ScriptLocalization.Get("KEY_TO_OPEN");
                    unlockButton.SetActive(true);
                    videoButton.SetActive(false);
                    cancelButton.SetActive(false);
                }
            }
            else
            {
                if (hasVideos)
                {
                    // With no keys, the unlock button stays visible alongside video and cancel,
                    // and the message joins two localized lines.
                    contentText.text = I2.Loc.ScriptLocalization.Get("KEY_NOT_ENOUGH")

                                       + "\n" + I2.Loc.ScriptLocalization.Get("KEY_VIDEO_OPEN");
                    unlockButton.SetActive(true);
                    videoButton.SetActive(true);
                    cancelButton.SetActive(true);
                }
                else
                {
                    contentText.text = I2.Loc.ScriptLocalization.Get("KEY_NOT_ENOUGH")
                                       + "\n" + I2.Loc.ScriptLocalization.Get("KEY_CANT_OPEN");
                    unlockButton.SetActive(true);
                    videoButton.SetActive(false);
                    cancelButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Only reads the remaining chest-open video count and reports whether any are left; it spends
    /// nothing.
    /// </summary>
    public bool RequestVideo()
    {
        int videos = EconomyHelper.GetChestOpenVideos().getValue();
        Debug.Log("request: videos left: " + videos);
        return videos > 0;
    }

    /// <summary>
    /// Logs the count expected after spending, then spends one through EconomyHelper. It does not
    /// check that any remain; RequestVideo is the check for that.
    /// </summary>
    public void UseVideo()
    {
        int videos = EconomyHelper.GetChestOpenVideos().getValue();
        Debug.Log("use: videos left: " + (videos - 1));
        EconomyHelper.ConsumeChestOpenVideo();
    }
}
