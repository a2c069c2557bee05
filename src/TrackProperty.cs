/*
 * Keeps a static GameObject-to-TrackProperty lookup, adding each instance in Awake and removing it
 * on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackProperty : MonoBehaviour
{
	public TrackType type;

	public static Dictionary<GameObject, TrackProperty> All = new Dictionary<GameObject, TrackProperty>();

	private void Awake()
	{
		All[gameObject] = this;
	}

	private void OnDestroy()
	{
		All.Remove(gameObject);
	}
}
