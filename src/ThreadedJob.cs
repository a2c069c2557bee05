// Runs a job on a background thread, once or in a loop with a pause between passes, until aborted.
using System;
using System.Threading;
using UnityEngine;

public class ThreadedJob
{
    public bool loopThread;
    public int loopWaitMs;

    Thread _thread;
    volatile bool _aborted;

    public ThreadedJob() { }

    public void Start(Action job)
    {
        _aborted = false;
        _thread = new Thread(() =>
        {
            do
            {
                try
                {
                    job();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (loopThread && loopWaitMs > 0) Thread.Sleep(loopWaitMs);
            } while (loopThread && !_aborted);
        });
        _thread.IsBackground = true;
        _thread.Start();
    }

    // Ends the loop after the current pass.
    public void Abort()
    {
        _aborted = true;
    }
}
