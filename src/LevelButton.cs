/*
 * Shows a track's details on a button (localized name, type, length, country value, personal best
 * and icon) or a placeholder for a random track, and reports the choice through OnClick. With
 * ShowSelectedLevel set, OnEnable mirrors the level manager's current selection; otherwise a
 * caller fills it with SetContent or SetRandomLevel. A click passes null for the random track,
 * else the stored SceneConfig.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class LevelButton : MonoBehaviour
{
    /// <summary>
    /// Set by SetRandomLevel and cleared by SetContent; Click reads it to decide what to report.
    /// </summary>
    public bool isRandomLevel { get; private set; }

    public SceneConfig SceneConfig { get; private set; }

    public TextMeshProUGUI FriendlyName;
    public Sprite randomLevelSprite;
    public TextMeshProUGUI type;
    public TextMeshProUGUI length;
    public TextMeshProUGUI difficulty;
    public TextMeshProUGUI personalBest;
    public Image levelIcon;
    public bool ShowSelectedLevel = true;
    public Action<SceneConfig> OnClick;


    void OnEnable()
    {
        if (ShowSelectedLevel)
        {
            if (LevelManager.Instance.IsSelectedLevelRandom)
            {
                SetRandomLevel();
            }
            else
            {
                SetContent(LevelManager.Instance.GetSelectSceneConfig());
            }
        }
    }

    public void SetContent(SceneConfig sceneConfig)
    {
        // A null config leaves the previous content and flags as they were.
        if (sceneConfig == null)
        {
            return;
        }

        // An exception stops the filling partway; labels assigned before it keep their new text
        // and the rest keep their old text.
        try
        {

            isRandomLevel = false;
            this.SceneConfig = sceneConfig;

            FriendlyName.text = I2.Loc.ScriptLocalization.Get(sceneConfig.sceneIds);
            float best_time = HighscoreHelper.GetBestTime(sceneConfig.sceneName);
            // A negative best time is shown as zero.
            if (best_time < 0)
            {
                best_time = 0f;
            }
            type.text = I2.Loc.ScriptLocalization.Get(sceneConfig.type);
            length.text = sceneConfig.length.ToString();
            // The difficulty label is filled from the config's country value.
            difficulty.text = sceneConfig.country.ToString();
            personalBest.text = Utils.HumanTime(best_time, true, false);

            levelIcon.sprite = sceneConfig.sceneIcon;
        }
        catch
        {
        }
    }

    /// <summary>
    /// SceneConfig is not cleared here, so it keeps the last track; Click hides it through
    /// isRandomLevel.
    /// </summary>
    public void SetRandomLevel()
    {
        isRandomLevel = true;
        FriendlyName.text = I2.Loc.ScriptLocalization.Get("RANDOM_TRACK");
        type.text = "-";
        length.text = "-";
        personalBest.text = "-";
        difficulty.text = "-";
        levelIcon.sprite = randomLevelSprite;
    }

    public void Click()
    {
        if (OnClick != null)
        {
            // null stands for the random track.
            OnClick(isRandomLevel ? null : this.SceneConfig);
        }
    }
}
