// Stand-in for DOTween: UpdateType, the loop tweens are stepped in (all run in Update here).
namespace DG.Tweening
{
    public enum UpdateType
    {
        Normal
    }
}
