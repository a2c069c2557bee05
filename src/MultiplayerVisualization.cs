/*
 * Once per frame, after all Update calls, places two marker transforms from the car's latest
 * SyncData: one at the received position and one at the extrapolated positionTo, both turned to
 * rotationTo.
 */
using UnityEngine;

public class MultiplayerVisualization : MonoBehaviour {

    public MultiplayerCar mpCar;

    public Transform latestMessagePos;

    public Transform extrapolatedPos;

    void Start () {
		
	}
	
	void Update () {
		
	}

    private void LateUpdate()
    {
        SyncData sd = mpCar.GetLatestMessage();

        latestMessagePos.position = sd.position;
        latestMessagePos.rotation = sd.rotationTo;

        extrapolatedPos.position = sd.positionTo;
        extrapolatedPos.rotation = sd.rotationTo;
    }
}
