/*
 * Drives one row of the room list. SetInfo stores a GameRoom in roomInfo and fills the name label,
 * the player-count text, the lock icon and the row's Button state. The check methods and OnJoin
 * then read that stored room, so SetInfo must run before any of them. OnJoin checks the room in
 * order: open, local player not kicked, free seat. It then either asks for a password or joins
 * directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoomItemHelper : MonoBehaviour
{
    public Text friendlyName;
    public TMPro.TextMeshProUGUI players;
    public GameObject lockIcon;

    public GameRoom roomInfo;

    /// <summary>
    /// Passes only for an open room that has not kicked the local player, has a free seat and has
    /// no password. For example, PlayerCount 4 with MaxPlayers 4 fails the seat check.
    /// RoomMenuController.GetFreeRoomList filters rows with this.
    /// </summary>
    public bool CanQuickJoin()
    {
        if (!roomInfo.IsOpen)
        {
            return false;
        }

        if (roomInfo.IsPlayerKicked(MyPlayer.Me))
        {
            return false;
        }

        if ((roomInfo.PlayerCount >= roomInfo.MaxPlayers))
        {
            return false;
        }

        if (roomInfo.HasPassword)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the same checks as CanQuickJoin except the password test, so locked rooms still pass.
    /// </summary>
    public bool CanShow()
    {
        if (!roomInfo.IsOpen)
        {
            return false;
        }

        if (roomInfo.IsPlayerKicked(MyPlayer.Me))
        {
            return false;
        }

        if ((roomInfo.PlayerCount >= roomInfo.MaxPlayers))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the Password string rather than the HasPassword flag that the other methods use.
    /// </summary>
    public bool HasPassword()
    {
        return !string.IsNullOrEmpty(roomInfo.Password);
    }

    /// <summary>
    /// A closed room returns without any popup. A kicked player gets a plain-text popup, and a full
    /// room gets the localized cannot-join popup.
    /// </summary>
    public void OnJoin()
    {
        if (!roomInfo.IsOpen)
        {
            return;
        }


        if (roomInfo.IsPlayerKicked(MyPlayer.Me))
        {
            PopupController.Instance.ShowPlainText("Cannot join room", "You are banned from room.", null, true);
            return;
        }
        if (roomInfo.PlayerCount < roomInfo.MaxPlayers)
        {
            if (roomInfo.HasPassword){
                // For a locked room, the join happens only in the popup callback and only when it
                // is confirmed, using PopupController.LastInput as the password.
                PopupController.Instance.ShowInput(I2.Loc.ScriptLocalization.Get("ROOM_LOCKED"), I2.Loc.ScriptLocalization.Get("ROOM_PASSWORD_ENTER"), (ok)=> 
                {
                    if(ok)
                        MultiplayerHelper.JoinRoom1(roomInfo.ID, PopupController.LastInput);
                });
            }
            else
            {
                MultiplayerHelper.JoinRoom1(roomInfo.ID, string.Empty);
            }
        }
        else
        {
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("CANNOT_JOIN_ROOM_TITLE"), I2.Loc.ScriptLocalization.Get("CANNOT_JOIN_ROOM_REASON1"), null, true);
        }
    }

    public void SetInfo(GameRoom room)
    {
        roomInfo = room;
        // Shows the count as "current/max", for example "3/8".
        players.text = roomInfo.PlayerCount + "/" + room.MaxPlayers;
        // A closed room gets the localized race-in-progress text, upper-cased and in brackets,
        // appended to its name.
        friendlyName.text = room.FriendlyName + (room.IsOpen ? "" : " (" + I2.Loc.ScriptLocalization.Get("RACE_IN_PROGRESS").ToUpper() + ")");
        lockIcon.SetActive(room.HasPassword);
        
        Button joinButton = GetComponent<Button>();
        // Closed rooms stay in the list but their Button on the same GameObject cannot be clicked.
        joinButton.interactable = roomInfo.IsOpen;
    }
}
