// GENERATED SKELETON (DOTween (DG.Tweening)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, DG.Tweening.TweenCallback action) { return default; }
        public static T OnStepComplete<T>(this T t, DG.Tweening.TweenCallback action) { return default; }
        public static T SetDelay<T>(this T t, float delay) { return default; }
        public static T SetEase<T>(this T t, DG.Tweening.Ease ease) { return default; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) { return default; }
        public static T SetUpdate<T>(this T t, DG.Tweening.UpdateType updateType, bool isIndependentUpdate) { return default; }
    }
}

