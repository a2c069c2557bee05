/*
 * A serializable pair of a target behaviour and a method name. In play mode it invokes that method
 * by name on the target's GameObject.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class EventCallback
    {
        public MonoBehaviour    Target;
        public string           MethodName = string.Empty;

        public void Execute(UnityEngine.Object Sender = null)
        {
            if (HasCallback() && Application.isPlaying)
            {
                // SendMessage reaches every MonoBehaviour on that GameObject. A missing method is
                // skipped silently, and Sender is passed as the argument.
                Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
            }
        }

        public bool HasCallback()
        {
            // A null or empty name counts as no callback.
            return Target != null && string.IsNullOrEmpty(MethodName) == false;
        }
    }
}
