using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [scale by]: scales the object from its current scale by adding a delta [itself + deltaScale]
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionScaleBy : Action
    {
        Vector3 startScale;
        Vector3 targetScale;
        Vector3 deltaScale = Vector3.zero;
        
		/// <summary>
		/// Initializer 
		/// </summary>
        public ActionScaleBy(GameObject target, Vector3 deltaScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target scale and duration
            this.deltaScale = deltaScale;
            m_duration = duration;
            m_easingType = easing;
        }

		/// <summary>
		/// Updates the action
		/// </summary>
		/// <param name="t">The current time of the action</param>
        public override void UpdateAction(float t)
        {
            m_target.transform.localScale = Vector3.Lerp(startScale, targetScale, t);
        }

        // Upon activation:
        //  - Grab the start scale
        public override void Activate()
        {
            startScale = m_target.transform.localScale;
            // For example, a start of (2,2,2) with a delta of (−1,−1,−1) ends at (1,1,1).
            targetScale = startScale + deltaScale;
        }
    }
}
