using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [scale to]: scales the object from its current scale to a scale
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionScaleTo : Action
    {
         Vector3 originalScale;  
         Vector3 startScale;
         Vector3 targetScale;

		/// <summary>
		/// Initializer 
		/// </summary>
        public ActionScaleTo(GameObject target, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target scale and duration
            this.targetScale = targetScale;
            m_duration = duration;
            m_easingType = easing;
            
            // The snapshot is taken now. Scale changes made by earlier queued steps are not seen
            // as the start.
            startScale = m_target.transform.localScale;
        }

        /// <summary>
        /// Unlike MoveTo, this overload does not apply scaleFrom until the first update.
        /// </summary>
        public ActionScaleTo(GameObject target, Vector3 scaleFrom, Vector3 targetScale, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target scale and duration

            this.startScale = scaleFrom;
            this.targetScale = targetScale;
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

        public override void Activate()
        {
                    
        }
    }
}
