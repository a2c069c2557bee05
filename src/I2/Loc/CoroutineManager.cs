/*
 * Lazily creates a hidden host object carrying this component and returns the one shared instance.
 * A destroyed instance is recreated.
 */
using UnityEngine;

namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject   gameObject = new GameObject("GoogleTranslation");
                    // HideAndDontSave keeps the host out of the Hierarchy and out of saved scenes.
                    gameObject.hideFlags = (gameObject.hideFlags | HideFlags.HideAndDontSave);
                    mInstance = gameObject.AddComponent<CoroutineManager>();
                }

                return mInstance;
            }
        }
    }
}
