using UnityEngine;

/// <summary>
/// Toggles between a reward's requirement view and its completed view.
/// </summary>
public class CareerRewardItem : MonoBehaviour 
{
	public GameObject requirement;
	public GameObject completed;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// Exactly one of the two objects is active after this call.
	/// </summary>
	public void SetCompleted(bool comp)
	{
		requirement.SetActive(!comp);
		completed.SetActive(comp);
	}
}
