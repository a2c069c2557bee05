/*
 * Snaps a horizontal ScrollRect's content to its children as pages, using the same drag and ease
 * logic as the vertical variant but along x. Here, page offsets are rebuilt every frame in Update
 * from the current children and content width, and every change of target page is reported through
 * onPageChanged. Start calls UpdateScrollSnap, which caches the components, builds the offsets and
 * jumps to startingPage. Callers can also call it again to re-initialise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapHorizontal : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    List<Vector2> _pagePositions = new List<Vector2>();
    /// <summary>
    /// Set to the content width on each rebuild. It caps page offsets and the distance of a fast
    /// swipe.
    /// </summary>
    int _fastSwipeThresholdMaxLimit;
    ScrollRect _scrollRectComponent;
    RectTransform _scrollRectRect;

    RectTransform _container;

    int _currentPage;
    bool _lerp;
    Vector2 _lerpTo;
    bool _dragging;
    float _timeStamp;
    Vector2 _startPosition;
    /// <summary>
    /// Called from SetPageTo with the clamped target page each time a page is set or animated to,
    /// including the page already shown.
    /// </summary>
    public System.Action<int> onPageChanged;

    public int startingPage;

    public float fastSwipeThresholdTime = 0.3f;
    public int fastSwipeThresholdDistance = 100;
    public float decelerationRate = 10f;

    
    Vector3[] worldCornersA = new Vector3[4],
        worldCornersB = new Vector3[4];

  

    void Start()
    {
        UpdateScrollSnap();
    }

    public void UpdateScrollSnap()
    {
        _scrollRectComponent = GetComponent<ScrollRect>();
        _scrollRectRect = GetComponent<RectTransform>();
        _container = _scrollRectComponent.content;
        _lerp = false;

        SetPagePositions();
        SetPage(startingPage);
        
    }

    /// <summary>
    /// Counts every child of the content, active or not, and looks up the ScrollRect again on each
    /// call.
    /// </summary>
    public int GetPageCount()
    {
        return this.GetComponent<ScrollRect>().content.childCount;
    }

    void Update()
    {
        // Rebuilding every frame keeps the offsets right after children are added or resized, at
        // the cost of this work on each frame.
        SetPagePositions();

        if (_lerp)
        {
            // Covers decelerationRate times deltaTime of the remaining gap each frame, capped at
            // the whole gap, and lands exactly once the squared gap is below 0.5.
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

    public bool IsVisible(RectTransform rect)
    {
        _scrollRectRect.GetWorldCorners(worldCornersA);
        rect.GetWorldCorners(worldCornersB);

        // Tests horizontal overlap using world corner 0 (left) and corner 2 (right). Vertical
        // position is ignored.
        if ((worldCornersB[2].x > worldCornersA[0].x) && (worldCornersB[0].x < worldCornersA[2].x))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Page i sits at x = -(i × child width), with the distance clamped to the content width. For
    /// example, content 900 wide with 300-wide pages gives 0, -300 and -600. A negative x slides
    /// the content left to show later pages.
    /// </summary>
    void SetPagePositions()
    {
        float width = 0;

        width = _container.GetComponent<RectTransform>().sizeDelta.x;

        _fastSwipeThresholdMaxLimit = (int)width;
        _pagePositions.Clear();

        for (int i = 0; i < GetPageCount(); i++)
        {
            RectTransform child = _container.GetChild(i).GetComponent<RectTransform>();
            float x = Mathf.Clamp(Mathf.Abs(i * child.sizeDelta.x), 0, width);

 
            Vector2 pos = new Vector2(-x, 0); 
            _pagePositions.Add(pos);
        }
    }
    /// <summary>
    /// Changes only the target page and fires the callback. The content does not move, so SetPage
    /// and LerpToPage handle the movement.
    /// </summary>
    public void SetPageTo(int pageIndex)
    {
        _currentPage = Mathf.Clamp(pageIndex, 0, GetPageCount() - 1);
        if (onPageChanged != null)
        {
            onPageChanged(_currentPage);
        }
    }
    void SetPage(int aPageIndex)
    {
        aPageIndex = Mathf.Clamp(aPageIndex, 0, GetPageCount() - 1);
        _container.anchoredPosition = _pagePositions[aPageIndex];
        SetPageTo(aPageIndex);
    }

    public void LerpToPage(int aPageIndex)
    {
        aPageIndex = Mathf.Clamp(aPageIndex, 0, GetPageCount() - 1);
        _lerpTo = _pagePositions[aPageIndex];
        _lerp = true;
        SetPageTo(aPageIndex);
    }

    public void NextScreen()
    {
        LerpToPage(_currentPage + 1);
    }

    public void PreviousScreen()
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
    /// Returns the page with the smallest squared distance to the current position, or _currentPage
    /// if there are no offsets.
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
        // Cancels any snap animation. The drag start is captured by the first OnDrag.
        _lerp = false;
        _dragging = false;
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        // Positive when the content has moved left since the drag started, which means the next
        // page. A swipe is fast when it takes under fastSwipeThresholdTime seconds and moves more
        // than fastSwipeThresholdDistance but less than the content width.
        float dragDistance = _startPosition.x - _container.anchoredPosition.x;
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

        // Clears the ScrollRect's inertia so only the snap animation moves the content.
        _scrollRectComponent.velocity = Vector2.zero;
        _dragging = false;
    }

    public void OnDrag(PointerEventData aEventData)
    {
        if (!_dragging)
        {
            _dragging = true;
            _timeStamp = Time.unscaledTime;
            _startPosition = _container.anchoredPosition;
        }
    }    
}
