// GENERATED SKELETON (DOTween (DG.Tweening) - UI module shortcuts (DOTweenModuleUI.cs / ShortcutExtensions46 in older versions)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace DG.Tweening
{
    public static partial class DOTweenModuleUI
    {
        public static DG.Tweening.Tweener DOFade(this UnityEngine.CanvasGroup target, float endValue, float duration) { return default; }
        public static DG.Tweening.Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration) { return default; }
        public static DG.Tweening.Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration) { return default; }
        public static DG.Tweening.Tweener DOText(this UnityEngine.UI.Text target, string endValue, float duration, bool richTextEnabled = true, DG.Tweening.ScrambleMode scrambleMode = 0, string scrambleChars = null) { return default; }
    }
}

