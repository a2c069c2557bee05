// GENERATED SKELETON (game threading) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ThreadedJob
{
    public ThreadedJob() { }
    public virtual void Abort() { }
    public bool loopThread;
    public int loopWaitMs;
    public virtual void Start(Action a0) { }
}
