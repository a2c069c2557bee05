// Stand-in for UnityEngine.Material: keeps its colour and main texture; copies are independent.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; }
        public Texture mainTexture { get; set; }
    }
}
