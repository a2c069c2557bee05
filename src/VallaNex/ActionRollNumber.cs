/*
 * Animates an integer from a start value to a target value. It either writes the value with a
 * suffix into the target's TextMeshProUGUI or hands it to a callback, depending on which
 * constructor built it.
 */
using UnityEngine;
using System;

namespace VallaNex
{
    public class ActionRollNumber : Action
    {
        int startNumber;
		public int targetNumber;
        string suffix = string.Empty;
        TMPro.TextMeshProUGUI text;
        Action<int> updateCallback;

        public ActionRollNumber(GameObject target, int startNumber, int targetNumber, string suffix, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            m_target = target;
            this.suffix = suffix;
            this.targetNumber = targetNumber;
            this.startNumber = startNumber;            
            m_duration = duration;
            m_easingType = easing;
            text = target.GetComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary>
        /// This form sets no target, so text stays null and only the callback receives values.
        /// </summary>
        public ActionRollNumber(int startNumber, int targetNumber, Action<int> updateCallback, float duration, Easing.EasingType easing = Easing.EasingType.LINEAR)
        {
            this.updateCallback = updateCallback;
            this.targetNumber = targetNumber;
            this.startNumber = startNumber;
            m_duration = duration;
            m_easingType = easing;
        }
   
        public override void UpdateAction(float t)
        {
            // The cast truncates toward zero, so 0→100 at t 0.555 gives 55, and the target value
            // appears only at t = 1.
            int num = (int)Mathf.Lerp(startNumber, targetNumber, t);
			if (updateCallback != null)
				updateCallback(num);
			else if (text != null)
				text.text = num + suffix;	
        }

        public override void Activate()
        {
        }
    }
}
