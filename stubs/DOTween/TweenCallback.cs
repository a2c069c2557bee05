// Stand-in for DOTween: TweenCallback, a tween event handler.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
