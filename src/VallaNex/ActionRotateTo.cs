using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [rotate to]: rotates the object from its current rot to a particular rot
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionRotateTo : Action
    {
        Quaternion targetRot;
        Quaternion startRot;
		
		/// <summary>
		/// Initializer 
		/// </summary>
        public ActionRotateTo(GameObject target, Quaternion targetRot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target rot and duration
            this.targetRot = targetRot;
            m_duration = duration;
            m_easingType = easing;
        }

		/// <summary>
		/// Updates the action
		/// </summary>
		/// <param name="t">The current time of the action</param>
        public override void UpdateAction(float t)
        {
            // Slerp takes the shorter arc between the two orientations.
            m_target.transform.rotation = Quaternion.Slerp(startRot, targetRot, t);
        }
        
        // Upon activation:
        //  - Grab the start rotation
        public override void Activate()
        {
            // Captured here rather than in the constructor so that earlier queued steps are taken
            // into account.
            startRot = m_target.transform.rotation;       
        }
    }
}
