/*
 * Counts real time each frame and raises callbacks per second, per minute and per hour. Time
 * builds up from unscaled frame time, so changing timeScale does not slow it. Whole seconds are
 * split off, and the minute and hour counters cascade from the second count.
 */
using UnityEngine;
using System;

public class TimerManager : SingletonMono<TimerManager> {
    private float _time;
    private int _seconds;
    private int _minutes;

    private int _idleTime;

    public System.Action OnTimerBySecond;
    public System.Action OnTimerByMinute;
    public System.Action OnTimerByHour;

    public TimerManager()
    {
        
    }

    protected void OnDestroy()
    {
        OnTimerBySecond = null;
        OnTimerByMinute = null;
        OnTimerByHour = null;
    }

    void Update() {
        UpdateTimer();
    }

    void UpdateTimer() {
        _time += Time.unscaledDeltaTime;
        // Example: 1.3 built up gives addedSeconds 1 and leaves 0.3. The second event fires once
        // for such a frame even when several whole seconds were added.
        if (_time > 1) {
            int addedSeconds = Mathf.FloorToInt(_time);
            _time -= addedSeconds;

            if (OnTimerBySecond != null) {
                OnTimerBySecond();
            }

            _seconds += addedSeconds;
            // A minute rolls over only once the count exceeds 60, and subtracting 60 keeps the
            // surplus.
            if (_seconds > 60) {
                _seconds -= 60;

                if (OnTimerByMinute != null) {
                    OnTimerByMinute();
                }

                _minutes += 1;
                if (_minutes > 60) {
                    _minutes -= 60;

                    if (OnTimerByHour != null) {
                        OnTimerByHour();
                    }
                }
            }
        }
    }
}
