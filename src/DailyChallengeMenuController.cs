/*
 * Runs the daily challenge screen: target time, level button, car preview, reward state and a
 * countdown to the next challenge. It refreshes on enable and, while enabled, whenever the
 * challenge fetch completes. On enable it also shows a disconnect notice when the player's flag is
 * set, clearing the flag first so the notice appears once. Starting the race animates the menu out
 * to a loading screen while a scene transition runs and opens the game in its callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeMenuController : BaseMenuController {
    public TextMeshProUGUI targetTime;
    public CarPreviewController carPreview;
    public LevelButton levelButton;
    public TextMeshProUGUI nextChallengeTimer;
    public GameObject rewardClaimed;
    public Image rewardImage;

    void OnEnable() {
        UpdateMenu();
        DailyChallengeHelper.OnFetchCompleted += OnChallengeUpdated;
        if (MyPlayer.Me.GetFailRewardDaily)
        {
            MyPlayer.Me.SetFailRewardDaily(false);
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("FRIENDS_INFO"), I2.Loc.ScriptLocalization.Get("CHEST_DISCONNECT_TIPS"), null, true, true);
        }
    }

    void OnDisable() {
        DailyChallengeHelper.OnFetchCompleted -= OnChallengeUpdated;
    }

    void OnChallengeUpdated() {
        UpdateMenu();
    }

    void UpdateMenu() {
        var span = TimeSpan.FromSeconds(DailyChallengeHelper.Instance.TargetTime);
        // Uses the parts of the TimeSpan, so hours are dropped, and Milliseconds (0-999) is padded
        // to three digits. Example: 83.05 s gives "1:23.050".
        string spanTime = string.Format("{0:0}:{1:00}.{2:000}", span.Minutes, span.Seconds, span.Milliseconds);
        targetTime.text = spanTime;
        levelButton.SetContent(LevelManager.Instance.GetSceneConfig(DailyChallengeHelper.Instance.LevelName));
        carPreview.InstantiateCar(DailyChallengeHelper.Instance.CarName, 0, false);
        UpdateReward();
        carPreview.ShowSelectedCar = false;
    }

    void UpdateReward() {
        // A claimed reward greys the image and shows the claimed marker; otherwise the image stays
        // white.
        if(!DailyChallengeHelper.Instance.HasCompleted) {
            rewardClaimed.SetActive(false);
            rewardImage.color = Color.white;
        }
        else {
            rewardClaimed.SetActive(true);
            rewardImage.color = Color.gray;
        }
    }

    public override void Update() {
        base.Update();
        int timeLeft = DailyChallengeHelper.Instance.SecondsLeft;
        // Recomputed each frame, unlike the rest of the menu, which waits for fetch events.
        nextChallengeTimer.text = I2.Loc.ScriptLocalization.Get("NEXT_CHALLENGE_IN") + ": " + Utils.HumanTime(timeLeft, false, true);
    }

    public override void OnBackButton() {
        MenuStateController.Instance.OpenMenu(MenuState.MAINMENU);
    }

    public void StartRaceButton() {
        // The menu animation and the scene transition start at once, and the game opens from the
        // transition callback, not after the animation.
        AnimateOut(delegate()
        {
            MenuStateController.Instance.ShowLoading();
        });
        
        VallaNex.SceneTransitionController.Instance.SceneTransitionIn(() => {
            DailyChallengeHelper.Instance.OpenGame();
        });
    }
}
