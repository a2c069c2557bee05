/*
 * Snaps a vertical ScrollRect's content to its children, treated as pages. OnEnable caches the
 * components, computes one content offset per page from the child heights and jumps to
 * startingPage. OnDrag records the time and position on the first drag frame. OnEndDrag then aims
 * at the next or previous page for a fast swipe, or at the nearest page otherwise. Update eases
 * the content toward that target each frame. _currentPage is the target page, which can differ
 * from the shown page while the content is moving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    List<Vector2> _pagePositions = new List<Vector2>();
    /// <summary>
    /// Starts as the content height, minus the children skipped as inactive on the first
    /// calculation. It caps every page offset and sets the upper bound for a fast swipe's distance.
    /// </summary>
    int _fastSwipeThresholdMaxLimit;

    ScrollRect _scrollRectComponent;
    RectTransform _scrollRectRect;
    RectTransform _container;
    int _pageCount;
    int _currentPage;

    bool _lerp;
    Vector2 _lerpTo;

    bool _dragging;
    float _timeStamp;
    Vector2 _startPosition;

    public int startingPage;

    public float fastSwipeThresholdTime = 0.3f;
    public int fastSwipeThresholdDistance = 100;
    public float decelerationRate = 10f;

    /// <summary>
    /// Reused buffers for GetWorldCorners, so IsVisible does not allocate on each call.
    /// </summary>
    Vector3[] worldCornersA = new Vector3[4],
              worldCornersB = new Vector3[4];
    
    
    void OnEnable()
    {
        _scrollRectComponent = GetComponent<ScrollRect>();
        _scrollRectRect = GetComponent<RectTransform>();
        _container = _scrollRectComponent.content;
        _pageCount = _container.childCount;
        _lerp = false;

        SetPagePositions();
        SetPage(startingPage);
    }

    /// <summary>
    /// After the first SetPagePositions, inactive children are no longer skipped, so a later
    /// OnEnable counts every child again.
    /// </summary>
    bool _init = false;

    void Update()
    {
        if (_lerp)
        {
            // Each frame the content covers decelerationRate times deltaTime of the remaining gap,
            // capped at all of it. For example, 10 × 0.016 s moves it 16% of the way. It lands
            // exactly once the squared gap drops below 0.5.
            float decelerate = Mathf.Min(decelerationRate*Time.deltaTime, 1f);
            Vector2 v = Vector2.Lerp(_container.anchoredPosition, _lerpTo, decelerate);
            _container.anchoredPosition = v;

            if (Vector2.SqrMagnitude(_container.anchoredPosition - _lerpTo) < 0.5f)
            {
                _container.anchoredPosition = _lerpTo;
                _lerp = false;
                _scrollRectComponent.velocity = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// True when the rect's vertical span overlaps the scroll view's, using world corner 0 (bottom)
    /// and corner 1 (top). Horizontal position is ignored.
    /// </summary>
    public bool IsVisible(RectTransform rect)
    {
        _scrollRectRect.GetWorldCorners(worldCornersA);
        rect.GetWorldCorners(worldCornersB);

        if ((worldCornersB[1].y > worldCornersA[0].y) && (worldCornersB[0].y < worldCornersA[1].y))
        {
            return true;
        }

        return false;
    }


    void SetPagePositions()
    {
        // Read before the loop so inactive children can be subtracted from it.
        _fastSwipeThresholdMaxLimit = (int)_container.GetComponent<RectTransform>().sizeDelta.y;
        _pagePositions.Clear();

        var pageCount = 0;
        for (int index = 0; index < _pageCount; index++)
        {

            var page = _container.GetChild(index).GetComponent<RectTransform>();
            if (!page.gameObject.activeInHierarchy && !_init)
            {
                _fastSwipeThresholdMaxLimit -= (int)page.sizeDelta.y;
                continue;
            }

            // Page n's offset is n times that child's height, clamped between 0 and the limit. For
            // example, with content 1000 tall and 400-tall pages, the offsets are 0, 400 and 800.
            // A positive y moves the content up to reveal later pages.
            _pagePositions.Add(new Vector2(0, Mathf.Clamp(Mathf.Abs(pageCount * page.sizeDelta.y), 0, _fastSwipeThresholdMaxLimit)));
            pageCount++;
        }
        // The count now holds only the pages kept, so later clamps ignore skipped children.
        _pageCount = pageCount;
        _init = true;
    }

    void SetPage(int aPageIndex)
    {
        aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
        _container.anchoredPosition = _pagePositions[aPageIndex];
        _currentPage = aPageIndex;
    }

    public void LerpToPage(int aPageIndex)
    {
        aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
        _lerpTo = _pagePositions[aPageIndex];
        _lerp = true;
        _currentPage = aPageIndex;
    }

    void NextScreen()
    {
        LerpToPage(_currentPage + 1);
    }

    void PreviousScreen()
    {
        LerpToPage(_currentPage - 1);
    }


    public bool IsDragging() 
    { 
        return _dragging; 
    }
    
    public int GetTargetPage() 
    { 
        return _currentPage; 
    }

    /// <summary>
    /// Finds the page whose offset has the smallest squared distance to the current position. If
    /// there are no offsets, it returns _currentPage unchanged.
    /// </summary>
    public int GetNearestPage()
    {
        Vector2 currentPosition = _container.anchoredPosition;
        float offset = float.MaxValue;
        int nearestPage = _currentPage;

        for (int page = 0; page < _pagePositions.Count; page++)
        {
            float diff = Vector2.SqrMagnitude(currentPosition - _pagePositions[page]);
            if (diff < offset)
            {
                offset = diff;
                nearestPage = page;
            }
        }
        return nearestPage;
    }

    public void OnBeginDrag(PointerEventData aEventData)
    {
        // Stops any snap animation so it does not fight the finger. The drag start itself is
        // recorded by the first OnDrag.
        _lerp = false;
        _dragging = false;
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        // Positive when the content has moved up since the drag started, which means the next
        // page. A swipe counts as fast when it takes under fastSwipeThresholdTime seconds and
        // moves more than fastSwipeThresholdDistance but less than the page limit. For example,
        // 150 units in 0.2 s gives the next page, while the same distance in 0.5 s snaps to the
        // nearest page.
        float dragDistance = -(_startPosition.y - _container.anchoredPosition.y);
        if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime 
            && Mathf.Abs(dragDistance) > fastSwipeThresholdDistance
            && Mathf.Abs(dragDistance) < _fastSwipeThresholdMaxLimit)
        {
            if (dragDistance > 0)
            {
                NextScreen();
            }
            else
            {
                PreviousScreen();
            }
        }
        else
        {
            LerpToPage(GetNearestPage());
        }

        // Zeroing the ScrollRect's velocity stops its inertia from competing with the snap
        // animation.
        _scrollRectComponent.velocity = Vector2.zero;
        _dragging = false;
    }

    public void OnDrag(PointerEventData aEventData)
    {
        // Only the first OnDrag of a gesture stores the start time and position that OnEndDrag
        // measures against.
        if (!_dragging)
        {
            _dragging = true;
            _timeStamp = Time.unscaledTime;
            _startPosition = _container.anchoredPosition;
        }
    }    
}
