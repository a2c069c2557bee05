/*
 * Displays one chest from a list, chosen by ChestType. ShowChest activates it frozen on the first
 * frame of its open clip, and OpenChest later plays that clip. Until the chest is opened,
 * chestRoot sways; afterwards it eases back to no rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestController : MonoBehaviour 
{
	[System.Serializable]public class Reward
	{
		public GameObject root;
		public string openAnimationClip;
		public ChestType type;
	}
	public List<Reward> chests = new List<Reward>();
	public Transform chestRoot;
	public GameObject ribbonRoot;

	public ParticleSystem chestParticles;

	int currentChest ;

	bool rotate = true;

	bool bIsPlayed = false;


	public void OnEnable()
	{
		bIsPlayed = false;
	}

	void Update()
	{
		if(rotate)
		{
			// Sine sway with offset phases: about ±3 degrees on x, ±30 on y and ±2 on z.
			Vector3 r = new Vector3(
				Mathf.Sin(Time.time+0.3f)*3f,
				Mathf.Sin(Time.time)*30f,
				Mathf.Sin(Time.time+0.6f)*2f);
			chestRoot.localRotation = Quaternion.Euler(r);
		}
		else
		{
			// Slerps a fraction of 8 times the frame time toward identity each frame, so the sway
			// settles smoothly rather than snapping.
			chestRoot.localRotation = Quaternion.Slerp(chestRoot.localRotation, Quaternion.identity, Time.deltaTime *8.0f);
		}
	}

	public void OpenChest()
	{
		rotate = false;

		// bIsPlayed limits the open animation to one play per enable.
		if(!bIsPlayed)
		{
			bIsPlayed = true;
			Reward r = chests[currentChest];
			var a = r.root.GetComponent<Animator>();
			a.GetComponent<Animator>().speed = 1.0f;
			a.GetComponent<Animator>().Play(r.openAnimationClip, -1, 0);
		}
		chestParticles.Emit(Random.Range(0,0));
	}

	public void DisableAll()
	{
		for(int i = 0; i < chests.Count; i ++)
		{
			chests[i].root.SetActive(false);
		}
	}

	public void ShowChest(ChestType chestType)
	{
		rotate = true;
		DisableAll();
		ribbonRoot.SetActive(true);

		// If no chest matches, index 0 is used for the animator but no root is activated.
		currentChest = 0;
		for(int i = 0; i < chests.Count; i ++)
		{
			if(chests[i].type == chestType)
			{
				currentChest = i;	
				chests[i].root.SetActive(true);
				break;
			}
		}

		Reward r = chests[currentChest];
		var a = r.root.GetComponent<Animator>();
		// Speed 0 with normalized time 0 holds the chest on the first frame of its open clip.
		a.GetComponent<Animator>().speed = 0.0f;
		a.GetComponent<Animator>().Play(r.openAnimationClip, -1, 0);

	}
}
