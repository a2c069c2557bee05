using UnityEngine;
using UnityEngine.UI;

public class CustomRaceButton : MonoBehaviour {

	Button button;

	// Use this for initialization
	void Start ()
	{
		button = GetComponent<Button>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Locked only while the player is ready inside a custom race.
		bool interactable = !(MyPlayer.Me.IsReadyForCustomRace && CustomRaceHelper.Instance.IsCustomRace);
		// The button is looked up in Start, so Update can run before it is set.
		if (button != null)
		{
			button.interactable = interactable;
		}
	}
}
