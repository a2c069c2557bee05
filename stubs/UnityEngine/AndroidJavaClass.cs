// Stand-in for the Android JNI bridge (AndroidJNIModule): a Java class, for static calls (no Java VM here).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
