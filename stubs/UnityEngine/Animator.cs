// Stand-in for UnityEngine.Animator (AnimationModule): keeps the state, parameters and speed it is given; animates nothing.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private string m_State = "";
        private float m_NormalizedTime;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_NormalizedTime = normalizedTime < 0 ? 0 : normalizedTime;
        }

        public void Stop()
        {
            m_State = "";
            m_NormalizedTime = 0;
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public void ResetTrigger(string name)
        {
            m_Parameters[name] = false;
        }

        /// <summary>
        /// Ignores layerIndex, and the time stays where Play set it; Unity reports that layer's
        /// state as it plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_NormalizedTime);
        }
    }
}
