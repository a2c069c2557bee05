// Stand-in for UnityEngine.UI: a Graphic that a mask may clip (no masks are drawn here).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
