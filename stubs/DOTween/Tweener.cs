// Stand-in for DOTween: Tweener, a tween that drives one value from its start to its end.
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }

    // A tweener built from two actions: capture the start value, then set the value for a progress.
    internal sealed class ActionTweener : Tweener
    {
        readonly Action _startup;
        readonly Action<float> _apply;

        internal ActionTweener(Action startup, Action<float> apply)
        {
            _startup = startup;
            _apply = apply;
        }

        protected override void Startup() { if (_startup != null) _startup(); }

        protected override void Apply(float easedProgress) { if (_apply != null) _apply(easedProgress); }
    }
}
