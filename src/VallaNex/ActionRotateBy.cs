using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [rotate by]: rotates the object from its current rot by a rot
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionRotateBy : Action
    {
        Quaternion startRot;
        Quaternion targetRot;
        Vector3 rotateBy;
        
		/// <summary>
		/// Initializer 
		/// </summary>
        public ActionRotateBy(GameObject target, Vector3 rot, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target rot and duration
            rotateBy = rot;
            m_duration = duration;
            m_easingType = easing;
        }

		/// <summary>
		/// Updates the action
		/// </summary>
		/// <param name="t">The current time of the action</param>
        public override void UpdateAction(float t)
        {
            // This is a quaternion Lerp, so it takes the shortest path. A 360° offset results in
            // no visible turn.
            m_target.transform.rotation = Quaternion.Lerp(startRot, targetRot, t);
        }

        // Upon activation:
        //  - Grab the end rotation
        public override void Activate()
        {
            startRot = m_target.transform.rotation;
            Vector3 euler = startRot.eulerAngles;
            // Euler angles are added component-wise in degrees, then converted back to a
            // quaternion.
            euler = euler + rotateBy;

            targetRot = Quaternion.Euler(euler);
        }
    }
}
