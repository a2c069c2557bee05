/*
 * Runs the in-race training tutorial. TutorialItem objects arrive through
 * ReceiveStartTutorialEvent, which either queues them or marks them Active in tutorialDictionary
 * and shows them with ActiveTutorial. ReceiveFinishTutorialEvent marks them Finish, undoes their
 * effects in FinishTutorial and lets CheckWaitTrigger start the next queued item whose
 * prerequisite is done. Finishes come from UI callbacks, car boost and turn events, boost polling,
 * or countdowns that Update advances in unscaled time, so they keep running while Time.timeScale
 * is 0. Tutorials can freeze time at once or ease time scale and camera field of view frame by
 * frame, and the finish reverses this. Race start and end handlers also send one-time Training
 * analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManagerInFight : MonoBehaviour {
  /// <summary>
  /// Progress per tutorial id: an absent key means never started, Active means shown and awaiting
  /// its finish, Finish means done; preId checks only accept Finish.
  /// </summary>
  public Dictionary<int, EnumTutorialAction> tutorialDictionary = new Dictionary<int, EnumTutorialAction>();

  /// <summary>
  /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after it
  /// is destroyed.
  /// </summary>
  public static TutorialManagerInFight Instance { get; private set; }

  public Minimap minimap;
  public TipOperateUI _tipOperateUI;
  public TargetInfoUI _targetInfoUI;
  public UIReminderBanner uiReminderBanner;
  /// <summary>
  /// Trigger volumes whose BoxColliders Awake switches off and ActiveTriggerList switches back on;
  /// each non-null entry needs a BoxCollider for those toggles to work.
  /// </summary>
  public List<TutorialTrigger> triggerList = new List<TutorialTrigger>();
  public UITalk uiTalk;

  public GameObject nitrogenCollectionLight;
  public UINitrogenCollection uiNitrogenCollection;
  public GameObject boostTargetPosition;

  // NitrogenUse
  public MenuTutorialControllerTemp _menuTutorialControllerTemp;

  // PictureRotate
  public GameObject turnLeft;
  public GameObject turnRight;
  public GameObject turnLeftPause;
  public GameObject turnRightPause;

  // ReadyGo
  public GameObject readyGo;

  // AutomaticDrive
  public GameObject blackLine;

  // Finish
  public GameObject finishTrainObj;

  // fade 
  public GameObject fade;

  /// <summary>
  /// Tutorial whose pauseItem drives the current time and camera fade; ActiveTutorial and
  /// FinishTutorial both overwrite it.
  /// </summary>
  private TutorialItem _pauseFadeTutorialItem;
  private bool _pauseFade;
  /// <summary>
  /// Step that Update adds to Time.timeScale each frame while _pauseFade is set: negative while
  /// slowing, positive while returning to 1.
  /// </summary>
  private float _pauseFadeTimeSpeed = 0f;
  private float _pauseFadeTimeEndValue = 0f;
  private float _pauseFadeCameraSpeed = 0f;
  /// <summary>
  /// FinishTutorial subtracts the offset from this value to get its own target, so the slowing fade
  /// must have run first for the camera to return to its start.
  /// </summary>
  private float _pauseFadeCameraEndValue = 0f;
  /// <summary>
  /// While set, the player's CarInputController stays disabled until _operateFailureTimer reaches
  /// _operateFailureTime unscaled seconds.
  /// </summary>
  private bool _operateFailure;
  public float _operateFailureTime;
  private float _operateFailureTimer;
  // ReadyGo
  private bool _readyGoContinueTime;
  private float _timeUpdateTimerReadyGo;
  /// <summary>
  /// Unscaled seconds that PlayReadyGo waits before restarting the readyGo object.
  /// </summary>
  private float _timeUpdateTimerReadyGoContinueTime = 3f;
  // NitrogenCollection 
  private System.Action nitrogenCollectionCallback;
  private TutorialItem _nitrogenCollectionTutorial;
  /// <summary>
  /// While set, Update polls the player's boost amount every frame and finishes
  /// _nitrogenCollectionTutorial once it reaches 1.
  /// </summary>
  private bool _checkNitrogenCollection;
  // NitrogenUse
  private TutorialItem _nitrogenUseTutorial;
  /// <summary>
  /// Static, so it outlives this component: the showId 1 nitrogen hint is shown at most once while
  /// the flag stays set.
  /// </summary>
  private static bool isTrackTwoHasUseNit = false;
  // Turn
  private TutorialItem _turnTutorial;
  // UpdateTime
  private TutorialItem _pauseTimeTutorial;
  /// <summary>
  /// On countdown expiry, true finishes _pauseTimeTutorial (MapAnimation, Finish); false only ends
  /// the wait (Target, NitrogenCollection).
  /// </summary>
  private bool _pauseTimeTutorialNeedFinish = false;
  private float _timeUpdateTimer;
  private bool _pauseTimeUpdateContinue;
  /// <summary>
  /// Countdown length in unscaled seconds, copied from the tutorial's time field; a time of 0 never
  /// starts the countdown.
  /// </summary>
  private float _pauseTimeUpdateContinueTime;
  /// <summary>
  /// Set only by a Target tutorial with pause; makes the countdown restore Time.timeScale to 1 when
  /// it expires.
  /// </summary>
  private bool _setTimeScaleOne;

  private readonly string TutorialKeyCareer = "TutorialKeyCareer";

  /// <summary>
  /// Holds items that asked to start while the race was WAITING or before their preId finished;
  /// CheckWaitTrigger releases them one at a time.
  /// </summary>
  private List<TutorialItem> _waitTriggerList = new List<TutorialItem>();   // Trigger

  /// <summary>
  /// Colliders are disabled before any trigger can fire, so tutorials start only after
  /// ActiveTriggerList. Race's static events are unsubscribed in OnDestroy so they stop calling a
  /// destroyed component.
  /// </summary>
  void Awake() {
    Instance = this;
    _waitTriggerList.Clear();
    CloseTriggerList();

    Race.OnRaceStart += OnRaceStart;
    Race.OnRaceEnd += OnRaceEnd;
  }

  void Start() {
    // Only the training scene gets this layout: a one-second start delay, no restart button, the
    // position panel's great-grandparent hidden, a transparent minimap, and boost and turn
    // controls hidden until tutorials reveal them.
    if (UI.Instance != null) {
      if (SceneManager.GetActiveScene().name == "training") {
        Race.Instance.StartDelay = 1;
        UI.Instance.restartButton.gameObject.SetActive(false);
        UI.Instance.Position.transform.parent.parent.parent.gameObject.SetActive(false);
        if (minimap != null) {
          minimap.baseAlpha = 0f;
        }
        ShowBoostElement(false);
        ShowTurnElement(false);
      }
    }
  }

  void OnDestroy() {
    Instance = null;
    Race.OnRaceStart -= OnRaceStart;
    Race.OnRaceEnd -= OnRaceEnd;
  }

  /// <summary>
  /// Same scene-name test that Start uses to apply the training layout.
  /// </summary>
  public bool isTutorial() {
    return SceneManager.GetActiveScene().name == "training";
  }

  void Update() {
    // NitrogenUse
    if (_checkNitrogenCollection) {
      // Repeat finish calls while the flag is still set do nothing, because the tutorial is no
      // longer Active after the first one.
      if(GameManager.Instance != null) {
        ArcadeCarController playerCar = GameManager.Instance.PlayerCar;
        if (playerCar != null) {
          if(playerCar.boostAmount >= 1) {
            ReceiveFinishTutorialEvent(_nitrogenCollectionTutorial);
          }
        }
      }
    }
    // PauseTimeUpdate
    if (_pauseTimeUpdateContinue) {
      // Unscaled time lets this advance while PauseImmediate holds time scale at 0. Example: a
      // Target with pause and time 2 restores time scale 1 two real seconds after it starts,
      // without finishing the tutorial.
      _timeUpdateTimer += Time.unscaledDeltaTime;
      if (_timeUpdateTimer >= _pauseTimeUpdateContinueTime) {
        _pauseTimeUpdateContinue = false;
        // FinishTutorial also clears _setTimeScaleOne, so a countdown that finishes its tutorial
        // does not reach the restore below.
        if (_pauseTimeTutorialNeedFinish) {
          ReceiveFinishTutorialEvent(_pauseTimeTutorial);
        }
        if (_setTimeScaleOne) {
          Time.timeScale = 1f;
          _setTimeScaleOne = false;
        }
      }
    }
    // OperateFailure
    if (_operateFailure) {
      // This uses its own timer, so it runs independently of the pause-time countdown above.
      _operateFailureTimer += Time.unscaledDeltaTime;
      if (_operateFailureTimer >= _operateFailureTime) {
        _operateFailure = false;
        // Hands control back once the pause fade's operateFailureTime has passed in real time.
        GameManager.Instance.PlayerCar.GetComponent<CarInputController>().enabled = true;
      }
    }
    // ReadyGo
    if (_readyGoContinueTime) {
      _timeUpdateTimerReadyGo += Time.unscaledDeltaTime;
      if(_timeUpdateTimerReadyGo >= _timeUpdateTimerReadyGoContinueTime) {
        _readyGoContinueTime = false;
        // Switching off and then on makes the object run its disable and enable handling again,
        // restarting whatever it plays on enable.
        readyGo.gameObject.SetActive(false);
        readyGo.gameObject.SetActive(true);
      }
    }
    // pauseFade
    if (_pauseFade) {
      // Time scale moves by a fixed step each frame, clamped to 0..1, and field of view by its own
      // step. When slowing, time scale reaching its end value stops the fade, and field of view is
      // clamped to its target. When speeding up, reaching the end value also snaps field of view.
      // Steps are per frame, so below 60 fps the fade takes longer in real time.
      float mood = Time.timeScale;
      mood += _pauseFadeTimeSpeed;
      if (mood <= 0f) {
        mood = 0f;
      } else if (mood >= 1f) {
        mood = 1f;
      }
      Time.timeScale = mood;
      CameraController.Instance.camera.fieldOfView += _pauseFadeCameraSpeed;
      if (_pauseFadeTimeSpeed < 0f) {
        if (Time.timeScale <= _pauseFadeTimeEndValue) {
          Time.timeScale = _pauseFadeTimeEndValue;
          _pauseFade = false;
        }
      } else {
        if (Time.timeScale >= _pauseFadeTimeEndValue) {
          Time.timeScale = _pauseFadeTimeEndValue;
          CameraController.Instance.camera.fieldOfView = _pauseFadeCameraEndValue;
          _pauseFade = false;
        }
      }
      if (_pauseFadeCameraSpeed < 0f) {
        if (CameraController.Instance.camera.fieldOfView <= _pauseFadeCameraEndValue) {
          CameraController.Instance.camera.fieldOfView = _pauseFadeCameraEndValue;
        }
      } else {
        if (CameraController.Instance.camera.fieldOfView >= _pauseFadeCameraEndValue) {
          CameraController.Instance.camera.fieldOfView = _pauseFadeCameraEndValue;
        }
      }
    }
  }

  /// <summary>
  /// Enables every non-null trigger collider so tutorial triggers can fire; CloseTriggerList does
  /// the reverse.
  /// </summary>
  public void ActiveTriggerList() {
    for (int i = 0; i < triggerList.Count; i++) {
      if (triggerList[i] != null) {
        triggerList[i].GetComponent<BoxCollider>().enabled = true;
      }
    }
  }

  public void CloseTriggerList() {
    for (int i = 0; i < triggerList.Count; i++) {
      if (triggerList[i] != null) {
        triggerList[i].GetComponent<BoxCollider>().enabled = false;
      }
    }
  }

  /// <summary>
  /// Unknown ids count as unfinished, so a preId that never started blocks its dependents.
  /// </summary>
  private bool TutorialIsFinish(int id) {
    if (tutorialDictionary.ContainsKey(id)) {
      if (tutorialDictionary[id] == EnumTutorialAction.Finish) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// For a known, non-repeating id, Active and Finish entries are ignored, and any other state
  /// re-shows the tutorial without changing its entry. Example: item 5 with preId 4 arriving while
  /// 4 is Active is queued until finishing 4 calls CheckWaitTrigger.
  /// </summary>
  public void ReceiveStartTutorialEvent(TutorialItem tutorial) {
    Debug.Log("[TutorialManagerInFight] ReceiveStartTutorialEvent()  " + tutorial.Id);
    if(tutorialDictionary.ContainsKey(tutorial.Id) && (!tutorial.repetition)) {   // Has Id
      if (tutorialDictionary[tutorial.Id] == EnumTutorialAction.Active) {         // but doesn't repetition

      } else if (tutorialDictionary[tutorial.Id] != EnumTutorialAction.Active &&
        tutorialDictionary[tutorial.Id] != EnumTutorialAction.Finish || tutorial.repetition) {
        ActiveTutorial(tutorial);
      }
    } else {
      // Known ids with repetition also come here, so a Finish entry is set back to Active and the
      // tutorial runs again.
      if (Race.Instance.RaceState == Race.State.WAITING) {       // The Race have not loaded 
        _waitTriggerList.Add(tutorial);
      } else {
        if (tutorial.preId != 0) {
          if (!TutorialIsFinish(tutorial.preId)) {              // The tutorial before has not finished
            _waitTriggerList.Add(tutorial);
          } else {
            tutorialDictionary[tutorial.Id] = EnumTutorialAction.Active;
            ActiveTutorial(tutorial);
          }
        } else {
          tutorialDictionary[tutorial.Id] = EnumTutorialAction.Active;
          ActiveTutorial(tutorial);
        }
      }
    }
  }

  /// <summary>
  /// Only an Active tutorial is moved to Finish and undone, so duplicate finish calls do nothing.
  /// AutomaticDriveToNitrogenUse skips the dictionary entirely: it is undone on every call and
  /// never releases queued items.
  /// </summary>
  public void ReceiveFinishTutorialEvent(TutorialItem tutorial) {
    if (tutorial == null) {
      Debug.Log("[TutorialManagerInFight] ReceiveFinishTutorialEvent() tutorial is null. ");
      return;
    }
    Debug.Log("[TutorialManagerInFight] ReceiveFinishTutorialEvent()  " + tutorial.Id);
    if (tutorial.tutorialType == EnumTutorialType.AutomaticDriveToNitrogenUse) {
      FinishTutorial(tutorial);
    } else {
      if (tutorialDictionary.ContainsKey(tutorial.Id)) {
        if (tutorialDictionary[tutorial.Id] == EnumTutorialAction.Active) {      // The tutorial has started
          tutorialDictionary[tutorial.Id] = EnumTutorialAction.Finish;
          FinishTutorial(tutorial);
          CheckWaitTrigger();
        }
      }
    }
  }


  // The trigger before has Finished
  public void CheckWaitTrigger() {
    Debug.Log("[TutorialManagerInFight] CheckWaitTrigger()");
    if (_waitTriggerList == null || _waitTriggerList.Count == 0) {
      // List is empty
    } else {
      // Starts at most one queued item, the first whose preId is 0 or finished. The break avoids
      // walking a list whose indices just shifted; later items start as each started item finishes
      // and calls back here.
      for (int i = 0; i < _waitTriggerList.Count; i++) {
        if (_waitTriggerList[i].preId == 0 || TutorialIsFinish(_waitTriggerList[i].preId)) {
          // The start call runs before removal; if the race is still WAITING it appends the item
          // again, and Remove then drops the earlier entry, so the item keeps waiting.
          ReceiveStartTutorialEvent(_waitTriggerList[i]);
          _waitTriggerList.Remove(_waitTriggerList[i]);
          break;
        }
      }
    }
  }


  /// <summary>
  /// Applies the tutorial's time effects first, then its per-type presentation.
  /// </summary>
  private void ActiveTutorial(TutorialItem tutorial) {
    // Immidiate stop time
    if (tutorial.PauseImmediate) {
      // Time scale stays at 0 until FinishTutorial sets it to 1 or a pause countdown restores it.
      Time.timeScale = 0f;
    }
    // PauseFade
    if (tutorial.PauseFade) {
      // Steps assume 60 frames per second. With timeScaleTimeIn 0.5, time scale falls 2/60 ≈ 0.033
      // per frame, reaching a timeScaleEndValue of 0.2 after 24 frames. A cameraViewOffset of 10
      // raises field of view by 0.33 per frame toward the current value plus 10.
      _pauseFadeTutorialItem = tutorial;
      _pauseFade = true;
      Time.timeScale = 1f;
      float frameRate = 60f;
      TutorialPauseItem pauseItem = _pauseFadeTutorialItem.pauseItem;
      float timeDate = 1f / frameRate;                                                              // Unit: time
      _pauseFadeTimeSpeed = -(1f / pauseItem.timeScaleTimeIn) / frameRate;                          // Time Speen per frame
      _pauseFadeTimeEndValue = pauseItem.timeScaleEndValue;                                                 // EndValue
      _pauseFadeCameraSpeed = ((1f / pauseItem.timeScaleTimeIn) * pauseItem.cameraViewOffset) / frameRate;  // Camere speed per frame
      _pauseFadeCameraEndValue = CameraController.Instance.camera.fieldOfView + pauseItem.cameraViewOffset; // EndValue
      // soft operate 
      if(pauseItem.operateFailureTime != 0) {
        // A nonzero operateFailureTime also removes the player's input; Update returns it after
        // that many unscaled seconds.
        _operateFailureTimer = 0;
        _operateFailure = true;
        _operateFailureTime = pauseItem.operateFailureTime;
        GameManager.Instance.PlayerCar.GetComponent<CarInputController>().enabled = false;
      }
    }
    switch (tutorial.tutorialType) {
      case EnumTutorialType.Talk:
        ShowTalk(tutorial);
        ShowTurnElement(false);
        ShowBoostElement(false);
        // Target info is hidden by both alpha and raycast blocking; the Talk branch of
        // FinishTutorial restores both.
        _targetInfoUI.canvasGroup.alpha = 0;
        _targetInfoUI.canvasGroup.blocksRaycasts = false;
        break;
      case EnumTutorialType.Target:
        if (tutorial.textIds.Length > 0) {
          _targetInfoUI.onShowTarget(tutorial);
        }
        // pause and PauseImmediate each start the same countdown, and neither finishes the
        // tutorial. Only pause restores time scale 1 at expiry; if both are set, the second block
        // keeps that restore flag.
        if (tutorial.pause) {
          if (tutorial.time != 0 ) {
            _pauseTimeTutorial = tutorial;
            _pauseTimeTutorialNeedFinish = false;
            _timeUpdateTimer = 0;
            _pauseTimeUpdateContinueTime = tutorial.time;
            _pauseTimeUpdateContinue = true;
            _setTimeScaleOne = true;
          }
        }
        if (tutorial.PauseImmediate) {
          if (tutorial.time != 0) {
            _pauseTimeTutorial = tutorial;
            _pauseTimeTutorialNeedFinish = false;
            _timeUpdateTimer = 0;
            _pauseTimeUpdateContinueTime = tutorial.time;
            _pauseTimeUpdateContinue = true;
          }
        }
        PlayReadyGo(tutorial);
        break;
      case EnumTutorialType.Picture:
        // Move type 1 for Picture, 2 for PictureRotate; the UI's completion callback finishes the
        // tutorial.
        _tipOperateUI.onShow(1, () => {
          ReceiveFinishTutorialEvent(tutorial);
        });
        break;
      case EnumTutorialType.PictureRotate:
        _tipOperateUI.onShow(2, () => {
          ReceiveFinishTutorialEvent(tutorial);
        });
        break;
      case EnumTutorialType.NitrogenCollection:
        // Emptying boost makes Update's boost >= 1 check pass only after boost is refilled from
        // here on.
        MyPlayer.Me.Car.boostAmount = 0;
        MyPlayer.Me.Car.stopBoost = 0;
        _targetInfoUI.onShowTarget(tutorial);
        NitrogenCollectionShow(tutorial);
        if (tutorial.PauseImmediate) {
          if (tutorial.time != 0) {
            _pauseTimeTutorial = tutorial;
            _pauseTimeTutorialNeedFinish = false;
            _timeUpdateTimer = 0;
            _pauseTimeUpdateContinueTime = tutorial.time;
            _pauseTimeUpdateContinue = true;
          }
        }
        PlayReadyGo(tutorial);
        ShowTurnElement(true);
        // Button click effect
        UI.Instance.boostHelper.gameObject.SetActive(true);
        // The helper is shown even though ShowBoostElement stays off.
        UI.Instance.boostHelper.transform.localPosition = new Vector3(0, 50, 0);
        UI.Instance.boostHelper.GetComponent<Animator>().enabled = true;
        // SetUpdate(true) makes these tweens ignore Time.timeScale, so they run during a pause. At
        // 1.66 s the helper rises 10 units and scales to 1.75 over 0.2 s. At 1.86 s it moves to
        // boostTargetPosition and settles at 1.5 over 0.3 s. A zero-length tween at 2.55 s calls
        // PlayerCanNitrogenCollection.
        UI.Instance.boostHelper.transform.DOLocalMove(new Vector3(0, 60, 0), 0.2f).SetDelay(1.66f).SetUpdate(true).SetEase(Ease.OutCubic);
        UI.Instance.boostHelper.transform.DOMove(boostTargetPosition.transform.position, 0.3f).SetDelay(1.86f).SetUpdate(true).SetEase(Ease.InCubic);
        UI.Instance.boostHelper.transform.DOScale(new Vector3(1.75f, 1.75f, 1.75f), 0.2f).SetDelay(1.66f).SetUpdate(true);
        UI.Instance.boostHelper.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).SetDelay(1.86f).SetUpdate(true);
        UI.Instance.boostHelper.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0f).SetDelay(2.55f).OnComplete(PlayerCanNitrogenCollection).SetUpdate(true);
        break;
      case EnumTutorialType.NitrogenUse:
        if (tutorial.textIds.Length > 0) {
          _targetInfoUI.onShowTarget(tutorial);
        }
        // Reveals the boost controls and waits for the car's OnBoostStart, which PlayNitro turns
        // into this tutorial's finish.
        ShowBoostElement(true);
        NitrogenUseShow(tutorial);
        break;
      case EnumTutorialType.AutomaticDrive:
        // FinishTutorial switches the car back with SwitchToHand.
        MyPlayer.Me.Car.SwitchToAI();
        blackLine.gameObject.SetActive(true);
        ShowTurnElement(false);
        ShowBoostElement(false);
        break;
      case EnumTutorialType.AutomaticDriveToNitrogenUse:
        ShowTurnElement(false);
        ShowBoostElement(false);
        break;
      case EnumTutorialType.MapAnimation:
        MapAnimation(tutorial);
        break;
      case EnumTutorialType.TurnLeft:
        ShowTurnElement(true);
        // pause chooses between the two arrow variants. Only the pause variant subscribes
        // TurnAround to the UI turn event; FinishTutorial always unsubscribes, which does nothing
        // if nothing was added.
        turnLeft.gameObject.SetActive(!tutorial.pause);
        turnLeftPause.gameObject.SetActive(tutorial.pause);
        if (tutorial.textIds.Length > 0) {
          _targetInfoUI.onShowTarget(tutorial);
        }
        _turnTutorial = tutorial;
        if (tutorial.pause) {
          UI.Instance.OnTurnLeft += TurnAround;
        }
        break;
      case EnumTutorialType.TurnRight:
        ShowTurnElement(true);
        turnRight.gameObject.SetActive(!tutorial.pause);
        turnRightPause.gameObject.SetActive(tutorial.pause);
        if (tutorial.textIds.Length > 0) {
          _targetInfoUI.onShowTarget(tutorial);
        }
        _turnTutorial = tutorial;
        if (tutorial.pause) {
          UI.Instance.OnTurnRight += TurnAround;
        }
        break;
      case EnumTutorialType.Particle:
        PlayParticle(tutorial);
        break;
      case EnumTutorialType.Finish:
        // fade black
        if(fade != null) {
          fade.SetActive(true);
        }
        // UpdateTime stop
        if (tutorial.pause) {
          // This countdown finishes the tutorial at expiry, and that finish restores time scale
          // and calls the UI's continue handler.
          if (tutorial.time != 0) {
            _pauseTimeTutorial = tutorial;
            _pauseTimeTutorialNeedFinish = true;
            _timeUpdateTimer = 0;
            _pauseTimeUpdateContinueTime = tutorial.time;
            _pauseTimeUpdateContinue = true;
          }
        }
        break;
      case EnumTutorialType.FinishTrain:
        finishTrainObj.gameObject.SetActive(true);
        // Stores finishTrainScene = 1 in PlayerPrefs, which persists across sessions.
        PlayerPrefs.SetInt("finishTrainScene", 1);
        InfocUploadTutorial(11);  // Number equal the number of tutorialMessage.csv
        break;
      case EnumTutorialType.NitrogenAdd:
        ArcadeCarController player = GameManager.Instance.PlayerCar;
        // Sets the player's boost to 1 and updates the helper display to match.
        player.boostAmount = 1f;
        UI.Instance.boostHelper.SetValue(1f);
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Reverses ActiveTutorial's time effects, sends the tutorial's analytics key if it is nonzero,
  /// cancels any pending countdown, then undoes the per-type presentation.
  /// </summary>
  private void FinishTutorial(TutorialItem tutorial) {
    // Immidiate stop time
    if (tutorial.PauseImmediate) {
      Time.timeScale = 1f;
    }
    // PauseFade
    if (tutorial.PauseFade) {
      // With timeScaleTimeOut 0.25, time scale rises 4/60 ≈ 0.067 per frame, going from 0.2 to 1
      // in 12 frames. Field of view steps back toward the fade-in target minus the offset and
      // snaps there when time scale reaches 1.
      _pauseFadeTutorialItem = tutorial;
      _pauseFade = true;
      float frameRate = 60f;
      TutorialPauseItem pauseItem = _pauseFadeTutorialItem.pauseItem;
      float timeDate = 1f / frameRate;                                                                  // Unit: time
      _pauseFadeTimeSpeed = (1f / pauseItem.timeScaleTimeOut) / frameRate;                              // Time Speen per frame
      _pauseFadeTimeEndValue = 1f;                                                                      // EndValue
      _pauseFadeCameraSpeed = (-(1f / pauseItem.timeScaleTimeOut) * pauseItem.cameraViewOffset) / frameRate;  // Camere speed per frame
      _pauseFadeCameraEndValue = _pauseFadeCameraEndValue - pauseItem.cameraViewOffset;                 // EndValue
    }
    if (tutorial.infocKey != 0) {
      InfocUploadTutorial(tutorial.infocKey);
    }
    // Finishing any tutorial cancels whatever countdown is running, even one started by another
    // tutorial.
    _pauseTimeUpdateContinue = false;
    _setTimeScaleOne = false;
    switch (tutorial.tutorialType) {
      case EnumTutorialType.Talk:
        blackLine.gameObject.SetActive(false);
        _targetInfoUI.canvasGroup.alpha = 1;
        _targetInfoUI.canvasGroup.blocksRaycasts = true;
        break;
      case EnumTutorialType.Target:
        PlayBannerAnimation();
        _targetInfoUI.OnHide();
        SoundManager.Instance.PlaySound("COINS_GOODJOB");
        break;
      case EnumTutorialType.AutomaticDrive:
        MyPlayer.Me.Car.SwitchToHand();
        break;
      case EnumTutorialType.AutomaticDriveToNitrogenUse:
        MyPlayer.Me.Car.SwitchToHand();
        break;
      case EnumTutorialType.Picture:
        ShowTurnElement(true);
        break;
      case EnumTutorialType.PictureRotate:
        break;
      case EnumTutorialType.NitrogenCollection:
        {
          PlayBannerAnimation();
          _targetInfoUI.OnHide();
          NitrogenCollectionFinished();
          // MapAnimation may start a new countdown for this item; because the item is already
          // Finish, the finish that countdown triggers is ignored.
          MapAnimation(tutorial);
          if (nitrogenCollectionCallback != null) {
            nitrogenCollectionCallback();
          }
          // Continue tutorial
          MyPlayer.Me.Car.SwitchToGuiderAI();
          blackLine.gameObject.SetActive(true);
          ShowTurnElement(false);
          ShowBoostElement(false);
          SoundManager.Instance.PlaySound("COINS_GOODJOB");
          InfocUploadTutorial(6);  // Number equal the number of tutorialMessage.csv
        }
        break;
      case EnumTutorialType.NitrogenUse:
        NitrogenUseFinished();
        ShowTurnElement(true);
        break;
      case EnumTutorialType.MapAnimation:
        MapAnimationFinish();
        break;
      case EnumTutorialType.TurnLeft:
        turnLeft.gameObject.SetActive(false);
        turnLeftPause.gameObject.SetActive(false);
        _turnTutorial = null;
        UI.Instance.OnTurnLeft -= TurnAround;
        break;
      case EnumTutorialType.TurnRight:
        turnRight.gameObject.SetActive(false);
        turnRightPause.gameObject.SetActive(false);
        _turnTutorial = null;
        UI.Instance.OnTurnRight -= TurnAround;
        break;
      case EnumTutorialType.Finish:
        // Clears the countdown, restores normal time and calls the UI's continue handler.
        _pauseTimeUpdateContinue = false;
        Time.timeScale = 1;
        UI.Instance.OnContinueButton();
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Alpha 0 alone would still let the CanvasGroup catch taps, so raycast blocking is switched with
  /// it.
  /// </summary>
  private void ShowTurnElement(bool show) {
    CanvasGroup cg = UI.Instance.buttons.GetComponent<ButtonSettingsController>().turnElement.GetComponent<CanvasGroup>();
    cg.alpha = show ? 1 : 0;
    cg.blocksRaycasts = show;
  }

  /// <summary>
  /// Same toggle for the boost buttons; it also toggles the boost helper and sets
  /// canControllerBoost on the player's CarInputController to match.
  /// </summary>
  private void ShowBoostElement(bool show) {
    CanvasGroup cg = UI.Instance.buttons.GetComponent<ButtonSettingsController>().boostElement.GetComponent<CanvasGroup>();
    cg.alpha = show ? 1 : 0;
    cg.blocksRaycasts = show;
    UI.Instance.boostHelper.gameObject.SetActive(show);
    GameManager.Instance.PlayerCar.GetComponent<CarInputController>().canControllerBoost = show;
  }

  /// <summary>
  /// Arms Update's unscaled delay before restarting readyGo; nothing happens if the tutorial's
  /// readyGo is off or no object is assigned.
  /// </summary>
  private void PlayReadyGo(TutorialItem tutorial) {
    if (tutorial.readyGo) {
      if (readyGo != null) {
        _timeUpdateTimerReadyGo = 0;
        _readyGoContinueTime = true;
      }
    }
  }

  /// <summary>
  /// Called when the boost helper tween ends: stops its Animator, turns the bars white and the
  /// ready images orange.
  /// </summary>
  private void PlayerCanNitrogenCollection() {
    UI.Instance.boostHelper.GetComponent<Animator>().enabled = false;
    UI.Instance.boostHelper.bar1.color = Color.white;
    UI.Instance.boostHelper.bar2.color = Color.white;
    UI.Instance.boostHelper.bar3.color = Color.white;
    UI.Instance.boostHelper.bar1Ready.GetComponent<Image>().color = new Color(1f, 0.6f, 0f, 1f);
    UI.Instance.boostHelper.bar2Ready.GetComponent<Image>().color = new Color(1f, 0.6f, 0f, 1f);
    UI.Instance.boostHelper.bar3Ready.GetComponent<Image>().color = new Color(1f, 0.6f, 0f, 1f);
  }

  private void PlayBannerAnimation() {
    uiReminderBanner.PlayBannerAnimation();
  }

  /// <summary>
  /// Passes the tutorial's text ids and time to UITalk; its callback finishes the tutorial.
  /// </summary>
  private void ShowTalk(TutorialItem tutorial) {
    uiTalk.ShowTalk(tutorial.textIds, tutorial.time, () => {
      ReceiveFinishTutorialEvent(tutorial);
    });
  }

  /// <summary>
  /// Maps PictureRotate to move type 2 and every other type to 1, as the inline calls in
  /// ActiveTutorial do.
  /// </summary>
  private void ShowTipOperateUI(TutorialItem tutorial) {
    int moveType = 1;
    if (tutorial.tutorialType == EnumTutorialType.PictureRotate) {
      moveType = 2;
    }
    _tipOperateUI.onShow(moveType, () => {
      ReceiveFinishTutorialEvent(tutorial);
    });
  }

  private void NitrogenCollectionShow(TutorialItem tutorial) {
    _checkNitrogenCollection = true;
    _nitrogenCollectionTutorial = tutorial;
  }

  private void NitrogenCollectionFinished() {
    _checkNitrogenCollection = false;
    _nitrogenCollectionTutorial = null;
  }

  /// <summary>
  /// Subscribes PlayNitro to the current player car's boost start; NitrogenUseFinished removes it
  /// from whatever car is the player car at that time.
  /// </summary>
  private void NitrogenUseShow(TutorialItem tutorial) {
    _menuTutorialControllerTemp.gameObject.SetActive(true);
    GameManager.Instance.PlayerCar.OnBoostStart += PlayNitro;
    _nitrogenUseTutorial = tutorial;
  }

  private void NitrogenUseFinished() {
    _menuTutorialControllerTemp.gameObject.SetActive(false);
    GameManager.Instance.PlayerCar.OnBoostStart -= PlayNitro;
    _nitrogenUseTutorial = null;
  }

  /// <summary>
  /// Acts only for showId 0 or 1, at most once each while the matching static flag stays set.
  /// </summary>
  public void ShowNitrogetUseEffect() {
    if (GameManager.currentCupTrack != null) {
      if (GameManager.currentCupTrack.showId == 0) {
        if (!isTrackOneHasUseNit) {
          _menuTutorialControllerTemp.gameObject.SetActive(true);
          GameManager.Instance.PlayerCar.OnBoostStart += PlayNitro;
          isTrackOneHasUseNit = true;
        }
      } else if (GameManager.currentCupTrack.showId == 1) {
        if (!isTrackTwoHasUseNit) {
          _menuTutorialControllerTemp.gameObject.SetActive(true);
          GameManager.Instance.PlayerCar.OnBoostStart += PlayNitro;
          isTrackTwoHasUseNit = true;
        }
      }
    }
  }

  /// <summary>
  /// Hides the hint and removes PlayNitro for showId 0 or 1; removing a handler that was never
  /// added does nothing.
  /// </summary>
  public void HideNitrogetUseEffect() {
    if (GameManager.currentCupTrack != null) {
      if (GameManager.currentCupTrack.showId == 0) {
        _menuTutorialControllerTemp.gameObject.SetActive(false);
        GameManager.Instance.PlayerCar.OnBoostStart -= PlayNitro;
      } else if (GameManager.currentCupTrack.showId == 1) {
        _menuTutorialControllerTemp.gameObject.SetActive(false);
        GameManager.Instance.PlayerCar.OnBoostStart -= PlayNitro;
      }
    }
  }

  /// <summary>
  /// Static counterpart of isTrackTwoHasUseNit for showId 0.
  /// </summary>
  private static bool isTrackOneHasUseNit = false;

  /// <summary>
  /// When the hint came from ShowNitrogetUseEffect, _nitrogenUseTutorial is null and the finish
  /// call only logs; the hint is hidden either way.
  /// </summary>
  private void PlayNitro() {
    ReceiveFinishTutorialEvent(_nitrogenUseTutorial);
    HideNitrogetUseEffect();
  }

  /// <summary>
  /// Finishes the current turn tutorial; FinishTutorial then clears _turnTutorial and unsubscribes.
  /// </summary>
  private void TurnAround() {
    ReceiveFinishTutorialEvent(_turnTutorial);
  }

  /// <summary>
  /// Unlike Target, this countdown finishes the tutorial at expiry. The object plays its Animation,
  /// enables its Animator, or both, depending on which it has.
  /// </summary>
  private void MapAnimation(TutorialItem tutorial) {
    // UpdateTime stop
    if (tutorial.pause) {
      if (tutorial.time != 0) {
        _pauseTimeTutorial = tutorial;
        _pauseTimeTutorialNeedFinish = true;
        _timeUpdateTimer = 0;
        _pauseTimeUpdateContinueTime = tutorial.time;
        _pauseTimeUpdateContinue = true;
      }
    }
    // Map Animation
    if (tutorial.obj == null) {
      return;
    }

    Animation animation = tutorial.obj.GetComponent<Animation>();
    if (animation != null) {
      animation.Play();
    }
    Animator animator = tutorial.obj.GetComponent<Animator>();
    if (animator != null) {
      animator.enabled = true;
    }
  }

  /// <summary>
  /// A null obj is skipped; otherwise activating it is the whole effect.
  /// </summary>
  private void PlayParticle(TutorialItem tutorial) {
    if (tutorial.obj == null) {
      return;
    }
    tutorial.obj.SetActive(true);
  }

  /// <summary>
  /// Only cancels the countdown, which FinishTutorial has already done.
  /// </summary>
  private void MapAnimationFinish() {
    _pauseTimeUpdateContinue = false;
  }

  /// <summary>
  /// WaitForSeconds counts scaled time, so at time scale 0 this waits until time resumes.
  /// </summary>
  private IEnumerator WaitTimeOnContinueButton() {
    yield return new WaitForSeconds(2f);
    UI.Instance.OnContinueButton();
  }

  #region InfocUploadTutorial
  /// <summary>
  /// True when the local skip_tutorial pref is positive or the track with showId 5 has any stars;
  /// both race handlers then send nothing.
  /// </summary>
  private bool SkipTutorial {
    get {
      return PlayerPrefs.GetInt("skip_tutorial", 0) > 0 || LevelManager.Instance.GetTrackStarsByShowID(5) > 0;
    }
  }

  /// <summary>
  /// Sends one start event per career cup track with showId 1 to 3, only once TutorialKeyCareer is
  /// 1 in cloud prefs. Example: the first start of showId 2 sets TutorialKeyCareerStart2 and sends
  /// 23; later starts find the key set and send nothing.
  /// </summary>
  private void OnRaceStart() {
    if (SkipTutorial) {
      return;
    }
    if (GameManager.Instance.Settings.raceType == GameManager.RaceType.CUP_TRACK &&
        GameManager.currentCupTrack != null && GameManager.currentCupTrack.showId >= 1 && GameManager.currentCupTrack.showId <= 3 &&
        CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1) {
      string key = "TutorialKeyCareerStart" + GameManager.currentCupTrack.showId;
      if (CloudPlayerPrefs.Instance.GetInt(key, 0) == 0) {
        CloudPlayerPrefs.Instance.SetInt(key, 1);
        if (GameManager.currentCupTrack.showId == 1) {
          InfocUploadTutorial(17);  // Number equal the number of tutorialMessage.csv
        } else if (GameManager.currentCupTrack.showId == 2) {
          InfocUploadTutorial(23);  // Number equal the number of tutorialMessage.csv
        } else if (GameManager.currentCupTrack.showId == 3) {
          InfocUploadTutorial(30);  // Number equal the number of tutorialMessage.csv
        }
      }
    }
  }

  /// <summary>
  /// A racing league finish sends 28 once. A cup track finish with showId 0 to 3 sends 16, 18, 24
  /// or 31, once each under TutorialKeyCareerFinish plus the showId. Both require TutorialKeyCareer
  /// to be 1.
  /// </summary>
  private void OnRaceEnd() {
    // RacingLeague
    if (SkipTutorial) {
      return;
    }
    if (GameManager.Instance.Settings.raceType == GameManager.RaceType.RACINGLEAGUE) {
      string key = "TutorialKeyMultiMatchFinish";
      if (CloudPlayerPrefs.Instance.GetInt(key, 0) == 0 &&
          CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1) {
        CloudPlayerPrefs.Instance.SetInt(key, 1);
        InfocUploadTutorial(28);  // Number equal the number of tutorialMessage.csv
      }
      // CupTrack
    } else if (GameManager.Instance.Settings.raceType == GameManager.RaceType.CUP_TRACK &&
               GameManager.currentCupTrack != null && GameManager.currentCupTrack.showId <= 3 &&
               CloudPlayerPrefs.Instance.GetInt(TutorialKeyCareer, 0) == 1) {
      string key = "TutorialKeyCareerFinish" + GameManager.currentCupTrack.showId;
      if (CloudPlayerPrefs.Instance.GetInt(key, 0) == 0) {
        CloudPlayerPrefs.Instance.SetInt(key, 1);
        if (GameManager.currentCupTrack.showId == 0) {
          InfocUploadTutorial(16);  // Number equal the number of tutorialMessage.csv
        } else if (GameManager.currentCupTrack.showId == 1) {
          InfocUploadTutorial(18);  // Number equal the number of tutorialMessage.csv
        } else if (GameManager.currentCupTrack.showId == 2) {
          InfocUploadTutorial(24);  // Number equal the number of tutorialMessage.csv
        } else if (GameManager.currentCupTrack.showId == 3) {
          InfocUploadTutorial(31);  // Number equal the number of tutorialMessage.csv
        }
      }
    }
  }

  /// <summary>
  /// Every upload in this class passes through here as a Training event with the given key.
  /// </summary>
  public void InfocUploadTutorial(int infocKey) {
    Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.Training, infocKey);
  }
  #endregion

}
