// Stand-in for UnityEngine.UI: base of the horizontal and vertical layout groups.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
