// Stand-in for DOTween: Tween, a timeline (delay, duration, loops, ease) stepped each frame with its callbacks.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        bool _startupDone, _started, _playPending = true;
        float _delayElapsed;
        float _position;

        // Captures start values (first time the tween runs past its delay), then applies an eased 0..1 progress.
        protected abstract void Startup();
        protected abstract void Apply(float easedProgress);

        float TotalDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal void Update(float dt)
        {
            if (!active || !isPlaying) return;
            if (!isBackwards && _delayElapsed < delay)
            {
                _delayElapsed += dt;
                if (_delayElapsed < delay) return;
                dt = _delayElapsed - delay;
            }
            EnsureStartup();
            if (!_started) { _started = true; Fire(onStart); }
            if (_playPending) { _playPending = false; Fire(onPlay); }
            if (isBackwards) StepBackward(dt);
            else StepForward(dt);
        }

        void EnsureStartup()
        {
            if (_startupDone) return;
            _startupDone = true;
            Startup();
        }

        void StepForward(float dt)
        {
            float old = _position, total = TotalDuration;
            int steps;
            if (duration <= 0f) { _position = 0f; steps = 1; }
            else
            {
                _position = Math.Min(old + dt, total);
                steps = (int)Math.Floor(_position / duration) - (int)Math.Floor(old / duration);
            }
            bool finished = duration <= 0f || _position >= total;
            ApplyPosition(finished);
            Fire(onUpdate);
            for (int i = 0; i < steps && active; i++) Fire(onStepComplete);
            if (loops < 0 && duration > 0f && _position >= 2f * duration) _position %= 2f * duration;
            if (finished && active) Finish();
        }

        void StepBackward(float dt)
        {
            float old = _position;
            _position = Math.Max(old - dt, 0f);
            int steps = duration <= 0f ? 1 : (int)Math.Ceiling(old / duration) - (_position > 0f ? (int)Math.Ceiling(_position / duration) : 0);
            ApplyPosition(false);
            Fire(onUpdate);
            for (int i = 0; i < steps && active; i++) Fire(onStepComplete);
            // Reaching the start only pauses. DOTween would also fire an OnRewind callback here
            // and on Rewind, and this class has no field for one.
            if (_position <= 0f) isPlaying = false;
        }

        void ApplyPosition(bool atEnd)
        {
            int loop;
            float t;
            if (atEnd) { loop = Math.Max(loops, 1) - 1; t = 1f; }
            else
            {
                loop = (int)Math.Floor(_position / duration);
                t = (_position - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            Apply(EaseManager.Evaluate(easeType, t));
        }

        void Finish()
        {
            isComplete = true;
            isPlaying = false;
            Fire(onComplete);
            if (autoKill) Kill(false);
        }

        static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete)
            {
                EnsureStartup();
                _position = TotalDuration;
                if (loops >= 0) { ApplyPosition(true); isComplete = true; Fire(onComplete); }
            }
            // No OnKill callback fires here, while DOTween fires one whenever a tween is killed.
            active = false;
            isPlaying = false;
        }

        internal void Play()
        {
            if (!active || isPlaying) return;
            if (isBackwards ? _position <= 0f : isComplete) return;
            isComplete = false;
            isPlaying = true;
            _playPending = true;
        }

        internal void PlayForward() { isBackwards = false; Play(); }

        internal void PlayBackwards() { isBackwards = true; Play(); }

        internal void Pause() { isPlaying = false; }

        internal void Rewind(bool play)
        {
            if (!active) return;
            _position = 0f;
            _delayElapsed = 0f;
            isComplete = false;
            isBackwards = false;
            if (_startupDone) ApplyPosition(false);
            isPlaying = false;
            if (play) { isPlaying = true; _playPending = true; }
        }
    }
}
