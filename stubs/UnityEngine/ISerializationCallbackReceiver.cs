// Stand-in for UnityEngine.ISerializationCallbackReceiver: hooks called around serialization of an object.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
