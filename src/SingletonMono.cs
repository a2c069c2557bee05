// MonoBehaviour singleton: Instance is the live component of type T in the scenes, or a new
// persistent GameObject holding one.
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    SingletonInstanceController.Services.Add(go);
                    _instance = go.AddComponent<T>();
                }
                var s = _instance as SingletonMono<T>;
                if (s != null) s.OnSingletonInit();
            }
            return _instance;
        }
    }

    public virtual void OnSingletonInit() { }
}
