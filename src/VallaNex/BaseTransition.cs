// Shows a panel by scaling it in and hides it by scaling it out, calling back when done.
using DG.Tweening;
using UnityEngine;

namespace VallaNex
{
    public class BaseTransition : MonoBehaviour
    {
        public float duration = 0.25f;
        public float hiddenScale = 0.8f;

        public virtual void AnimateIn(System.Action onComplete)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.one * hiddenScale;
            transform.DOScale(Vector3.one, duration).SetUpdate(true).OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            });
        }

        public virtual void AnimateOut(System.Action onComplete)
        {
            transform.DOScale(Vector3.one * hiddenScale, duration).SetUpdate(true).OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            });
        }
    }
}
