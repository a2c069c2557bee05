/*
 * Animates one results star into place. StartAnimation resets the star to its start position,
 * scale and alpha. After delay, it moves to the local origin and scales to one with a bounce over
 * 0.6 s, while fading to full alpha. At 40 % of that tween it plays the given sound and emits 20
 * particles. With delay 1.5, for example, the sound fires at 1.5 + 0.24 = 1.74 s.
 */
using System.Collections.Generic;
using VallaNex;
using UnityEngine;
using UnityEngine.UI;

public class ResultsStarController : MonoBehaviour
{
	public Transform star;

	public float delay = 1.5f;

	public Vector2 startPosition;

	public float startScale;

	public float startAlpha;

	public List<Image> starImages = new List<Image>();

	private ActionHandler actionHandler;

	public ParticleSystem particles;

	private void Awake()
	{
	}

	public void SetSprite(Sprite sprite)
	{
		// Applies one sprite to every listed image.
		for (int i = 0; i < starImages.Count; i++)
		{
			starImages[i].sprite = sprite;
		}
	}

	public void StartAnimation(string soundID)
	{
		star.gameObject.SetActive(true);
		// The ActionHandler is looked up on first use. ClearActions cancels any earlier run, so
		// restarting does not stack tweens.
		if (actionHandler == null)
		{
			actionHandler = GetComponent<ActionHandler>();
		}
		actionHandler.ClearActions();
		float t = 0.6f;
		star.localPosition = startPosition;
		star.GetComponent<Image>().color = new Color(1f, 1f, 1f, startAlpha);
		star.localScale = new Vector3(startScale, startScale, startScale);
		ActionExtensions.MoveTo(ActionExtensions.Delay(actionHandler, delay), star.gameObject, Vector3.zero, t, Easing.EasingType.BOUNCE_OUT);
		ActionExtensions.ScaleTo(ActionExtensions.Delay(actionHandler, delay), star.gameObject, Vector3.one, t, Easing.EasingType.BOUNCE_OUT);
		ActionExtensions.FadeTo(ActionExtensions.Delay(actionHandler, delay), star.gameObject, 1f, t, Easing.EasingType.LINEAR);
		ActionExtensions.Func(ActionExtensions.Delay(actionHandler, delay + t * 0.4f), base.gameObject, delegate
		{
			SoundManager.Instance.PlaySound(soundID);
			particles.Emit(20);
		});
	}

	public void HideStar()
	{
		star.gameObject.SetActive(false);
	}

	private void Update()
	{
	}
}
