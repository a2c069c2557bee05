/*
 * Runs the room-password toggle, keeping its state in CloudPlayerPrefs under two configurable
 * keys: an on/off flag and the password text. OnEnable reads the saved flag and applies it through
 * UsePassword. UsePassword sets which buttons show and can be clicked, loads or erases the saved
 * password, and saves the flag. While the player is already in a room, the controls are shown
 * read-only. OnEndEdit saves whatever was typed.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class RoomPasswordController : MonoBehaviour
{
    private bool usePassword = false;
    /// <summary>
    /// Holds the last password loaded or typed. Plain strings are assigned to it directly and read
    /// back when filling the field.
    /// </summary>
    private ObscuredString roomPassword = string.Empty;
    public Button enableButton;
    public Button disableButton;
    
    public InputField passwordEdit;
    
    public string usePasswordPlayerPrefs = "useRoomPassword";
    public string passwordPlayerPrefs = "roomPassword";

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        usePassword = CloudPlayerPrefs.Instance.GetInt(usePasswordPlayerPrefs, 0) > 0;
        UsePassword(usePassword);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UsePassword(bool useP)
    {
        // Inside a joined room, useP is ignored and nothing is saved. The enable button shows when
        // a password is stored and the disable button when none is, and all three controls are
        // locked.
        if (MultiplayerHelper.IsJoinedRoom)
        {
            string pwd = CloudPlayerPrefs.Instance.GetString(passwordPlayerPrefs, string.Empty);
            if (pwd == string.Empty)
            {
                enableButton.gameObject.SetActive(false);
                disableButton.gameObject.SetActive(true);
            }
            else
            {
                enableButton.gameObject.SetActive(true);
                disableButton.gameObject.SetActive(false
                    );
            }
            enableButton.interactable = false;
            disableButton.interactable = false;
            passwordEdit.interactable  = false;
            return;
        }
        if (useP)
        {
            // With a password on, both buttons are visible but only disable can be clicked, and
            // the field is filled from the saved password.
            enableButton.gameObject.SetActive(true);
            disableButton.gameObject.SetActive(true);
            enableButton.interactable = false;
            disableButton.interactable  = true;
            passwordEdit.interactable  = true;
            roomPassword = CloudPlayerPrefs.Instance.GetString(passwordPlayerPrefs, string.Empty);
            passwordEdit.text = roomPassword;
        }
        else
        {
            // Turning the password off erases the saved text, so turning it back on starts with an
            // empty field.
            CloudPlayerPrefs.Instance.SetString(passwordPlayerPrefs, string.Empty);
            passwordEdit.text = string.Empty;
            enableButton.interactable = true;
            disableButton.interactable  = false;
            passwordEdit.interactable  = false;
        }

        // This is reached only outside a joined room, because that branch returns early.
        CloudPlayerPrefs.Instance.SetInt(usePasswordPlayerPrefs, useP?1:0);
    }


    /// <summary>
    /// Saves the field's text as is, including an empty string.
    /// </summary>
    public void OnEndEdit(){
        roomPassword = passwordEdit.text;

        CloudPlayerPrefs.Instance.SetString(passwordPlayerPrefs, roomPassword);
    }

    /// <summary>
    /// Called from the Inspector by the enable button
    /// </summary>
    public void OnEnableButton()
    {
        UsePassword(true);
    }

    /// <summary>
    /// Called from the Inspector by the disable button
    /// </summary>
    public void OnDisableButton()
    {
        UsePassword(false);
    }
}
