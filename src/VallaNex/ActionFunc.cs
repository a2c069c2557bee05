/*
 * Wraps caller-supplied delegates as a queueable action. The first delegate gets the target on
 * activation, and the second gets the target and the progress value on each update; either may be
 * null and is then skipped.
 */
using System;
using UnityEngine;

namespace VallaNex
{
	public class ActionFunc : Action
	{
		Action<GameObject> activationAction;
		Action<GameObject, float> updateAction;

		public ActionFunc(GameObject target, Action<GameObject> activationAction, Action<GameObject, float> updateAction, float duration, Easing.EasingType easing) 
		{
			m_target = target;
			m_duration = duration;
			this.activationAction = activationAction;
			this.updateAction = updateAction;
			this.m_easingType = easing;
		}

		public override void UpdateAction (float t)
		{
			if (updateAction != null)
			{
				updateAction(m_target, t);
			}
		}

		public override void Activate()
		{
			if (activationAction != null)
			{
				activationAction(m_target);
			}
		}
	}
}
