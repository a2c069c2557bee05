// Pops a content window in (scale up) and out (scale down, then hide), calling back when done.
using System;
using DG.Tweening;
using UnityEngine;

public class ContentAnimation : MonoBehaviour
{
    public float duration = 0.25f;
    public float hiddenScale = 0.8f;

    public void AnimateIn(Action onComplete)
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.one * hiddenScale;
        // Unscaled time, so windows still open while the game is paused.
        transform.DOScale(Vector3.one, duration).SetUpdate(true).OnComplete(() =>
        {
            if (onComplete != null) onComplete();
        });
    }

    public void AnimateOut(Action onComplete)
    {
        transform.DOScale(Vector3.one * hiddenScale, duration).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            if (onComplete != null) onComplete();
        });
    }
}
