using System;
using UnityEngine;
using System.Collections.Generic;

namespace VallaNex
{
	/// <summary>
	/// Action queue, handles the pushing and popping off the end of the action queue
	/// </summary>
	public class ActionQueue
	{
		/// <summary>
		/// The bool for repeating the action queue.
		/// </summary>
		public bool repeat = false;

        /// <summary>
        /// Used only when repeat is true. A value of 0 loops forever; 3 runs the whole list three
        /// times in total.
        /// </summary>
        public int repeatCount = 0;
		
		/// <summary>
		/// The current action.
		/// </summary>
        public int currentAction = 0;
        int runCount = 0;

		/// <summary>
		/// The list of actions.
		/// </summary>
		public List<Action> actions = new List<Action>();

		/// <summary>
		/// Adds an action to the actions list from an action handler
		/// </summary>
		/// <returns>The action to add.</returns>
		/// <param name="a">The action utilized.</param>
		public Action AddAction(Action a)
		{
			// The action keeps a back-reference to the queue that owns it.
			a.m_queue = this;
			actions.Add(a);
			return a;
		}
		
        /// <summary>
        /// Rewinds to the first action and resets the pass counter and every action, so the queue
        /// can be run again.
        /// </summary>
        public void Reset()
        {
            currentAction = 0;
            runCount = 0;
            foreach (Action q in actions)
            {
                q.Reset();
            }
        }

		/// <summary>
		/// Updates the queue
		/// </summary>
		/// <returns><c>true</c>, if queue was updated, <c>false</c> otherwise.</returns>
		/// <param name="dt">Dt.</param>
		public bool UpdateQueue(float dt)
		{            
			// Easy catch
			if (actions.Count <= 0)
				return true;

			// Grab the current action
			Action curr = actions[currentAction];

			// If the current action is complete, move the action queue along
			if (curr.Tick(dt))
			{
				currentAction++;
				if (currentAction >= actions.Count)
				{
                    runCount++;
                    // runCount is compared after the increment. With repeatCount 2, the first pass
                    // loops and the second pass ends the queue.
                    if (repeat && ((runCount < repeatCount) || (repeatCount == 0)))                    
					{
						currentAction = 0;
					}
                    else
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Updates the queues.
		/// </summary>
		/// <param name="queues">Queues.</param>
		/// <param name="dt">Dt.</param>
		public static void UpdateQueues(List<ActionQueue> queues, float dt)
		{
			// Go through and update all queues
			if (queues.Count > 0)
			{
				int i = queues.Count - 1;
                // Iterates backwards so removing a finished queue does not shift the indices still
                // to be visited.
                for (int k = i; k >= 0; k--)
                {
                    // Guards against the list shrinking during a tick, for example if a callback
                    // clears the queues.
                    if (queues.Count > k)
                    {
                        ActionQueue q = queues[k];
                        if (q.UpdateQueue(dt))
                        {
                            queues.Remove(q);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Sums the nominal durations of one pass. Repeats are not counted.
		/// </summary>
		public float GetTotalDuration()
		{
			float d = 0;

			foreach (Action q in actions)
			{
				d += q.m_duration;
			}

			return d;
		}
	}
}
