/*
 * Plays a matchmaking animation over a set of point images. Random points blink a red marker for
 * 0.8 s. Pointer objects fly from a random point to the current target, then fade, and on arrival
 * make the target blink and choose the next target. Speed, pointer limit, fade time and the
 * exclusion range around the target are copied from the MatchMakingController in Awake. Pointers
 * are pooled in _pointerList with busy flags in the parallel _isPlayingPointerList; points have
 * busy flags in _isPlayingList and lazily created markers in _redList, all indexed alike.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MatchMakingAnimationPoint : MonoBehaviour
{
    public MatchMakingController matchMakingController;
    public GameObject pointer;
    /// <summary>
    /// Current target point, which the random blinking skips.
    /// </summary>
    private int _selectedIndex = 0;
    public GameObject pointParent;
    private Image[] _pointList;
    public GameObject redPrefab;
    private GameObject[] _redList;
    bool[] _isPlayingList;
    private int _randomIndex;
    private int _pointerSpeed = 0;
    private int _pointerCountMax = 0;
    private float _pointerFadeTime = 0;
    private int _pointerRejectScope = 0;
    private List<bool> _isPlayingPointerList = new List<bool>();
    private List<GameObject> _pointerList = new List<GameObject>();
    private void Awake()
    {
        _pointerSpeed = matchMakingController.pointerSpeed;
        _pointerCountMax = matchMakingController.pointerCountMax;
        _pointerFadeTime = matchMakingController.pointerFadeTime;
        _pointerRejectScope = matchMakingController.pointerRejectScope;

        // GetComponentsInChildren also includes an Image on pointParent itself, if it has one.
        if (_pointList == null)
            _pointList = pointParent.GetComponentsInChildren<Image>();

        _redList = new GameObject[_pointList.Length];
        _isPlayingList = new bool[_pointList.Length];
        _pointerList.Clear();
        // The scene pointer becomes the first pooled pointer.
        _pointerList.Add(pointer);
        _isPlayingPointerList.Clear();
        _isPlayingPointerList.Add(false);
    }

    /// <summary>
    /// Pointer and point busy flags are cleared and the red markers hidden, because coroutines stop
    /// when the object is disabled, which can leave them busy or shown.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < _isPlayingPointerList.Count; i++)
        {
            _isPlayingPointerList[i] = false;
        }
        for (int i = 0; i < _isPlayingList.Length; i++)
        {
            _isPlayingList[i] = false;
            if (_redList[i] != null)
                _redList[i].SetActive(false);
        }
        // Each enable starts one blink loop and picks the first target.
        StartCoroutine(AnimationPoint());
        RandomSelectedPoint();
    }
    

    /// <summary>
    /// Reschedules itself every 0.125 to 0.25 s by starting a new coroutine, so blinking continues
    /// until the object is disabled.
    /// </summary>
    IEnumerator AnimationPoint()
    {
        OpenOneRandomPoint();
        float random = Random.Range(0.125f, 0.25f);
        yield return new WaitForSeconds(random);
        StartCoroutine(AnimationPoint());
    }




    void OpenOneRandomPoint()
    {
        // Draws again by recursion until it hits a point that is idle and not the target, so it
        // relies on such a point existing.
        int n = Random.Range(0, _pointList.Length);

        if (!_isPlayingList[n] && n != _selectedIndex)
        {

            StartCoroutine(WaitTimeToClose(n));
        }
        else
        {
            OpenOneRandomPoint();
        }
    }

    IEnumerator WaitTimeToClose(int index)
    {
        _isPlayingList[index] = true;

        // The marker is created under the point on first use and reused afterwards.
        if (_redList[index] == null)
        {
            GameObject red = Instantiate(redPrefab.gameObject, _pointList[index].transform);
            red.transform.localPosition = Vector3.zero;
            red.transform.localScale = Vector3.one;
            _redList[index] = red;
        }
        _redList[index].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        _isPlayingList[index] = false;
        _redList[index].SetActive(false);
    }



    /// <summary>
    /// Returns the first idle pooled pointer, or a new clone of pointer while the pool is below
    /// _pointerCountMax, else null; the busy flag is set later by ClosePlayingPointerIndex.
    /// </summary>
    GameObject GetPoint()
    {

        int indexP = 0;

        bool isInstanceP = false;

        for (int i = 0; i < _pointerList.Count; i++)
        {
            if (!_isPlayingPointerList[i])
            {
                indexP = i;
                isInstanceP = true;
                break;
            }
        }

        if (!isInstanceP)
        {
            // Example: with a limit of 3 and three busy pointers, null is returned.
            if (_pointerList.Count >= _pointerCountMax)
            {
                return null;
            }

            GameObject p = Instantiate(pointer.gameObject, pointer.transform.parent.transform);
            _pointerList.Add(p);
            _isPlayingPointerList.Add(false);
            indexP = _pointerList.Count - 1;
        }

        return _pointerList[indexP];
    }

    void RandomSelectedPoint()
    {

        int n = Random.Range(0, _pointList.Length);

        // A new target must be idle, differ from the current one and lie outside the current index
        // plus or minus _pointerRejectScope. Example: current 5 with scope 2 rejects 3 to 7.
        if (!_isPlayingList[n] && n != _selectedIndex && IndexIsLimits(n))
        {

            _selectedIndex = n;
            // Marked busy so the blinking skips it while the pointer travels.
            _isPlayingList[n] = true;
            StartCoroutine(WaitTimeToClosePointer(n));
        }
        else
        {
            RandomSelectedPoint();
        }

    }







    IEnumerator WaitTimeToClosePointer(int index)
    {
        GameObject thisPointer = GetPoint();
        // With no pointer free, retries every 0.1 s.
        if (thisPointer == null)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(WaitTimeToClosePointer(index));
        }
        else
        {
            StartCoroutine(WaitTimeToClosePointerTwo(index, thisPointer));
        }
    }

    IEnumerator WaitTimeToClosePointerTwo(int index, GameObject thisPointer)
    {
  
        int _isPlayingPointerIndex = 0;

        // Finds the pool index of this pointer so its busy flag can be held.
        for (int i = 0; i < _pointerList.Count; i++)
        {
            if (_pointerList[i] == thisPointer)
            {
                _isPlayingPointerIndex = i;
            }
        }
        // This local shadows the field; the start point may be the target itself, which gives zero
        // distance and zero move time.
        int _randomIndex = Random.Range(0, _pointList.Length);
        thisPointer.transform.localPosition = _pointList[_randomIndex].transform.localPosition;
        thisPointer.GetComponent<CanvasGroup>().alpha = 1;
        Vector3 target = _pointList[_selectedIndex].transform.localPosition;
        Vector3 move = target - thisPointer.transform.localPosition;

        float distance = (target - thisPointer.transform.localPosition).magnitude;

        // Example: distance 300 at speed 600 gives 0.5 s.
        float moveTime = distance / _pointerSpeed;

        // Holds the pointer's busy flag for the move plus the fade, then frees it for GetPoint.
        StartCoroutine(ClosePlayingPointerIndex(_isPlayingPointerIndex, moveTime));

        // A relative move from the start point to the target; OnStepComplete calls OnComlete when
        // it arrives.
        thisPointer.transform.DOBlendableLocalMoveBy(move, moveTime, false)
           .OnStepComplete(OnComlete);

        // The fade begins only after the move time.
        thisPointer.GetComponent<CanvasGroup>().DOFade(0, _pointerFadeTime).SetDelay(moveTime);

        yield return null;
    }

    IEnumerator ClosePlayingPointerIndex(int index, float moveTime)
    {
        _isPlayingPointerList[index] = true;
        _isPlayingList[index] = true;

        yield return new WaitForSeconds(_pointerFadeTime + moveTime);

        _isPlayingPointerList[index] = false;
        _isPlayingList[index] = false;
    }

    bool IndexIsLimits(int index)
    {
        // Adding 100 to both sides leaves the comparison unchanged.
        int newIndex = index + 100;
        int newSelectedIndex = _selectedIndex + 100;

        if (newIndex >= newSelectedIndex - _pointerRejectScope && newIndex <= newSelectedIndex + _pointerRejectScope)
        {
            return false;
        }

        return true;
    }

    void OnComlete()
    {
        // The tween can finish after the object is disabled, and starting a coroutine on an
        // inactive object fails, so nothing more is started then.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // The reached target blinks, and WaitTimeToClose clears its busy flag after 0.8 s, while a
        // new target is chosen at once.
        StartCoroutine(WaitTimeToClose(_selectedIndex));
        RandomSelectedPoint();
    }
}
