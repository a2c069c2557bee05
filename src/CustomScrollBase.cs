/*
 * Abstract vertical scroll list that shows data in the order it was added, through a recycled pool
 * of item objects; positions are list indices rather than keys. Subclasses add entries with
 * SetScrollData and then call SetFirstItem. Each LateUpdate turns the content offset into a row,
 * rotates or refreshes pooled items through UpdateData, and lets Scroll pull the content back into
 * range when no drag is active. The space above the pool is held by a LayoutElement child whose
 * preferredHeight UpdateData sets and UpdateItemPositionManual reads. Data is cleared on disable,
 * so it must be refilled on each enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 可垂直滑动通用ScrollView
/// </summary>
public abstract class CustomScrollBase : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	public GameObject ScrollItemPrefab;
    public RectTransform content;
    public RectTransform viewport;
    public float spacingHeight = 4;
    public float specingWidth = 4;

    public float ScreenHeight {
        get {
            return viewport.rect.height;
        }
    }

    /// <summary>
    /// Example: 8 entries at 60 units with a 300-unit viewport give 180. Fewer entries than fit
    /// give 0.
    /// </summary>
    public float ScrollMaxHeight {
        get {
            return Mathf.Max(0, _scrollDatas.Count * _itemHeight - ScreenHeight);
        }
    }

    /// <summary>
    /// Spacer whose preferred height equals the rows above the first pooled item. It is created in
    /// Awake and recreated by UpdateData if missing.
    /// </summary>
    private LayoutElement _layoutElement;
    private bool _isDragging;
    private float _itemHeight; // 每项高度
    private int _itemCount; // 超出屏幕时显示项个数
    private int _currentIndex; //当前第一个屏幕上显示的item序号, 逻辑数据的key，屏幕最上显示
    private int _currentStart; //当前控件预置数据的第一个内容的原始序号,缓冲区使用的key
    private List<object> _scrollDatas = new List<object>();
    private List<CustomScrollItem> _scrollItems = new List<CustomScrollItem>();
    /// <summary>
    /// Coasting speed read by Scroll. Nothing in this class sets it to a nonzero value, so released
    /// content is only pulled back into range.
    /// </summary>
    private Vector2 _vector2 = new Vector2();

    protected virtual void Awake() {
        // The spacer is made before the items, so it comes first among the children created here.
        GameObject ge = new GameObject("LayoutElement");
        ge.transform.SetParent(content.transform, false);
        _layoutElement = ge.AddComponent<LayoutElement>();

        _itemHeight = ScrollItemPrefab.GetComponent<RectTransform>().rect.height + spacingHeight; //ScrollItem的高度
        // Pool size is viewport height over row height, rounded up, plus one; for example, 300 /
        // 60 gives 6 items.
        _itemCount = (int)Mathf.Ceil(ScreenHeight / _itemHeight) + 1; //根据显示高度和ScrollItem的高度，预置多少个ScrollItem
        for(int i = _scrollItems.Count; i < _itemCount; i++) {
            GameObject go = GameObject.Instantiate<GameObject>(ScrollItemPrefab);
            go.transform.SetParent(content, false);
            go.SetActive(false);
            _scrollItems.Add(go.GetComponent<CustomScrollItem>());
        }
    }
    
	protected virtual void OnDisable() {
        // Dropping the data on disable is why users such as the quick phrase list refill it in
        // OnEnable.
        _scrollDatas.Clear();
    }

    protected virtual void OnDestroy() {
        // Destroys the pooled item components and then the spacer object.
        for(int i = 0; i < _scrollItems.Count; i++) {
            if(null != _scrollItems[i])
                Destroy(_scrollItems[i]);
        }
        _scrollItems.Clear();
        Destroy(_layoutElement.gameObject);
    }

    /// <summary>
    /// 是数据内容
    /// </summary>
    private bool IsContentData(int index) {
        // Checks only the upper bound; every caller passes a non-negative index.
        if(index < _scrollDatas.Count) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置滚动数据
    /// </summary>
    private void SetScrollItem(CustomScrollItem item, int index) {
        // Items past the data are hidden rather than removed, so the pool size stays fixed.
        if(index < _scrollDatas.Count) {
            item.gameObject.SetActive(true);
            item.SetData(_scrollDatas[index]);
        } else {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置滚动数据，
    /// </summary>
    /// <param name="value">子项数据</param>
    public void SetScrollData(object value) {
        // Appends without refreshing shown items, so call SetFirstItem after filling.
        _scrollDatas.Add(value);
    }

    /// <summary>
    /// 清除旧的滚动数据
    /// </summary>
    public void ClearScrollData() {
        _scrollDatas.Clear();
    }

	// 设置空打开时默认显示内容
    public void SetFirstItem(int index) {
		// index is a list position, so the content offset is simply index rows; for example, 2 at
		// 60 per row gives 120.
		_currentIndex = index; 
        _currentStart = index; 
        
		Vector3 contentPos = content.localPosition; 
        contentPos.y = index * _itemHeight;
        content.localPosition = contentPos; //设置content显示坐标
        

        UpdateData(true); //连带featureitem状态，刷新预置数据的所有内容
	}

    private void LateUpdate() {
        if(_scrollDatas.Count <= 0) { return; }
        // Converts the offset to a row: 250 at 60 per row gives 4.
        int temp = Mathf.Max(0, Mathf.FloorToInt(content.localPosition.y / _itemHeight));
        // Only a row strictly beyond Count is clamped to the last index. With 5 entries, row 7
        // becomes 4, while row 5 stays 5 and shows hidden items.
        _currentIndex = temp > _scrollDatas.Count ? _scrollDatas.Count - 1 : temp;
	
        if(_currentIndex < _currentStart && IsContentData(_currentIndex)) { //当前显示内容开始，小于viewItems开始，对换数据
            UpdateData(false);
        }
        // Like CustomScroll, this reduces to _currentIndex > _currentStart. A one-row step swaps in
        // the next row only while it is data; a jump of several rows refreshes them all.
        if(_currentIndex + _itemCount - 1 >= _currentStart + _itemCount && (_currentIndex - _currentStart > 1 || IsContentData(_currentIndex + _itemCount - 1))) { //显示内容下边缘，开始范围外，对换数据
            UpdateData(false);
        }

        // Runs after the pool update so the spring-back takes effect for the next frame's row.
        Scroll(ScrollMaxHeight);
    }

    //更新以ScrollItem数据
    //参数force为true，强制根据currentIndex读取新的数据，为false时，只对换边缘的一项
    protected void UpdateData(bool force = true) {
        //当前屏幕显示开始行 与 scrollitem的开始行相差小于2的情况下，小于2指，超过边沿一行以下。大于2一般是现实现在屏幕下方
        if(force == false && Mathf.Abs(_currentIndex - _currentStart) <= 1) {
            // With a step of at most one row, a single pooled item swaps ends and takes the new
            // edge row; for example, start 3 with six items fills row 8 at the bottom. Otherwise
            // every item is refilled from the new start.
            if(_currentIndex < _currentStart) { //当前显示内容在开始之前, index < start, 滑动到上方content上移, footer
                _currentStart = _currentIndex;
                _scrollItems.Insert(0, _scrollItems[_scrollItems.Count - 1]); //最后一个view 放到第一个
                _scrollItems.RemoveAt(_scrollItems.Count - 1);

                CustomScrollItem item = _scrollItems[0];
                item.transform.SetSiblingIndex(0);
                SetScrollItem(item, _currentStart);
            }
            else if(_currentIndex > _currentStart) { //当前内容显示大于开始,index>start,往下滑动，content上梯度  header
                _currentStart = _currentIndex;
                _scrollItems.Add(_scrollItems[0]); //第一个view 放到最后一个
                _scrollItems.RemoveAt(0);

                CustomScrollItem item = _scrollItems[_scrollItems.Count - 1];
                item.transform.SetAsLastSibling();
                SetScrollItem(item, _currentStart + (_scrollItems.Count - 1));
            }
        } else {//数据全部刷新，content重新定位
            _currentStart = _currentIndex;
		   
            for(int i = 0; i < _scrollItems.Count; i++) {
                SetScrollItem(_scrollItems[i], _currentStart + i);
            }
        }
        
        // Spacer height is the number of rows above the pool: start 7 at 60 per row gives 420.
        if(null != _layoutElement) {
            _layoutElement.preferredHeight = _currentStart * _itemHeight;
        } else {
            GameObject ge = new GameObject("LayoutElement");
            ge.transform.SetParent(content.transform, false);
            _layoutElement = ge.AddComponent<LayoutElement>();
            _layoutElement.preferredHeight = _currentStart * _itemHeight;
        }
        
        UpdateItemPositionManual();
    }

    // 根据content距离，更新活动中scrollitem的位置
    private void UpdateItemPositionManual() {
        // 每项是左上角为原始坐标，所以 screenPos的第一项x偏移 大一点初始位置第偏右，正值分隔开
        // 左边位置化顶不变，屏幕垂直Y轴方向上，每个item都有一次累加itemHeight
        // 初始值 -content.localPosition.y，以下都表示item的初始pos为卷轴移动的距离
        Vector3 screenPos = new Vector3(specingWidth, 0, 0);
        // The first item sits just below the spacer's height and each next one a row lower. The
        // content height then covers the spacer plus the whole pool.
        screenPos.y = - _layoutElement.preferredHeight; //v.y即item的Y轴方向的高度
        for(int i = 0; i < _scrollItems.Count; i++) {
            _scrollItems[i].transform.localPosition = screenPos;
            screenPos.y -= _itemHeight;
        }

        content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _layoutElement.preferredHeight + _itemCount * _itemHeight); //改变contentz高度，包括初始坐标
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Only pauses Scroll's pull back into range; this handler does not move the content.
        _isDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData) {
        _isDragging = false;
    }
    
    private void Scroll(float maxHeight) {
        if(!_isDragging) { //继续惯性滑动
            Vector3 currentPos = content.localPosition;
            // Overscroll past either end eases back by 5 × deltaTime of the gap each frame.
            if(currentPos.y < 0 || currentPos.y > maxHeight) { //拉过头
                _vector2 = Vector2.zero;
                currentPos.y = Mathf.Lerp(currentPos.y, currentPos.y < 0 ? 0 : maxHeight, Time.deltaTime * 5f);
                content.localPosition = currentPos;
            } else {
                currentPos.y += _vector2.y * Time.deltaTime; // 带惯性滑动
                content.localPosition = currentPos;
                _vector2 = Vector2.Lerp(_vector2, Vector2.zero, Time.deltaTime * 3f); // 滑动减缓
            }
        }
    }
}
