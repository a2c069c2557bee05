// Stand-in for UnityEngine.UI: a layout group stacking its children vertically (no layout pass is run).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
