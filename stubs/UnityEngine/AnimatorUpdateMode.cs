// Stand-in for UnityEngine.AnimatorUpdateMode (AnimationModule): which clock an Animator follows.
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }
}
