// In-race tutorial panel: shows a numbered tutorial page and reports when it is closed.
using System;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public static TutorialController Instance;
    public static event Action OnTutorialClose;
    public GameObject root;
    public int shownPage = -1;

    void Awake() { Instance = this; }

    public void ShowTutorial(int page)
    {
        shownPage = page;
        if (root != null) root.SetActive(true);
    }

    public void ShowTutorialManual() { ShowTutorial(0); }

    public void Close()
    {
        if (root != null) root.SetActive(false);
        shownPage = -1;
        if (OnTutorialClose != null) OnTutorialClose();
    }
}
