// Stand-in for UnityEngine.Shader: a shader asset (nothing is drawn).
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        internal Shader() { }
    }
}
