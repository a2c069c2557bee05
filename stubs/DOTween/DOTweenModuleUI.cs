// Stand-in for DOTween's UI module: fades of CanvasGroup/Graphic/Image and DOText's typewriter.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.To(target, duration, () => start = target.alpha, p => target.alpha = start + (endValue - start) * p);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.To(target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        // Writes endValue in character by character over the old text; rich-text tags are written whole.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored here, while DOTween fills the unwritten
            // part with scrambled characters when a mode is set.
            string start = string.Empty;
            endValue = endValue ?? string.Empty;
            int visible = VisibleLength(endValue, richTextEnabled);
            return DOTween.To(target, duration, () => start = target.text ?? string.Empty, p =>
            {
                int count = (int)System.Math.Round(visible * p);
                int raw;
                string head = Head(endValue, count, richTextEnabled, out raw);
                target.text = head + (start.Length > raw ? start.Substring(raw) : string.Empty);
            });
        }

        static int VisibleLength(string s, bool rich)
        {
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) i = close;
                else n++;
            }
            return n;
        }

        // The first count visible characters of s (with any tags among them); raw is how many chars of s that took.
        static string Head(string s, int count, bool rich, out int raw)
        {
            var sb = new StringBuilder();
            int shown = 0, i = 0;
            while (i < s.Length)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) { sb.Append(s, i, close - i + 1); i = close + 1; continue; }
                if (shown >= count) break;
                sb.Append(s[i++]);
                shown++;
            }
            raw = i;
            return sb.ToString();
        }
    }
}
