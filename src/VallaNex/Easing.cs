/*
 * Maps a progress value through one of several curves chosen by EasingType, with Tick as the
 * dispatcher. Every curve maps 0 to 0 and 1 to 1.
 */
using UnityEngine;

namespace VallaNex
{
	public static class Easing
    {
        public enum EasingType
        {
            LINEAR,
            SINE_IN,
            SINE_IN_OUT,
            SINE_OUT,
            EASE_OUT,
            BOUNCE_OUT
        }

        public static float Linear(float t)
        {
            return t;
        }

        /// <summary>
        /// Built from four parabolic arcs: it reaches 1 at time 1/2.75, dips, and returns. For
        /// example, time 0.5 gives 0.765625.
        /// </summary>
        public static float BounceOut(float time)
        {
            if (time < 1.0F / 2.75F)
                return 7.5625F * time * time;
            if (time < 2.0F / 2.75F)
            {
                time -= (1.5F / 2.75F);
                return 7.5625F * time * time + 0.75F;
            }
            if (time < 2.5F / 2.75F)
            {
                time -= (2.25F / 2.75F);
                return 7.5625F * time * time + 0.9375F;
            }
            time -= (2.625F / 2.75F);
            return 7.5625F * time * time + 0.984375F;
        }

        public static float EaseOut(float t)
        {
            return Mathf.Pow(t, 2);
        }

        public static float SineIn(float t)
        {
            // Computes 1 − cos(t·π/2); t 0.5 gives about 0.293.
            return 1 + Mathf.Cos(t * Mathf.PI * 0.5f) * -1;
        }

        public static float SineOut(float t)
        {
            // sinf(t * M_PI_2);
            return Mathf.Sin(t * Mathf.PI * 0.5f);
        }
        
        public static float SineInOut(float t)
        {
            // Symmetric about the middle; t 0.5 gives 0.5.
            return -0.5f * (Mathf.Cos(t * Mathf.PI) - 1);
        }

        public static float Tick(float t, EasingType easing)
        {
            // Unmatched types fall through to Linear, and t is not clamped here.
            if (easing == EasingType.BOUNCE_OUT)
                return BounceOut(t);
            else if (easing == EasingType.EASE_OUT)
                return EaseOut(t);
            else if (easing == EasingType.SINE_IN)
                return SineIn(t);
            else if (easing == EasingType.SINE_IN_OUT)
                return SineInOut(t);
            else if (easing == EasingType.SINE_OUT)
                return SineOut(t);

            else return Linear(t);
        }


	}
}
