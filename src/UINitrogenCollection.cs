/*
 * Shows nitro as three stacked bars driven by the boost helper's callback. Each bar that fills is
 * flown to its target spot once, and on arrival a highlight flashes there; the next bar fades in
 * as the previous one completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UINitrogenCollection : MonoBehaviour
{
    public Transform[] target;
    public Image[] bar;
    public GameObject[] barReady;
    public GameObject completeLight;

    /// <summary>
    /// _had marks bars already animated; _completeList queues finished indexes until their move
    /// tween ends.
    /// </summary>
    bool[] _had = new bool[3];
    float oldValue = -1;
    List<int> _completeList = new List<int>();


    void Awake()
    {
        UI.Instance.boostHelper.nitrogenCollectionCallback += SetValue;

        _had[0] = false;
        _had[1] = false;
        _had[2] = false;
        _completeList.Clear();
        // Index -1 animates nothing but reveals the first bar.
        AnimationGo(-1);
    }

    void OnDestroy()
    {
        if (UI.Instance == null)
        {
            return;
        }
        UI.Instance.boostHelper.nitrogenCollectionCallback -= SetValue;

    }

    public void SetValue(float value, bool boosting)
    {

        // Skips repeated values so unchanged input does no work.
        if (Mathf.Abs(oldValue - value) < 0.00001f)
        {
            return;
        }

        oldValue = value;
        float[] values = new float[3];
        // Splits the total into three thirds: for 0.5, value*3 is 1.5, giving 1, 0.5 and 0.
        values[0] = Mathf.Clamp01(value * 3);
        values[1] = Mathf.Clamp01(value * 3 - values[0]);
        values[2] = Mathf.Clamp01(value * 3 - values[0] - values[1]);
        for (int i = 0; i < 3; i++)
        {
            bar[i].fillAmount = values[i];
            barReady[i].SetActive(values[i] >= 1f);
            if (values[i] >= 1f)
            {
                AnimationGo(i);
            }
        }
    }

    void AnimationGo(int index)
    {
        if (index >= 0)
        {
            if (_had[index])
            {
                return;
            }
            _had[index] = true;
            _completeList.Add(index);

            // Tweens ignore time scale so they still run while the game is slowed or paused.
            bar[index].transform.parent.DOMove(target[index].transform.position, 0.1f).SetUpdate(UpdateType.Normal, true).OnStepComplete(MoveOver);
        }

        // Reveals the following bar and fades it in, unless it is already shown.
        if (index < 2)
        {
            if (bar[index + 1].transform.parent.gameObject.activeInHierarchy)
            {
                return;
            }
            bar[index + 1].transform.parent.gameObject.SetActive(true);
            bar[index + 1].transform.parent.transform.localPosition = new Vector3(0, 179, 0);
            bar[index + 1].transform.parent.GetComponent<CanvasGroup>().alpha = 0;
            bar[index + 1].transform.parent.GetComponent<CanvasGroup>().DOFade(1, 1f).SetUpdate(UpdateType.Normal, true);
        }
    }


    void MoveOver()
    {
        if (_completeList.Count == 0)
        {
            Debug.LogError("_completeList.count==0");
            return;
        }
        // Takes the oldest queued index; all move tweens last 0.1 seconds, so they end in the
        // order they started.
        int a = _completeList[0];
        _completeList.RemoveAt(0);

        completeLight.SetActive(false);
        completeLight.transform.position = target[a].transform.position;
        completeLight.SetActive(true);
    }
}
