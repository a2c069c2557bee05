// Stand-in for UnityEngine.AnimatorStateInfo (AnimationModule): the current state of an Animator layer.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
    }
}
