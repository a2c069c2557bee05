/*
 * Provides a capped queue that drops its oldest entry, a float version that averages its entries,
 * and a vertical scroll view that shows keyed data through a small recycled pool of item objects.
 * Callers fill ScrollData through SetData and then call SetFirstItem. Each LateUpdate turns the
 * content offset into the top visible key, rotates or refreshes pooled items through UpdateData,
 * asks for more data near either end through OnRequestMore, and applies inertia. The drag handlers
 * move the content with resistance at the edges and feed recent drag speeds into the averaging
 * queue, whose mean becomes the release velocity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
 
/// <summary>
/// Queue capped at Limit entries: each Enqueue past the cap drops the oldest entry, so with Limit 5
/// only the five newest values remain.
/// </summary>
public class FixedSizedQueue<T> {
    protected Queue<T> q = new Queue<T>();

    public int Limit = 5;
   
    public void Enqueue(T obj) {
        q.Enqueue(obj);
        if(q.Count > Limit) {
            q.Dequeue();
        }
    }
}


public class FixedFloatQueue : FixedSizedQueue<float> {
    /// <summary>
    /// Mean of the held values. Linq's Average throws on an empty sequence, so at least one value
    /// must have been queued.
    /// </summary>
    public float Average() {
        return q.Average();
    }
}

// 可垂直滑动显示大量数据
public class CustomScroll:MonoBehaviour, IBeginDragHandler,IDragHandler,IEndDragHandler, IInitializePotentialDragHandler {
    public GameObject ScrollItemPrefab;
    public RectTransform content;
    public RectTransform viewport;
    public float ItemSpacing = 4;

    private Canvas _canvas;
    private bool isDragging = false;
    private Vector3 startPos;
    private float itemHeight; // 每项高度
    private int itemCount; // 超出屏幕时显示项个数

    public int currentIndex { get; private set; } //当前第一个屏幕上显示的item序号, 逻辑数据的key，屏幕最上显示
    public int currentStart { get; private set; } //当前控件预置数据的第一个内容的原始序号,缓冲区使用的key

    //ScrollData中的key排序序列，由于ScrollData是字典，无法按key序号顺序读取value, 需要讲key排序存贮，随机访问
    [HideInInspector]
    public List<int> ScrollDataKeysSorted = new List<int>();

    //要赋值 滑到要显示的item时的回调，true向下请求new ScrollData，flase向上请求
    public System.Action<bool> OnRequestMore; 

    //scroll控件数据，预置在不活动状态
    [HideInInspector]
    public List<CustomScrollItem> ScrollItems = new List<CustomScrollItem>();

    //数据，和控件数量相同，内容不同
    [HideInInspector]
    public Dictionary<int, object> ScrollData = new Dictionary<int, object>();
    

    //获取传进来的canvas信息
    private Canvas canvas {
        // Found on first use and then cached.
        get {
            if(_canvas == null)
                _canvas = GetComponentInParent<Canvas>();
            return _canvas;
        }
    }

    //获取显示区域高度
    public float screenHeight {
        get {
            return viewport.rect.height;
        }
    }

    //content最大移动距离
    public float maxHeight {
        // Example: 20 entries at 60 units with a 300-unit viewport give 900. When all entries fit,
        // it is 0.
        get {
            return Mathf.Max(0, ScrollData.Count * itemHeight - screenHeight);
        }
    }

    /*
        滚动速度相关，惯性部分
    */
    private Vector2 vel = new Vector2();
    /// <summary>
    /// Holds the last five drag speeds (the queue's default Limit) and keeps them across drags;
    /// their mean becomes the release speed.
    /// </summary>
    private FixedFloatQueue scrollVelocity = new FixedFloatQueue();
    public float maxVelocity = 1500f;

    void Awake() {
        // Example: a 56-unit prefab with spacing 4 gives 60 per row. A 300-unit viewport then
        // needs ceil(5) + 1 = 6 pooled items, where the extra one covers a partly scrolled row.
        itemHeight = ScrollItemPrefab.GetComponent<RectTransform>().rect.height + ItemSpacing; //ScrollItem的高度

        itemCount = (int)Mathf.Ceil(screenHeight / itemHeight) + 1; //根据显示高度和ScrollItem的高度，预置多少个ScrollItem
        
        CreateItems();
    }

    //根据显示高度和ScrollItem的高度，创建多少个ScrollItem， 显示高度永远不变
    private void CreateItems() {
        // Starts from the current pool size, so calling again never duplicates items. New items
        // start inactive until UpdateData gives them data.
        for(int i = ScrollItems.Count; i < itemCount; i++) {
            GameObject go = Instantiate(ScrollItemPrefab);
            go.transform.SetParent(content, false);
            go.SetActive(false);
            ScrollItems.Add(go.GetComponent<CustomScrollItem>());
        }
    }
    
    //更新以ScrollItem数据
    //参数force为true，强制根据currentIndex读取新的数据，为false时，只对换边缘的一项
    public void UpdateData(bool force = true) {
        //当前屏幕显示开始行 与 scrollitem的开始行相差小于2的情况下，小于2指，超过边沿一行以下。大于2一般是现实现在屏幕下方
        if(force == false && Mathf.Abs(currentIndex - currentStart) <= 1) {
            // This path runs with force off and the view at most one row from the buffer start.
            // One pooled item moves from one end to the other and its sibling order follows, so
            // the other items keep their data. Keys are assumed to be consecutive: start 4 with
            // six items fills key 9 at the bottom.
            if(currentIndex < currentStart) { //当前显示内容在开始之前, index < start, 滑动到上方content上移, footer
                currentStart = currentIndex;
                ScrollItems.Insert(0, ScrollItems[ScrollItems.Count - 1]); //最后一个view 放到第一个
                ScrollItems.RemoveAt(ScrollItems.Count - 1);

                CustomScrollItem item = ScrollItems[0];
                item.transform.SetSiblingIndex(0);
                
                if(ScrollData.ContainsKey(currentIndex)) {
                    item.gameObject.SetActive(true);
                    item.SetData(ScrollData[currentIndex]);
                }
                else {
                    item.gameObject.SetActive(false);
                }
            }
            else if(currentIndex > currentStart) { //当前内容显示大于开始,index>start,往下滑动，content上梯度  header
                currentStart = currentIndex;
                ScrollItems.Add(ScrollItems[0]); //第一个view 放到最后一个
                ScrollItems.RemoveAt(0);

                CustomScrollItem item = ScrollItems[ScrollItems.Count - 1];
                item.transform.SetAsLastSibling();
                int targetIndex = currentIndex + (ScrollItems.Count - 1);
                if(ScrollData.ContainsKey(targetIndex)) {
                    item.gameObject.SetActive(true);
                    item.SetData(ScrollData[targetIndex]);
                }
                else {
                    item.gameObject.SetActive(false);
                }
            }
        }
        else {//数据全部刷新，content重新定位
            // Full refresh: item i shows key currentStart + i, and items whose key is missing are
            // hidden.
            currentStart = currentIndex;
            for(int i = 0; i < ScrollItems.Count; i++) {
                int targetIndex = currentStart + i;
                
                if(ScrollData.ContainsKey(targetIndex)) {
                    ScrollItems[i].gameObject.SetActive(true);
                    ScrollItems[i].SetData(ScrollData[targetIndex]);
                }
                else {
                    ScrollItems[i].gameObject.SetActive(false);
                }
            }
            Debug.Log("UpdateAllScrollItems");
        }
        
        UpdateItemPositionManual();
    }
    

    // 处理位置信息更新
    void LateUpdate() {
        if(ScrollData.Count == 0) { return; }
        // Converts the content offset into a row number, then into the key at that sorted
        // position. Example: offset 250 at 60 per row gives row 4. A row past the end falls back
        // to the first key.
        int temp = Mathf.Max(0, Mathf.FloorToInt(content.localPosition.y / itemHeight));
        currentIndex = (ScrollDataKeysSorted.Count > temp) ? ScrollDataKeysSorted[temp] : ScrollDataKeysSorted[0];
             
        // vel is zeroed on drag start and set only on release, so these requests fire while the
        // list coasts. The callback gets true in the top fifth while speed is negative, and false
        // in the bottom fifth while speed is positive. It repeats every frame the condition holds.
        if(OnRequestMore != null) {
            float scroll = GetScroll();
            bool requestPrevious = scroll < 0.2 && vel.y < 0;
            bool requestMore = scroll > 0.8 && vel.y > 0;

            if(requestPrevious) {
                OnRequestMore(true);
            }
            else if(requestMore) {
                OnRequestMore(false);
            }
        }
        
        //当前屏幕显示开始下标 比 记录的开始下表小，也就是内边缘有新的内容要显示
        if(currentIndex < currentStart && ScrollData.ContainsKey(currentIndex)) { //当前显示内容开始，小于viewItems开始，对换数据
            UpdateData(false);
        }
        // Reduces to currentIndex > currentStart, i.e. the view has moved down past the buffer's
        // first row. A jump of several rows refreshes them all, even past the data's end.
        if(currentIndex + itemCount - 1 >= currentStart + itemCount && (currentIndex - currentStart > 1 || ScrollData.ContainsKey(currentIndex + itemCount - 1))) { //显示内容下边缘，开始范围外，对换数据
            UpdateData(false);
        }

        // Runs after the pool update, so inertia or spring-back moves the content for the next
        // frame's index.
        Scroll(maxHeight);
    }




    // 获取到显示内容，滚定占总高度的百分比，值是0-1
    private float GetScroll() {
        // Fraction of the scrollable range reached; for example, offset 450 of 900 gives 0.5.
        return Mathf.Clamp01(content.localPosition.y / maxHeight);
    }
 
    // 根据content距离，更新活动中scrollitem的位置
    private void UpdateItemPositionManual() {
        // The offset uses the sorted position of the buffer's first key, not the key itself, so
        // sparse keys still stack without gaps. Example: position 10 at 60 per row puts the first
        // item at -600 and sizes content to 600 + 6 × 60 = 960.
        float index = ScrollDataKeysSorted.IndexOf(currentStart);
        float sh = index * itemHeight; // the normalized position in the whole list Y

        // 每项是左上角为原始坐标，所以 screenPos的第一项x偏移 大一点初始位置第偏右，正值分隔开
        // 左边位置化顶不变，屏幕垂直Y轴方向上，每个item都有一次累加itemHeight
        // 初始值 -content.localPosition.y，以下都表示item的初始pos为卷轴移动的距离
        Vector3 screenPos = new Vector3(ItemSpacing, 0, 0);
        screenPos.y = - sh; // v.y即item的Y轴方向的高度
        for(int i = 0; i < ScrollItems.Count; i++) {
            ScrollItems[i].transform.localPosition = screenPos;
            screenPos.y -= itemHeight;
        }

        content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sh + itemCount * itemHeight); //改变contentz高度，包括初始坐标
    }

    //ScrollData赋值
    public void SetData(int key, object val) {
        // An existing key is overwritten, and the sorted key list is rebuilt on every call. Shown
        // items are not refreshed, so call SetFirstItem or UpdateData afterwards.
        ScrollData[key] = val; //赋新值
        ScrollDataKeysSorted = ScrollData.Keys.OrderBy(k => k).ToList(); //根据key重建排序
    }

    // 设置空打开时默认显示内容
    public void SetFirstItem(int index) {
        // index is a data key, and the content offset comes from that key's sorted position.
        currentIndex = index; //
        currentStart = index; //
        Vector3 contentPos = content.localPosition; 
        
        contentPos.y = ScrollDataKeysSorted.IndexOf(index) * itemHeight;
        content.localPosition = contentPos; //设置content显示坐标

        UpdateData(true); //连带featureitem状态，刷新预置数据的所有内容
    }

    public void OnInitializePotentialDrag(PointerEventData eventData) {
        // Drag starts on the first movement instead of after the EventSystem threshold.
        eventData.useDragThreshold = false;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        vel = Vector2.zero;
        isDragging = true;
        startPos = content.localPosition;
    }

    public void OnDrag(PointerEventData eventData) {
        // Content may go at most half a viewport past either end: with a 300 viewport and
        // maxHeight 900, the range is -150 to 1050.
        float minY = screenHeight * -0.5f;
        float maxY = maxHeight + screenHeight * 0.5f;
 
        Vector3 pos = content.localPosition;

        // Pointer travel since the press, converted from screen pixels to canvas units.
        float _rawY = (eventData.position.y - eventData.pressPosition.y) / canvas.scaleFactor;
        pos.y = startPos.y + _rawY;
        if(pos.y < 0 || pos.y > maxHeight) {
            //resistance
            float edge = pos.y < 0 ? 0 : maxHeight;
            pos.y = edge + (pos.y - edge) * 0.5f;
        }
        pos.y = Mathf.Clamp(pos.y, minY, maxY);

        content.localPosition = pos;

        // The sample is in screen pixels per second and is not scaled by the canvas.
        scrollVelocity.Enqueue(eventData.delta.y / Time.deltaTime);
    }

    public void OnEndDrag(PointerEventData eventData) {
        // Release speed is the mean of the recent samples, clamped to ±maxVelocity.
        vel = new Vector2(0, scrollVelocity.Average());
        vel.y = Mathf.Clamp(vel.y, -maxVelocity, maxVelocity);
        isDragging = false;
    }

    public void Scroll(float maxHeight) {
        if(!isDragging) { //继续惯性滑动
            Vector3 currentPos = content.localPosition;
            // Overscrolled content loses its speed and eases toward the nearest end, closing 5 ×
            // deltaTime of the gap each frame (about 8% at 60 fps).
            if(currentPos.y < 0 || currentPos.y > maxHeight) { //拉过头
                vel = Vector2.zero;
                currentPos.y = Mathf.Lerp(currentPos.y, currentPos.y < 0 ? 0 : maxHeight, Time.deltaTime * 5f);
                content.localPosition = currentPos;
            } else {
                // Inside the range the content coasts with vel, which loses 3 × deltaTime of
                // itself each frame (about 5% at 60 fps).
                currentPos.y += vel.y * Time.deltaTime; // 带惯性滑动
                content.localPosition = currentPos;
                vel = Vector2.Lerp(vel, Vector2.zero, Time.deltaTime * 3f); // 滑动减缓
            }
        }
    }
}
