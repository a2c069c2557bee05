// Stand-in for UnityEngine.MeshRenderer: draws a MeshFilter's mesh (nothing is drawn here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
