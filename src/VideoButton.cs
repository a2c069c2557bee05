/*
 * Drives a UI button that plays a rewarded video or opens the offer wall, reporting each step to
 * InfocAdsVedio. SetVedioFrom records where the button lives and sends the entrance event. A press
 * sends the click and request events, shows either an IronSource video or a promotion video, and
 * reports success or failure. Update polls about once a second: while no IronSource video is ready
 * it runs a countdown, after which the promotion video is offered. Until SetVedioFrom sets a known
 * source, play, success and fail reports are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VideoButton : MonoBehaviour
{
    /// <summary>
    /// Counts enabled VideoButton objects across all instances. OnEnable and OnDisable keep the
    /// count, and IsActive reads it.
    /// </summary>
    private static int instanceCount = 0;
    public string placementID = string.Empty;
    public string rewardID = string.Empty;

    [SerializeField]
    public UnityEngine.UI.Button.ButtonClickedEvent onSuccess;
    /// <summary>
    /// REWARDED_VIDEO and OFFER_WALL select the two behaviours. For any other format a press does
    /// nothing, and Update leaves the button as it is.
    /// </summary>
    public IronSourceHelper.AdFormat adFormat;

    public TextMeshProUGUI rewardLabel;
    public bool freediamonds;

    Button button;

    /// <summary>
    /// Records where the button is shown. It stays VEDIO_INIT until SetVedioFrom runs, and it
    /// selects the entrance and offer place used in every report.
    /// </summary>
    private vedioFromWhere _nFrom = vedioFromWhere.VEDIO_INIT;

    /// <summary>
    /// Becomes true once the countdown in waitCommercialAd finishes. OnVideoButton then plays a
    /// promotion video instead of an IronSource one, and checkAdVideo clears the flag when an
    /// IronSource video becomes available.
    /// </summary>
    private bool m_bShowPromotionAd = false;
    /// <summary>
    /// Holds the frame time gathered since the last Update check and is reset to 0 each time it
    /// reaches one second.
    /// </summary>
    private float m_fCheckAdInterval = 0.0f;

    /// <summary>
    /// Tracks countdown progress. It grows by 1 per Update check, about once a second, while the
    /// button waits for an ad.
    /// </summary>
    private float m_fCommercialCD = 1f;
    /// <summary>
    /// Sets the countdown length in checks. SetVedioFrom caps it at 10, and a negative value
    /// disables the button instead of waiting.
    /// </summary>
    private int m_nWaitTime = 10;

    /// <summary>
    /// Holds the source reported with video events. Offer_Source_Init means none has been chosen
    /// yet, and getVedioOffSource fills it on first use.
    /// </summary>
    private adsVedioOffSource m_iOffSource = adsVedioOffSource.Offer_Source_Init;

    [SerializeField]
    /// <summary>
    /// 等待广告时置灰的图片
    /// </summary>
    public GameObject m_disableMask;

    [SerializeField]
    /// <summary>
    /// 显示倒计时文字的容器
    /// </summary>
    public Transform m_cdContainer;

    [SerializeField]
    /// <summary>
    /// 倒计时的文本
    /// </summary>
    public TextMeshProUGUI m_cdText;

    /// <summary>
    /// True while at least one VideoButton is enabled anywhere.
    /// </summary>
    public static bool IsActive()
    {
        return instanceCount > 0;
    }

    public void SetVedioFrom(vedioFromWhere nFrom)
    {
        
        // Example: a configured wait of 15 becomes 10, 4 stays 4, and -1 stays -1, which
        // waitCommercialAd treats as no waiting.
        m_nWaitTime = MFHelper.getWaitCommercialAdTime();
        m_nWaitTime = (m_nWaitTime > 10 ? 10 : m_nWaitTime);
        // Restarts the countdown whenever the button's source is set.
        m_fCommercialCD = 0f;

        bool hasAvailableVideo = true;
        if (freediamonds)
        {
            // A free-diamond button counts as available only while free diamonds remain and an
            // IronSource video is ready.
            bool hasFreeDiamonds = EconomyHelper.GetFreeDiamonds().getValue() > 0;
            hasAvailableVideo = hasFreeDiamonds && IronSourceHelper.Instance.IsVideoAvailable();
        }
        else
        {
            hasAvailableVideo = IronSourceHelper.Instance.IsVideoAvailable();
        }

        // Offer-wall and other non-rewarded formats are tagged as shop and send no entrance event.
        if (adFormat != IronSourceHelper.AdFormat.REWARDED_VIDEO)
        {
            _nFrom = vedioFromWhere.VEDIO_FROM_SHOP;
            return;
        }

        _nFrom = nFrom;
        // Each known source sends one entrance event: Show when a video is available and None when
        // it is not. A source not listed here sends nothing, and GetUploadOffPlace then returns
        // Offer_Init.
        switch (_nFrom)
        {
            case vedioFromWhere.VEDIO_FROM_SHOP:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShopFreeDiamond, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShopFreeDiamond, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_GARAGE:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_GarageCarDiamond, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_GarageCarDiamond, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_RESULT:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ResultFreeDiamond, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ResultFreeDiamond, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_SHENMI:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShenMiBox, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShenMiBox, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_PAIWEI:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_PaiWeiBox, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_PaiWeiBox, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_CAREER:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_CareerDouble, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_CareerDouble, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_RROM_DAYFIGHT:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_DayFightDouble, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_DayFightDouble, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_LEVELUP:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LevelUpDouble, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LevelUpDouble, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_LEAGUEUP:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LeagueUpDouble, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LeagueUpDouble, adsVedioEntranceAction.EntranceAction_None);
                }
                break;

            case vedioFromWhere.VEDIO_FROM_SIGNIN:
                if (hasAvailableVideo)
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_Sign, adsVedioEntranceAction.EntranceAction_Show);
                }
                else
                {
                    Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_Sign, adsVedioEntranceAction.EntranceAction_None);
                }
                break;
        }
    }

    public void uploadClickVedio()
    {
        // Uses the same source-to-entrance mapping as SetVedioFrom, but always with the Click
        // action, and an unlisted source sends nothing.
        switch (_nFrom)
        {
            case vedioFromWhere.VEDIO_FROM_SHOP:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShopFreeDiamond, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_GARAGE:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_GarageCarDiamond, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_RESULT:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ResultFreeDiamond, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_SHENMI:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_ShenMiBox, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_PAIWEI:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_PaiWeiBox, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_CAREER:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_CareerDouble, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_RROM_DAYFIGHT:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_DayFightDouble, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_LEVELUP:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LevelUpDouble, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_LEAGUEUP:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_LeagueUpDouble, adsVedioEntranceAction.EntranceAction_Click);
                break;

            case vedioFromWhere.VEDIO_FROM_SIGNIN:
                Singleton<InfocAdsVedio>.Instance.entranceUpLoad(adsVedioEntrance.Entrance_Sign, adsVedioEntranceAction.EntranceAction_Click);
                break;
        }
    }

    /// <summary>
    /// 获取上报给后台的展示来源。
    /// </summary>
    /// <returns>广告展示来源</returns>
    public adsVedioOffPlace GetUploadOffPlace()
    {
        // Offer_Init is the fallback for unlisted sources, and the Upload methods below treat it
        // as the signal to skip reporting.
        switch (_nFrom)
        {
            case vedioFromWhere.VEDIO_FROM_SHOP:
                return adsVedioOffPlace.Offer_ShopDiamond;

            case vedioFromWhere.VEDIO_FROM_GARAGE:
                return adsVedioOffPlace.Offer_GarageReward;
            case vedioFromWhere.VEDIO_FROM_RESULT:
                return adsVedioOffPlace.Offer_ResultReward;
            case vedioFromWhere.VEDIO_FROM_SHENMI:
                return adsVedioOffPlace.Offer_MySteryBox;
            case vedioFromWhere.VEDIO_FROM_PAIWEI:
                return adsVedioOffPlace.Offer_RewardBox;
            case vedioFromWhere.VEDIO_FROM_CAREER:
                return adsVedioOffPlace.Offer_CareerDouble;
            case vedioFromWhere.VEDIO_RROM_DAYFIGHT:
                return adsVedioOffPlace.Offer_DayFightDouble;
            case vedioFromWhere.VEDIO_FROM_LEVELUP:
                return adsVedioOffPlace.Offer_LevelUpDouble;
            case vedioFromWhere.VEDIO_FROM_LEAGUEUP:
                return adsVedioOffPlace.Offer_LeagueUpDouble;
            case vedioFromWhere.VEDIO_FROM_SIGNIN:
                return adsVedioOffPlace.Offer_Sign;
        }

        return adsVedioOffPlace.Offer_Init;
    }

    /// <summary>
    /// 获取上报后台广告展示来源
    /// </summary>
    /// <returns>广告来源</returns>
    public adsVedioOffSource getVedioOffSource()
    {
        // The source is picked once and then cached, so the success or failure report names the
        // same source as the request even if the promotion flag changes in between.
        if (m_iOffSource == adsVedioOffSource.Offer_Source_Init)
        {
            if (m_bShowPromotionAd)
            {
                m_iOffSource = adsVedioOffSource.Offer_Source_Promotion;
            }
            else
            {
                m_iOffSource = MyAdManager.Instance.GetVedioChannel();
            }
        }

        return m_iOffSource;
    }

    public void UploadVedioPlay()
    {
        if (GetUploadOffPlace() == adsVedioOffPlace.Offer_Init)
        {
            return;
        }
        else
        {
            // Clearing the cache makes each new play choose its source again.
            m_iOffSource = adsVedioOffSource.Offer_Source_Init;
            Singleton<InfocAdsVedio>.Instance.vedioAdsUpLoad(GetUploadOffPlace(), getVedioOffSource(), adsVedioOffStatus.Offer_Source_Request);
        }
    }

    public void UploadVedioSucc()
    {
        if (GetUploadOffPlace() == adsVedioOffPlace.Offer_Init)
        {
            return;
        }
        else
        {
            // Uses the source cached at request time, and if none was cached, getVedioOffSource
            // picks one now.
            Singleton<InfocAdsVedio>.Instance.vedioAdsUpLoad(GetUploadOffPlace(), getVedioOffSource(), adsVedioOffStatus.Offer_Source_BackSucc);
        }
    }

    public void UploadVedioFail()
    {
        if (GetUploadOffPlace() == adsVedioOffPlace.Offer_Init)
        {
            return;
        }
        else
        {
            Singleton<InfocAdsVedio>.Instance.vedioAdsUpLoad(GetUploadOffPlace(), getVedioOffSource(), adsVedioOffStatus.Offer_Source_BackFail);
        }
    }

    void Awake()
    {
        // Without a Button component no listener is added and Update does nothing, because it
        // checks button first.
        button = GetComponent<Button>();
        if (button != null)
        {
            // Listeners added from script are removed first, so OnVideoButton is the only click
            // handler this code registers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnVideoButton);
        }
    }

    void OnEnable()
    {
        instanceCount++;
        if (rewardLabel != null)
            rewardLabel.text = CloudPlayerPrefs.SharedInstance.GetInt(rewardID, 0).ToString();
    }

    void OnDisable()
    {
        instanceCount--;
    }

    void OnVideoButton()
    {
        if (adFormat == IronSourceHelper.AdFormat.REWARDED_VIDEO)
        {
            // The click and request events are sent before the video starts, whatever the result.
            uploadClickVedio();
            UploadVedioPlay();

            if (m_bShowPromotionAd)
            {
                SingletonMono<PromotionUtil>.Instance.showRewardedVideo(1, (bool result) =>
                {
                    if (result)
                    {
                        Debug.Log("rewarded video success, give reward");
                        if (onSuccess != null)
                        {
                            // The place and source are kept in InfocAdsVedio so that a later
                            // upLoadStatus call can report the completed reward, and this happens
                            // only when onSuccess is set.
                            Singleton<InfocAdsVedio>.Instance.setUpLoadStatus(GetUploadOffPlace(), getVedioOffSource());
                            onSuccess.Invoke();
                        }
                        UploadVedioSucc();
                    }
                    else
                    {
                        Debug.LogError("rewarded video failed");
                        UploadVedioFail();
                    }
                    // Restarting the countdown after each promotion video, whether it succeeds or
                    // fails, makes the button wait the full time before the next one.
                    m_fCommercialCD = 0.0f;
                });
            }
            else
            {
                Debug.Log("devlog : 展示商业广告");
                // Success handling matches the promotion path, but the countdown is not reset
                // here.
                IronSourceHelper.Instance.ShowRewardedVideo((IronSourceHelper.AdResult result) =>
                {
                    if (result == IronSourceHelper.AdResult.SUCCESS)
                    {
                        Debug.Log("rewarded video success, give reward");
                        
                        if (onSuccess != null)
                        {
                            Singleton<InfocAdsVedio>.Instance.setUpLoadStatus(GetUploadOffPlace(), getVedioOffSource());
                            onSuccess.Invoke();
                        }
                        UploadVedioSucc();

                        Dictionary<string, string> eventValues = new Dictionary<string, string>();
                        eventValues.Add("place", GetUploadOffPlace().ToString());
                        // Only the IronSource path sends this AppsFlyer event, which names the
                        // offer place.
                        AppsFlyer.trackRichEvent("af_video_ads", eventValues);
                    }
                    else
                    {
                        Debug.LogError("rewarded video failed");
                        UploadVedioFail();
                    }
                });
            }
        }
        else if (adFormat == IronSourceHelper.AdFormat.OFFER_WALL)
        {
            IronSourceHelper.Instance.ShowOfferwall((IronSourceHelper.AdOfferResult result) =>
            {
                if (result == IronSourceHelper.AdOfferResult.SUCCESS)
                {
                    // Success only refreshes the economy data, and failure is only logged.
                    EconomyHelper.Refresh(null);
                }
                else
                {
                    Debug.LogError("something wen't wrong with offer wall");
                }
            });
        }
    }

    private void waitCommercialAd()
    {
        //返回小于0则忽略等待过程
        if (m_nWaitTime < 0)
        {
            // With a negative wait time there is no countdown, and the button stays disabled with
            // the grey mask while no IronSource video is ready.
            disableVideoBtn();
            return;
        }

        // The countdown runs only while a promotion video can be shown. Otherwise the button is
        // greyed out and m_fCommercialCD keeps its value.
        if (!SingletonMono<PromotionUtil>.Instance.canShowRewardedVideo(1, false))
        {
            disableVideoBtn();
        }
        else
        {
            //判断时间间隔
            if (m_fCommercialCD >= m_nWaitTime)
            {
                // From here a press plays the promotion video, and the flag stays set until
                // checkAdVideo sees an IronSource video.
                m_bShowPromotionAd = true;
                button.interactable = true;//可以展示

                //影藏显示倒计时容器。
                if (m_cdContainer != null)
                {
                    m_cdContainer.gameObject.SetActive(false);
                }
                if (m_disableMask != null)
                {
                    m_disableMask.SetActive(false);
                }
            }
            else//等待
            {
                // Shows the seconds left, rounded up. Example with a wait of 10: m_fCommercialCD 0
                // shows "10s" and 9 shows "1s". At 10 the branch above enables the button, so the
                // wait spans about ten checks.
                string strTimer = Math.Ceiling(m_nWaitTime - m_fCommercialCD).ToString() + "s";
                if (m_disableMask != null)
                {
                    m_disableMask.SetActive(false);
                }
                if (m_cdContainer != null)
                {
                    m_cdContainer.gameObject.SetActive(true);
                }
                if (m_cdText != null)
                {
                    m_cdText.text = strTimer;
                }
                button.interactable = false;
                // This counts checks rather than real time, and it matches seconds only because
                // Update calls it about once a second.
                ++m_fCommercialCD;//更新倒计时
            }
        }

    }

    /// <summary>
    /// 检查正式广告是否可用
    /// </summary>
    private void checkAdVideo()
    {
        bool hasAvailableVideo = false;
        // An available IronSource video always takes priority over the promotion video.
        hasAvailableVideo = IronSourceHelper.Instance.IsVideoAvailable();
        if (!hasAvailableVideo)
        {
            waitCommercialAd();
        }
        else
        {
            // Resetting the countdown here means that if IronSource later runs out, the wait
            // starts again from the full time.
            m_fCommercialCD = 0.0f;
            if (m_disableMask != null)
            {
                m_disableMask.SetActive(false);
            }
            if (m_cdContainer != null)
            {
                m_cdContainer.gameObject.SetActive(false);
            }
            // Clearing the flag sends the next press to IronSource.
            m_bShowPromotionAd = false;

            button.interactable = true;
        }
    }

    private void disableVideoBtn()
    {
        // Turns the grey mask on and hides the countdown without changing the countdown value.
        button.interactable = false;
        if (m_disableMask != null)
        {
            m_disableMask.SetActive(true);
        }
        if (m_cdContainer != null)
        {
            m_cdContainer.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Limits the checks below to at most one per second of gathered frame time, and any time
        // beyond one second is dropped on reset.
        m_fCheckAdInterval += Time.deltaTime;
        if (m_fCheckAdInterval < 1f)
        {
            return;
        }
        m_fCheckAdInterval = 0.0f;

        if (button != null)
        {
            if (adFormat == IronSourceHelper.AdFormat.REWARDED_VIDEO)
            {
                // Only these three placements depend on the free-diamond count, and any other
                // rewarded placement just checks ad availability.
                if (placementID == "FREE_DIAMONDS" || placementID == "FREE_DIAMONDS_GARAGE" || placementID == "FREE_DIAMONDS_RESULTS")
                {
                    if (EconomyHelper.GetFreeDiamonds().getValue() > 0)
                    {
                        checkAdVideo();
                    }
                    else
                    {
                        disableVideoBtn();
                    }
                }
                else
                {
                    checkAdVideo();
                }
            }
            else if (adFormat == IronSourceHelper.AdFormat.OFFER_WALL)
            {
                // Offer-wall buttons follow availability directly, with no countdown or mask.
                button.interactable = IronSourceHelper.Instance.IsOfferwallAvailable();
            }
        }
    }
}
