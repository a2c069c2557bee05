using UnityEngine;

namespace VallaNex
{
	/// <summary>
	/// Action [jump to]: moves the object from its current position to that position *jumping*
	/// To be used by an ActionHandler
	/// </summary>
	public class ActionJumpTo : Action
	{
		Vector3 startPos;
		public Vector3 targetPos;
		Vector3 delta;
		float height;
		RectTransform rectTransform;

		/// <summary>
		/// Initializer 
		/// </summary>
		public ActionJumpTo(GameObject target, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			m_target = target;

			// Grab the target position and duration
			targetPos = targetPosition;
			m_duration = duration;
			m_easingType = easing;
			
			this.height = height;
			
			rectTransform = m_target.GetComponent<RectTransform>();
			
			// Grab the start position
			if (rectTransform != null)
				startPos = rectTransform.anchoredPosition3D;
			else
				startPos = m_target.transform.localPosition;
				
			delta = targetPosition - startPos;
		}

		public ActionJumpTo(GameObject target, Vector3 startPosition, Vector3 targetPosition, float height, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			m_target = target;

			// Grab the target position and duration
			startPos = startPosition;
			rectTransform = m_target.GetComponent<RectTransform>();
			targetPos = targetPosition;
			m_duration = duration;
			m_easingType = easing;
			
			this.height = height;

			delta = targetPosition - startPos;
		}

		/// <summary>
		/// Updates the action
		/// </summary>
		/// <param name="t">The current time of the action</param>
		public override void UpdateAction(float t)
		{
            float t1 = t % 1f;

            // The parabola 4·h·t·(1−t) is 0 at both ends and peaks at h when t is 0.5. For
            // example, h=2 gives 4·2·0.25 = 2.
            float bounce = (height * 4) * t1 * (1 - t1);
            // Vertical travel is added on top of the arc, so the end height is startPos.y +
            // delta.y.
            bounce += delta.y * t;
            float x = delta.x * t;
            float z = delta.z * t;

			if (rectTransform != null)
				rectTransform.anchoredPosition3D = startPos + new Vector3(x, bounce, z);
			else
				m_target.transform.localPosition = startPos + new Vector3(x, bounce, z);
		}	

		public override void Activate()
		{
		}
	}
}
