// Base of the VallaNex actions: a timed step on a target, eased, run by an ActionQueue (activate, update, finish).
using UnityEngine;

namespace VallaNex
{
    public class Action
    {
        public GameObject m_target;
        public float m_duration;
        public Easing.EasingType m_easingType = Easing.EasingType.LINEAR;
        public ActionQueue m_queue;

        float m_time;
        bool m_active;

        public virtual void Activate()
        {
        }

        public virtual void UpdateAction(float t)
        {
        }

        // Advances the action by dt; activates it on the first tick. Returns true once it has run its duration.
        public bool Tick(float dt)
        {
            if (!m_active)
            {
                m_active = true;
                m_time = 0f;
                Activate();
            }
            m_time += dt;
            float t = m_duration > 0f ? Mathf.Clamp01(m_time / m_duration) : 1f;
            UpdateAction(Easing.Tick(t, m_easingType));
            return m_time >= m_duration;
        }

        public void Reset()
        {
            m_active = false;
            m_time = 0f;
        }

        // Chains an action after this one in the same queue.
        public Action AddAction(Action a)
        {
            if (m_queue == null)
            {
                m_queue = new ActionQueue();
                m_queue.AddAction(this);
            }
            return m_queue.AddAction(a);
        }
    }
}
