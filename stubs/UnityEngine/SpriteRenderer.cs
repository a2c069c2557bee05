// Stand-in for UnityEngine.SpriteRenderer: a 2D sprite in the world; keeps its tint colour.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
