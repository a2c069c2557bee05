// Stand-in for DOTween: EaseManager, evaluates an ease at a 0..1 progress.
using System;

namespace DG.Tweening
{
    public static class EaseManager
    {
        public static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * x) - 1));
                case Ease.InQuad: return (float)(x * x);
                case Ease.InOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x));
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 1 - 4 * Math.Pow(1 - x, 3));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc: return (float)(x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2);
                // Every other ease, such as Quart, Expo, Back, Elastic or Bounce, falls back to
                // OutQuad here, unlike DOTween, which computes each curve.
                default: return (float)(1 - (1 - x) * (1 - x)); // OutQuad, also for Unset
            }
        }
    }
}
