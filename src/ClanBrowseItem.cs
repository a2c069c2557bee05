/*
 * Scroll row for one clan. SetData receives a ClanData or null from the scroll and hides the row
 * for null. Otherwise it copies the clan's name, tag, icon, color, member count and score into its
 * widgets and keeps the clan's click action for Click.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ClanBrowseItem : CustomScrollItem
{
    public class ClanData
    {
        public string name;
        public string tag;
        public Color bgColor;
        public Sprite icon;
        public int memberCount;
        public int clanMemberMax;
        public int clanScore;
        public System.Action onClick;
        /// <summary>
        /// Back reference to the row that last displayed this data, set in SetData.
        /// </summary>
        public ClanBrowseItem currentItem;
    }

    public Text nameText;
    public TMPro.TextMeshProUGUI memberCount;
    public TMPro.TextMeshProUGUI clanScore;
    public Image clanIconBG;
    public Image clanIcon;
    public ClanData currentData { get; private set; }
    public System.Action clickFunc;

    public override void SetData(object obj)
    {
        ClanData clanData = (ClanData)obj;

        bool needsActive = !(clanData == null);
        if (needsActive != gameObject.activeInHierarchy) gameObject.SetActive(needsActive);
        // The redraw is skipped when the same ClanData object is set again. A different object
        // with equal values is still redrawn.
        if (clanData != null && !object.ReferenceEquals(currentData, clanData))
        {
            clanData.currentItem = this;
            currentData = clanData;
            clanIcon.sprite = clanData.icon;
            clanIconBG.color = clanData.bgColor;
            nameText.text = Utils.UsernameWithClanTag(clanData.name, clanData.tag);
            memberCount.text = ScriptLocalization.Get("MEMBERS") + ": " + clanData.memberCount + " / " + clanData.clanMemberMax;
            clanScore.text = clanData.clanScore.ToString();
            clickFunc = clanData.onClick;
        }
    }

    public void Click()
    {
        if (clickFunc != null) clickFunc();
    }
}
