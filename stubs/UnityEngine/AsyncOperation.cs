// Stand-in for UnityEngine.AsyncOperation: work that finishes on a later frame; a coroutine can wait on it.
using System;
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_Poll;
        public AsyncOperation() { }
        internal AsyncOperation(Func<bool> poll) { m_Poll = poll; Engine.operations.Add(this); }
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            if (completed != null)
                try { completed(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
