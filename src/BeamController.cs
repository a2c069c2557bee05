/*
 * Opens a beam once: the box collider is turned off at once, and after 0.5 seconds the object
 * rotates to a fixed tilt over one second.
 */
using UnityEngine;
using VallaNex;

public class BeamController : ActionBehaviour 
{
	public static BeamController Instance;
    public bool IsOpen { get; private set; }

	void Awake ()
    {
        Instance = this;
        var t = actionHandler;
	}
		
	public void OpenBeam()
    {
        // IsOpen is set immediately, before the delayed rotation runs, so any later call does
        // nothing.
        if (!IsOpen)
        {
            GetComponent<BoxCollider>().enabled = false;
			actionHandler.Delay (0.5f).RotateTo (gameObject, Quaternion.Euler (-83.63f, 0f, 0f), 1f, Easing.EasingType.LINEAR);
            IsOpen = true;
        }
    }
}
