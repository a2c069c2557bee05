using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [move by]: moves the object by its current position plus a position parameter
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionMoveBy : Action
    {
        Vector3 startPos;
        Vector3 targetPos;
        Vector3 deltaPos = Vector3.zero;

        /// <summary>
        /// Only the delta is kept here. The start and end positions are fixed in Activate, in world
        /// space.
        /// </summary>
        public ActionMoveBy(GameObject target, Vector3 deltaPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target position and duration
            deltaPos = deltaPosition;
            m_duration = duration;
            m_easingType = easing;
        }

        /// <summary>
        /// Updates the action
        /// </summary>
        /// <param name="t">The current time of the action</param>
        public override void UpdateAction(float t)
        {
            m_target.transform.position = Vector3.Lerp(startPos, targetPos, t);
        }

        /// <summary>
        /// Upon activation:
        ///  - Grab the start position
        /// </summary>
        public override void Activate()
        {
            // Reading the position at activation lets this action follow earlier queued moves
            // correctly.
            startPos = m_target.transform.position;
            targetPos = startPos + deltaPos;
        }
    }
}
