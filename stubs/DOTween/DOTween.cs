// Stand-in for DOTween: DOTween, the live tweens and the frame ticker that steps them.
using System.Collections.Generic;

namespace DG.Tweening
{
    public class DOTween
    {
        static readonly List<Tween> Tweens = new List<Tween>();
        static DOTweenComponent _ticker;

        // Kills every tween whose id or target is targetOrId; complete=true first sends it to its end.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Tweens.ToArray())
            {
                if (!t.active) continue;
                if ((t.id != null && t.id.Equals(targetOrId)) || (t.target != null && t.target.Equals(targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            Tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static Tweener To(object target, float duration, System.Action startup, System.Action<float> apply)
        {
            var tween = new ActionTweener(startup, apply) { target = target, duration = duration };
            Add(tween);
            return tween;
        }

        internal static void Add(Tween tween)
        {
            if (_ticker == null)
            {
                var go = new UnityEngine.GameObject("[DOTween]");
                _ticker = go.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            Tweens.Add(tween);
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in Tweens.ToArray())
            {
                var unityTarget = t.target as UnityEngine.Object;
                if (t.target is UnityEngine.Object && unityTarget == null) t.Kill(false);
                else t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
            Tweens.RemoveAll(t => !t.active);
        }
    }
}
