/*
 * Restarts every DOTweenAnimation on this object and its children whenever it is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class DoTweenActivate : MonoBehaviour
{
	void OnEnable()
	{
		DOTweenAnimation[] anims = gameObject.GetComponentsInChildren<DOTweenAnimation>();

		for (int i = 0; i < anims.Length; i ++)
		{
			anims[i].DORestart(false);
		}
	}
}
