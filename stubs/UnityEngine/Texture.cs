// Stand-in for UnityEngine.Texture: an image's size (no pixels reach a graphics device).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
