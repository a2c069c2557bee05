/*
 * A MonoBehaviour that owns two lists of action queues and advances them from Unity's frame
 * callbacks. The normal list runs on Update with an optionally unscaled or clamped delta, and the
 * fixed list runs on FixedUpdate with the fixed timestep. ActionQueue.UpdateQueues removes a queue
 * once it reports finished or empty, so each list holds only unfinished queues.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VallaNex
{
	/// <summary>
	/// Action queue manager, handles the ticking of the action queues in scene
	/// </summary>
	public class ActionHandler : MonoBehaviour
	{
        public List<ActionQueue> m_queue = new List<ActionQueue>();
        /// <summary>
        /// Action queues that get ticked in a fixed timestep (for phyiscs and such)
        /// </summary>
        public List<ActionQueue> m_fixedQueue = new List<ActionQueue>();

        float dt;
        public bool UseUnscaledTime;
        public bool UseClampedTime;

        public Action AddAction(Action a)
        {
            ActionQueue q = new ActionQueue();
            q.AddAction(a);
            m_queue.Add(q);
            return a;
        }

		public ActionQueue AddQueue(ActionQueue queue)
		{
			m_queue.Add(queue);
			return queue;
		}

        public Action AddFixedAction(Action a)
        {
            ActionQueue q = new ActionQueue();
            q.AddAction(a);
            m_fixedQueue.Add(q);
            return a;
        }

        public ActionQueue AddFixedQueue(ActionQueue queue)
        {
            m_fixedQueue.Add(queue);
            return queue;
        }

        /// <summary>
        /// Drops all queues of both lists without resetting them.
        /// </summary>
        public void ClearActions()
        {
            m_queue.Clear();
            m_fixedQueue.Clear();
        }

        void Update()
        {
            dt = (UseUnscaledTime) ? Time.unscaledDeltaTime : Time.deltaTime;
            if (UseClampedTime)
                dt = Mathf.Clamp(dt, 0, 0.03333f);

            ActionQueue.UpdateQueues(m_queue, dt);

        }

        void FixedUpdate()
        {
            // The unscaled and clamped flags do not apply here.
            ActionQueue.UpdateQueues(m_fixedQueue, Time.fixedDeltaTime);
        }

        /// <summary>
        /// Counts queues, not the actions inside them.
        /// </summary>
        public int GetCount()
        {
            return m_queue.Count + m_fixedQueue.Count;
        }

    }
}
