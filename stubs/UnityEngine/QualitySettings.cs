// Stand-in for UnityEngine.QualitySettings: keeps the rendering quality options set.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
