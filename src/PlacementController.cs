/*
 * Animates a trophy display every frame with a small sine wobble on trophyRoot and a steady spin
 * of the background around z at 40 degrees per second. ShowTrophy shows one trophy for a finishing
 * place, or the time-trial trophy in that race type.
 */
using UnityEngine;
using TMPro;

public class PlacementController : MonoBehaviour
{
	public TextMeshProUGUI placement;
	public Transform trophyBG;
	public Transform trophyRoot;
	public Transform timeTrialTrophy;

	public System.Collections.Generic.List<Transform> trophies = new System.Collections.Generic.List<Transform>();
	private Vector3 rotate = new Vector3(0,0,40);

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 euler = new Vector3(Mathf.Sin(Time.time + 0.3f) * 3f, Mathf.Sin(Time.time) * 35f, Mathf.Sin(Time.time + 0.6f) * 2f);
		trophyRoot.localRotation = Quaternion.Euler(euler);

		trophyBG.Rotate(rotate * Time.deltaTime);
	}

	public void ShowTrophy(int placement)
	{
		for (int i = 0; i < trophies.Count; i++)
		{
			trophies[i].gameObject.SetActive(false);
		}
		timeTrialTrophy.gameObject.SetActive(false);

		if (GameManager.Instance.Settings.raceType == GameManager.RaceType.TIMETRIAL)
		{
			timeTrialTrophy.gameObject.SetActive(true);
		}
		else
		{
			// Places map to list indexes and are clamped: place 1 shows trophies[0], and place 7
			// with three trophies shows the last one.
			int idx = Mathf.Clamp(placement - 1, 0, trophies.Count-1);
			trophies[idx].gameObject.SetActive(true);
		}
	}
}
