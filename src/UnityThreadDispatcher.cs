// Queues work from other threads and runs it on the main thread in the next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> _queue = new Queue<Action>();

    public static void RunOnMainThread(Action action)
    {
        lock (_queue) _queue.Enqueue(action);
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (_queue)
            {
                if (_queue.Count == 0) return;
                action = _queue.Dequeue();
            }
            action();
        }
    }
}
