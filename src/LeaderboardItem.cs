/*
 * A pooled leaderboard row that shows one Data record and is rebound as the list scrolls. Data
 * holds the player picture and a dirty flag, so a picture that loads after binding is copied into
 * the row on its next Update. Click runs the handler that came with the bound record.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardItem : MonoBehaviour
{
    public Text nameText;
    public TextMeshProUGUI timeText;
    public Image playerIcon;
    public Image carIcon;

    public Action OnClick;
    public Data currentData { get; private set; }

    private Sprite defaultSprite;

    public class Data
    {
        public int rank;
        public string score;
        public string player;

        public Sprite playerIcon;
        public Sprite carIcon;

        public Action onClick;
        public LeaderboardItem currentItem;
        /// <summary>
        /// Set by SetSprite and cleared by Update once the picture has been copied to the row.
        /// </summary>
        public bool spriteDirty;

        public void SetSprite(Sprite spr)
        {
            playerIcon = spr;
            spriteDirty = true;
        }
    }

    /// <summary>
    /// Keeps the prefab's own picture for records that have none.
    /// </summary>
    public void Awake()
    {
        defaultSprite = playerIcon.sprite;
    }

    public void Update()
    {
        if (currentData != null && currentData.playerIcon != null && currentData.spriteDirty)
        {
            playerIcon.sprite = currentData.playerIcon;
            currentData.spriteDirty = false;
        }
    }

    /// <summary>
    /// Binding the same record again does nothing, so repeated pool refreshes keep the row as it
    /// is. A record without a picture is given the default through SetSprite, which marks it dirty.
    /// The name line reads "rank. player", for example "3. " followed by the player name.
    /// </summary>
    public void SetData(Data data)
    {
        if (data != null && currentData != data)
        {
            data.currentItem = this;
            currentData = data;
            if (currentData.playerIcon != null)
            {
                playerIcon.sprite = currentData.playerIcon;
            }
            else
            {
                currentData.SetSprite(defaultSprite);
            }

            OnClick = data.onClick;
            nameText.text = data.rank  + ". " +  data.player;
            timeText.text = data.score;
            playerIcon.sprite = data.playerIcon;
            carIcon.sprite = data.carIcon;
        }
    }

    public void Click()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
