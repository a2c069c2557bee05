// GENERATED SKELETON (DOTween (DG.Tweening) - transform shortcuts) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static DG.Tweening.Tweener DOBlendableLocalMoveBy(this UnityEngine.Transform target, UnityEngine.Vector3 byValue, float duration, bool snapping = false) { return default; }
        public static DG.Tweening.Tweener DOMove(this UnityEngine.Transform target, UnityEngine.Vector3 endValue, float duration, bool snapping = false) { return default; }
        public static DG.Tweening.Tweener DOScale(this UnityEngine.Transform target, UnityEngine.Vector3 endValue, float duration) { return default; }
    }
}

