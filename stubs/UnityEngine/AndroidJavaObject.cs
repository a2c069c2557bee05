// Stand-in for the Android JNI bridge (AndroidJNIModule): there is no Java VM; a static call goes to the SDK stand-ins in stubs/Sdk (AndroidSdks), which answer the few calls they know and return default otherwise.
using System;
namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) { AndroidSdks.CallStatic(className, methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = AndroidSdks.CallStatic(className, methodName, args);
            return result is T ? (T)result : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose() { }
    }
}
