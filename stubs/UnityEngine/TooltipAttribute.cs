// Stand-in for UnityEngine.TooltipAttribute: the inspector tooltip of a field.
namespace UnityEngine
{
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
