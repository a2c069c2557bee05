// Stand-in for DOTween Pro: DOTweenAnimation, a component that tweens its target (or just runs its timeline) and raises UnityEvents.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Scale,
        Fade
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Component target;
        public Vector3 endValueV3;
        public float endValueFloat;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = string.Empty;
        public bool isIndependentUpdate;
        // This game's scenes start their animations from code (DOPlay/DORestart) and replay them, so neither is on by default.
        public bool autoPlay;
        /// <summary>
        /// Off by default here, unlike DOTween Pro, where autoKill starts true; a finished tween
        /// thus stays alive to be replayed.
        /// </summary>
        public bool autoKill;

        public UnityEvent onStart = new UnityEvent();
        public UnityEvent onPlay = new UnityEvent();
        public UnityEvent onUpdate = new UnityEvent();
        public UnityEvent onStepComplete = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();

        Tween _tween;

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        void OnDestroy()
        {
            if (_tween != null) _tween.Kill(false);
            _tween = null;
        }

        public void DOPlay() { CreateTween(); _tween.Play(); }

        public void DOPlayForward() { CreateTween(); _tween.PlayForward(); }

        public void DOPlayBackwards() { CreateTween(); _tween.PlayBackwards(); }

        public void DORewind() { CreateTween(); _tween.Rewind(false); }

        // fromHere: build the tween anew so it starts from the target's current values.
        public void DORestart(bool fromHere = false)
        {
            if (fromHere && _tween != null) { _tween.Kill(false); _tween = null; }
            CreateTween();
            _tween.Rewind(true);
        }

        void CreateTween()
        {
            if (_tween != null) return;
            Tweener t = null;
            Transform tr = target != null ? target.transform : null;
            // Only these kinds are built here; DOTween Pro also offers rotations, colours,
            // punches, shakes and more.
            switch (animationType)
            {
                case DOTweenAnimationType.Move: if (tr != null) t = tr.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: if (tr != null) t = tr.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: if (tr != null) t = tr.DOScale(endValueV3, duration); break;
                case DOTweenAnimationType.Fade:
                    if (target is CanvasGroup) t = ((CanvasGroup)target).DOFade(endValueFloat, duration);
                    else if (target is Graphic) t = ((Graphic)target).DOFade(endValueFloat, duration);
                    break;
            }
            if (t == null) t = DOTween.To(this, duration, null, null);
            t.delay = delay;
            t.loops = loops;
            t.loopType = loopType;
            t.easeType = easeType;
            t.isIndependentUpdate = isIndependentUpdate;
            t.autoKill = autoKill;
            if (!string.IsNullOrEmpty(id)) t.id = id;
            t.onStart = onStart.Invoke;
            t.onPlay = onPlay.Invoke;
            t.onUpdate = onUpdate.Invoke;
            t.onStepComplete = onStepComplete.Invoke;
            t.onComplete = onComplete.Invoke;
            t.Pause();
            _tween = t;
        }
    }
}
