// Stand-in for UnityEngine.MonoBehaviour: base of scripts; messages are called by the frame loop, plus coroutines and Invoke.
using System.Collections;
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this stub has no string-name overloads of StartCoroutine or StopCoroutine and
    /// no parameterless CancelInvoke.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine, null); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, null, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
