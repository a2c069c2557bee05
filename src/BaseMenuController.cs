// Base of the menu screens: shows and hides the screen (animating its content window when it has a ContentAnimation), and goes back to the previous menu on the back key.
using System;
using UnityEngine;

public class BaseMenuController : MonoBehaviour
{
    public GameObject contentWindow;
    public string menuTitle;

    // Sub menus receive their arguments here before they are shown.
    public virtual void Init(Action<bool> callBack, params object[] args) { }

    ContentAnimation ContentAnimation
    {
        get { return contentWindow != null ? contentWindow.GetComponent<ContentAnimation>() : null; }
    }

    public virtual void AnimateIn(Action onComplete)
    {
        gameObject.SetActive(true);
        ContentAnimation anim = ContentAnimation;
        if (anim != null)
        {
            anim.AnimateIn(onComplete);
            return;
        }
        if (contentWindow != null) contentWindow.SetActive(true);
        if (onComplete != null) onComplete();
    }

    public virtual void AnimateOut(Action onComplete)
    {
        ContentAnimation anim = ContentAnimation;
        if (anim != null && gameObject.activeInHierarchy)
        {
            anim.AnimateOut(() =>
            {
                gameObject.SetActive(false);
                if (onComplete != null) onComplete();
            });
            return;
        }
        gameObject.SetActive(false);
        if (onComplete != null) onComplete();
    }

    public virtual void OnBackButton()
    {
        if (MenuStateController.Instance != null) MenuStateController.Instance.PreviousMenu();
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || MenuStateController.BackButtonPressed) OnBackButton();
    }
}
