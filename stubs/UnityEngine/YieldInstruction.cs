// Stand-in for UnityEngine.YieldInstruction: base of the engine's coroutine wait objects.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
