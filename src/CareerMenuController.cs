/*
 * Builds and refreshes the career menu. On first enable it creates a season bar and a button panel
 * for each group of six tracks and fills them with CareerButton tiles, padding the last group with
 * coming-soon tiles. It then appends a multiplayer prompt. Later enables only call SetInfo again
 * on the existing tiles. In both passes the first locked track by show id makes it and every later
 * track locked and scrolls the content to its row. StartCareer launches a grand prix on track id 0
 * after a scene transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CareerMenuController : BaseMenuController
{
    /// <summary>
    /// Set by CareerButton.OnClick before the career page opens.
    /// </summary>
    public static TrackDef careerTrack;

    public GameObject levelPrefab;
    public GameObject comingSoonPrefab;
    public Transform levelRoot;
    public GameObject seaonBarPrefab;
    public GameObject seaonPrefab;
    public GameObject careerButtonsPrefab;

    public GameObject multiplayerPromptPrefab;
    public GameObject content;

    private bool init = false;
    private static Action ald;

    /// <summary>
    /// Holds tiles in show-id order, including coming-soon tiles. UpdateLevels indexes it by show
    /// id, so positions must match.
    /// </summary>
    private List<GameObject> careerButtons = new List<GameObject>();
    private void OnEnable()
    {
        if (!init)
        {
            LoadLevels();
        }
        else
        {
            UpdateLevels();
        }

        MenuStateController.Instance.FadeIn();
        if (MenuTutorialController.Instance.isHasGetUnlockCar())
        {
            MenuTutorialController.Instance.setHasUnlockCar();
        }

        MenuTutorialController.Instance.CheckTutorialCareer1();
        MenuTutorialController.Instance.CheckTutorialCareerSecond1();

        MenuTutorialController.Instance.CheckTutorialGarage();

        MenuTutorialController.Instance.CheckTutorialMulti();

        //加小车动画
        MenuTutorialController.Instance.CheckTutorialCareerGiveCar();
        MenuTutorialController.Instance.CheckTutorialCareerGiveCarOver();
    }
    private void LoadLevels()
    {
        init = true;
        int count = LevelManager.Instance.GetTrackCount();
        GameObject seasonButtons = null;
        // Rounds the slot count up to a multiple of six. Example: 14 tracks give 18 slots, the
        // last 4 of them coming-soon tiles.
        int allCount = count % 6 == 0 ? count : (count / 6 + 1) * 6;
        bool isFindLockPos = false;
        for (int i = 0; i < allCount; i++)
        {
            // Every sixth slot starts a new season, with a bar indexed i / 6 and a panel whose
            // CareerButtons child holds the next six tiles.
            if (i % 6 == 0)
            {
                //创建赛季标题
                #region
                GameObject seaonBar = Instantiate(seaonBarPrefab);
                CareerStats careerStats = seaonBar.GetComponentInChildren<CareerStats>();
                if (careerStats != null)
                {
                    careerStats.setIndex(i / 6);
                }
                seaonBar.transform.parent = content.transform;
                RectTransform seaonTransform = seaonBar.GetComponent<RectTransform>();
                if (null == seaonTransform)
                {
                    // Without a RectTransform, the rest of this slot, including its tile, is
                    // skipped.
                    continue;
                }
                Vector3 localPos = seaonTransform.localPosition;
                // Assigning transform.parent keeps the world pose, so z is zeroed and scale reset
                // to lay the object flat at unit scale.
                seaonTransform.localPosition = new Vector3(localPos.x, localPos.y, 0);
                seaonTransform.localScale = new Vector3(1, 1, 1);
                #endregion


                //创建关卡列表底
                #region
                GameObject temp = Instantiate(seaonPrefab);
                seasonButtons = temp.transform.Find("CareerButtons").gameObject;
                temp.transform.parent = content.transform;
                RectTransform seaonButtonsTransform = temp.GetComponent<RectTransform>();
                if (null == seaonButtonsTransform)
                {
                    continue;
                }
                localPos = seaonButtonsTransform.localPosition;
                seaonButtonsTransform.localPosition = new Vector3(localPos.x, localPos.y, 0);
                seaonButtonsTransform.localScale = new Vector3(1, 1, 1);
                #endregion
            }

            GameObject go = null;
            //创建关卡
            if (i >= count)
            {
                go = Instantiate(comingSoonPrefab);
                go.GetComponent<CareerButton>().SetInfo(null, true);
            }
            else
            {
                TrackDef trackDef = LevelManager.Instance.GetTrackByShowId(i);
                if (null != trackDef)
                {
                    // Once the first locked track is found, the flag stays true for every later
                    // track. The scroll uses integer division: a first lock at i 13 gives 12 / 6 *
                    // 600 = 1200, and i 0 gives 0.
                    if (!isFindLockPos)
                    {
                        isFindLockPos = LevelManager.Instance.IsTrackLocked(trackDef);
                        if (isFindLockPos)
                        {
                            RectTransform temp = content.GetComponent<RectTransform>();
                            temp.localPosition = new Vector3(0, (i - 1) / 6 * 600, 0);
                        }
                    }

                    go = Instantiate(levelPrefab);
                    go.GetComponent<CareerButton>().SetInfo(trackDef, isFindLockPos);
                }
                else
                {
                    // A coming-soon tile holds this slot so the button order still matches show ids.
                    Debug.LogError("error track show id = " + i);
                    go = Instantiate(comingSoonPrefab);
                    go.GetComponent<CareerButton>().SetInfo(null, true);
                }
            }
            // SetParent with false keeps the prefab's local layout inside the season panel.
            go.transform.SetParent(seasonButtons.transform, false);
            careerButtons.Add(go);
        }
        //添加多人游戏提示按钮
        GameObject multiGo = Instantiate(multiplayerPromptPrefab);
        multiGo.transform.parent = content.transform;
        RectTransform multiTransform = multiGo.GetComponent<RectTransform>();
        if (null != multiTransform)
        {
            Vector3 localPos = multiTransform.localPosition;
            multiTransform.localPosition = new Vector3(localPos.x, localPos.y, 0);
            multiTransform.localScale = Vector3.one;
        }

        var button = multiGo.GetComponent<UnityEngine.UI.Button>();
        if (null != button)
        {
            button.onClick.AddListener(OnMultiplayerButton);
        }
    }
    /// <summary>
    /// Walks only real tracks, so coming-soon tiles are left untouched. It relies on
    /// careerButtons[i] being the tile for show id i.
    /// </summary>
    public void UpdateLevels()
    {
        bool leveledUp = false;
        for (int i = 0; i < LevelManager.Instance.GetTrackCount(); i++)
        {
            TrackDef trackDef = LevelManager.Instance.GetTrackByShowId(i);
            if (null != trackDef)
            {
                if (!leveledUp)
                {
                    leveledUp = LevelManager.Instance.IsTrackLocked(trackDef);
                    if (leveledUp)
                    {
                        RectTransform temp = content.GetComponent<RectTransform>();
                        temp.localPosition = new Vector3(0, (i - 1) / 6 * 600, 0);
                    }
                }
                careerButtons[i].GetComponent<CareerButton>().SetInfo(trackDef, leveledUp);
            }
            else
            {
                Debug.LogError("error track show id = " + i);
            }
        }
    }

    public void OnMultiplayerButton()
    {
        MenuStateController.Instance.OpenMenu(MenuState.MULTI);
    }

    public void StartCareer()
    {
        VallaNex.SceneTransitionController.Instance.SceneTransitionIn(delegate
		{
            // The track is looked up by track id rather than show id. If it is missing, no race
            // starts.
            TrackDef trackDef = LevelManager.Instance.GetTrackByTrackId(0);
            if(null!=trackDef)
            {
                GameManager.GrandPrix(trackDef);
            }
        }
		);
    }
}
