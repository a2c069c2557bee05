// Stand-in for DOTween: ScrambleMode of DOText (no scrambling is used).
namespace DG.Tweening
{
    public enum ScrambleMode
    {
        None
    }
}
