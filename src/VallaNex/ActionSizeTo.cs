using System;
using UnityEngine;

namespace VallaNex
{
	/// <summary>
	/// Action [size to]: resizes the object from its current size to a target size
	/// To be used by an ActionHandler
	/// </summary>
	public class ActionSizeTo : Action
	{
		Vector2 startSize;
		public Vector2 targetSize;
		RectTransform rectTransform;
		
		/// <summary>
		/// Initializer 
		/// </summary>
		public ActionSizeTo(GameObject target, Vector2 targetSize, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
		{
			m_target = target;
			
			// Grab the target size and duration
			this.targetSize = targetSize;
			m_duration = duration;
			m_easingType = easing;
			
			// The size is read at construction, so a layout that changes before the action runs is
			// not reflected in the start size.
			rectTransform = m_target.GetComponent<RectTransform>();
			
			// Grab the start size
			if (rectTransform != null)
				startSize = rectTransform.rect.size;
		}
		
		/// <summary>
		/// Updates the action
		/// </summary>
		/// <param name="t">The current time of the action</param>
		public override void UpdateAction(float t)
		{
			if (rectTransform != null)
			{
				// Each axis is set separately. The size is measured relative to the anchors, so
				// stretched anchors affect the result.
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(startSize.x, targetSize.x, t));
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(startSize.y, targetSize.y, t));
			}
		}
	
		public override void Activate()
		{
		}
	}
}
