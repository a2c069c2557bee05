/*
 * Shows the pay activity popup: a localized discount text, a pay button and one reward row for
 * each reward in the activity. OnEnable reads the PayActivity from ActivityManager. If there is
 * none, it closes the sub-menu and shows an error popup. Otherwise it sets the pay button by
 * status and fills a pool of reward rows that is kept across enables. The close and buy paths each
 * send an analytics event and close the sub-menu. Buying is passed to the InappItemHelper on the
 * pay button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPayActivity : BaseMenuController
{
    public Text discountText;
    public Button buttonClose;
    public Button buttonPay;
    /// <summary>
    /// Stays null when buttonPay is missing or has no InappItemHelper. In that case OnBuy does
    /// nothing.
    /// </summary>
    InappItemHelper _inappItemHelperPay = null;

    public GameObject rewardParent;
    public GameObject cloneItem;

    PayActivity _payActivityInfo;

    /// <summary>
    /// Reward rows made so far. They are reused on later enables and hidden, not destroyed, when
    /// fewer rewards are needed.
    /// </summary>
    private List<UIRewardItem> _rewardItemList;

    public override void Update()
    {
        // Lets the Escape key, which is Android's back key, act like the close button. base.Update
        // is not called.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClose();
        }

    }

    // Use this for initialization
    void Awake()
    {
        _rewardItemList = new List<UIRewardItem>();
        if (null != buttonClose)
        {
            buttonClose.onClick.AddListener(OnClose);
        }
        if (null != buttonPay)
        {
			_inappItemHelperPay = buttonPay.GetComponent<InappItemHelper>( );
			buttonPay.onClick.AddListener( OnBuy );
        }
    }

    void OnEnable()
    {
        // Awake has already run before the first OnEnable, so _rewardItemList exists by this
        // point.
        _payActivityInfo = SingletonMono<ActivityManager>.Instance.GetActivityInfoByType<PayActivity>(ActivityType.Pay);
        if (_payActivityInfo == null)
        {
            SubMenuStateController.Instance.CloseSubMenu(SubMenuState.PAY_ACTIVITY, null);
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("ERROR"), null, true, true);
            return;
        }
        discountText.text = I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_DESC2_NATIVE").Replace("\\n", "\n");

        // Any other status leaves the pay button in whatever state it was last set to.
        if (_payActivityInfo.status == ActivityStatus.Running)
        {
            buttonPay.gameObject.SetActive(true);
        }
        else if (_payActivityInfo.status == ActivityStatus.CanReceive)
        {
            buttonPay.gameObject.SetActive(false);
        }

        // With more rewards than rows, the missing rows are cloned. For example, 3 rewards and 1
        // row clone 2 more rows. Otherwise, extra rows are hidden: 2 rewards and 4 rows hide rows
        // 2 and 3.
        if (_payActivityInfo.rewardList.Count >= _rewardItemList.Count)
        {
            for (int i = 0; i < _payActivityInfo.rewardList.Count; i++)
            {
                if (_rewardItemList.Count <= i)
                {
                    UIRewardItem itemEx = OnCloneItem();
                    if (null != itemEx)
                    {
                        _rewardItemList.Add(itemEx);
                    }
                }
                else
                {
                    if (!_rewardItemList[i].gameObject.activeInHierarchy)
                    {
                        _rewardItemList[i].gameObject.SetActive(true);
                    }
                }
                // Every row, new or reused, is refilled from the matching reward's ItemData.
                _rewardItemList[i].OnInitialized(_payActivityInfo.rewardList[i].ItemData);
            }
        }
        else
        {
            for (int i = 0; i < _rewardItemList.Count; i++)
            {
                if (i < _payActivityInfo.rewardList.Count)
                {
                    if (!_rewardItemList[i].gameObject.activeInHierarchy)
                    {
                        _rewardItemList[i].gameObject.SetActive(true);
                    }
                    _rewardItemList[i].OnInitialized(_payActivityInfo.rewardList[i].ItemData);
                }
                else
                {
                    if (_rewardItemList[i].gameObject.activeInHierarchy) _rewardItemList[i].gameObject.SetActive(false);
                }
            }
        }

        // Logs that the page was shown. It runs only when an activity was found.
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetPageActionInfocDatas(_payActivityInfo.id, InfocPayActivity.ActivityPageAction_PageDisplay));
    }
    UIRewardItem OnCloneItem()
    {
        GameObject item = Instantiate(cloneItem) as GameObject;
        item.SetActive(true);
        // Setting transform.parent keeps the world position. The lines below reset local z to 0
        // and the scale to 1 so the row sits flat under rewardParent.
        item.transform.parent = rewardParent.transform;

        RectTransform rect = item.GetComponent<RectTransform>();
        if (null != rect)
        {
            Vector3 pos = rect.localPosition;
            rect.localPosition = new Vector3(pos.x, pos.y, 0);
            rect.localScale = Vector3.one;
        }

        UIRewardItem producItem = item.GetComponent<UIRewardItem>();
        return producItem;
    }

    void OnClose()
    {
        // Logs the press as "later", then closes the sub-menu.
        Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetPageActionInfocDatas(_payActivityInfo.id, InfocPayActivity.ActivityPageAction_ButtonLater));
        SubMenuStateController.Instance.CloseSubMenu(SubMenuState.PAY_ACTIVITY, null);
    }

    void OnBuy()
    {
		if( null != _inappItemHelperPay )
		{
			// The sub-menu is closed and the click is logged before the purchase starts.
			SubMenuStateController.Instance.CloseSubMenu(SubMenuState.PAY_ACTIVITY, null);
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetPageActionInfocDatas(_payActivityInfo.id, InfocPayActivity.ActivityPageAction_ButtonPay));
			_inappItemHelperPay.TryPurchase( );
		}
    }
}
