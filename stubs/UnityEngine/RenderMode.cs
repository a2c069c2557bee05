// Stand-in for UnityEngine.RenderMode (UIModule): how a Canvas is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }
}
