/*
 * Lets code with no MonoBehaviour of its own run coroutines: one hidden host object is created on
 * first use, and every coroutine starts on it.
 */
using System.Collections;
using UnityEngine;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static Coroutine Start(IEnumerator coroutine)
        {
            // Unity's == also treats a destroyed host as null, so a new host is created.
            if(mInstance == null)
            {
                GameObject gameObject = new GameObject("_Coroutiner");
                gameObject.hideFlags = (gameObject.hideFlags | HideFlags.HideAndDontSave);
                mInstance = gameObject.AddComponent<CoroutineManager>();
                // DontDestroyOnLoad is only called in play mode.
                if (Application.isPlaying)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }

            return mInstance.StartCoroutine(coroutine);
        }
    }
}
