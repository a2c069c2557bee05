// Stand-in for DOTween: the hidden, scene-surviving component whose Update steps all tweens each frame.
namespace DG.Tweening
{
    public class DOTweenComponent : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(UnityEngine.Time.deltaTime, UnityEngine.Time.unscaledDeltaTime);
        }
    }
}
