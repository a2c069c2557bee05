// Stand-in for UnityEngine.Animation (AnimationModule): a legacy animation player with no clips, so nothing plays.
using System.Collections;
namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        // No default clip: like Unity, Play returns false.
        public bool Play()
        {
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
