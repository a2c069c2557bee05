// Stand-in for UnityEngine.Canvas (UIModule): the root of a UI; ForceUpdateCanvases rebuilds the meshes of changed Graphics.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;

        public static void ForceUpdateCanvases()
        {
            UI.Graphic.RebuildDirty();
        }
    }
}
