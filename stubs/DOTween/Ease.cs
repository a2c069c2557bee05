// Stand-in for DOTween: Ease, the easing curves (Unset means the default, OutQuad).
namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InCirc,
        OutCirc,
        InOutCirc
    }
}
