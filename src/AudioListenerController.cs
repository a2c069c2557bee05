/*
 * Keeps the race audio listener above the camera's target and aligned with the camera's level
 * heading, after registering the listener with the music manager on Awake.
 */
using UnityEngine;

public class AudioListenerController : MonoBehaviour
{

    void Awake()
    {
        MusicManager.Instance.SetAudioListenerInRace(GetComponent<AudioListener>());
    }

    void LateUpdate() 
    {
        if (CameraController.Instance != null && CameraController.Instance.target != null) 
        {
            // The listener sits 40% of the camera offset's height above the target; an offset.y of
            // 10 puts it 4 units up.
            transform.position = CameraController.Instance.target.position + new Vector3(0f,CameraController.Instance.offset.y * 0.4f,0);
            Vector3 forward = CameraController.Instance.transform.forward;
            forward.y = 0;
            forward.Normalize();
                
            // Forward points straight down and up is the flattened camera heading, so left and
            // right follow the camera's view.
            transform.rotation = Quaternion.LookRotation(-Vector3.up, forward);
        }
    }
}
