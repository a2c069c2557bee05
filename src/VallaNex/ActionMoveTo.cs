using UnityEngine;

namespace VallaNex
{
    /// <summary>
    /// Action [move to]: moves the object from its current position to a position
    /// To be used by an ActionHandler
    /// </summary>
    public class ActionMoveTo : Action
    {
        Vector3 startPos;
        public Vector3 targetPos;
        RectTransform rectTransform;

        /// <summary>
        /// Initializer 
        /// </summary>
        public ActionMoveTo(GameObject target, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target position and duration
            targetPos = targetPosition;
            m_duration = duration;
            m_easingType = easing;

            // The RectTransform check decides which coordinate space is used for the start
            // position and for every update.
            rectTransform = m_target.GetComponent<RectTransform>();

            // Grab the start position
            if (rectTransform != null)
                startPos = rectTransform.anchoredPosition3D;
            else
                startPos = m_target.transform.localPosition;
        }

        public ActionMoveTo(GameObject target, Vector3 startPosition, Vector3 targetPosition, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;

            // Grab the target position and duration
            startPos = startPosition;
            rectTransform = m_target.GetComponent<RectTransform>();
            targetPos = targetPosition;
            m_duration = duration;
            m_easingType = easing;

            // Places the target at the start position right away, so there is no jump when the
            // action later begins.
            if (rectTransform != null)
                rectTransform.anchoredPosition3D = startPos;
            else
                m_target.transform.localPosition = startPos;
        }

        /// <summary>
        /// Updates the action
        /// </summary>
        /// <param name="t">The current time of the action</param>
        public override void UpdateAction(float t)
        {
            if (rectTransform != null)
                rectTransform.anchoredPosition3D = Vector3.Lerp(startPos, targetPos, t);
            else
                m_target.transform.localPosition = Vector3.Lerp(startPos, targetPos, t);
        }

        public override void Activate()
		{
        }
    }
}
