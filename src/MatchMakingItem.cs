/*
 * Shows one player slot: name, profile picture and a ready marker. SetInfo switches the slot
 * between filled and empty and loads a picture only when the player changes. OnEnable resets the
 * slot to empty, and Update polls the current player's ready flag every frame.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchMakingItem : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public Image icon;
    public Sprite defaultIcon;
    public GameObject readyIndicator;

    MyPlayer currentPlayer;

    void OnEnable()
    {
        SetInfo(false, null);
    }

    void Update()
    {
        readyIndicator.SetActive(currentPlayer != null && currentPlayer.IsReadyForCustomRace);
    }

    public void SetInfo(bool active, MyPlayer player)
    {
        // Acts only when the filled/empty state changes. Emptying the slot dims the default icon
        // to 20% alpha and clears currentPlayer, so the next player reloads.
        if (nameText.gameObject.activeInHierarchy != active)
        {
            nameText.gameObject.SetActive(active);

            if (active)
            {
                icon.color = Color.white;
            }
            else
            {
                currentPlayer = null;

                icon.sprite = defaultIcon;
                icon.color = new Color(1f, 1f, 1f, 0.2f);
            }
        }

        if (player != null && player != currentPlayer)
        {
            nameText.text = player.Username;
            Profile.GetProfilePic(player.Facebook, player.Social, (Sprite sprite) =>
            {
                // The picture arrives through a callback that can come after the slot is
                // destroyed; a null sprite falls back to the default.
                if (icon != null)
                {
                    icon.sprite = sprite == null ? defaultIcon : sprite;
                }
            }, ProfilePictureSize.LARGE);

            currentPlayer = player;
        }
    }
}
