/*
 * Book shelf panel that pages a filtered list of books through a fixed set of slot widgets. Start
 * wraps each child of the content area in a UIBookWidget, then shows the All type. The category
 * toggles swap the type, the search box filters within it, and swipes move between pages. Every
 * change ends in RefreshCurPage, which fills the slots for the current page and resizes the page
 * slider; the slider's maxValue is also what bounds NextPage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class UIBookShelf : UIBhvr
{
    public InputField ui_Input_Search;
    public RectTransform ui_Content;
    public Slider ui_Slider_Page;

    public Toggle ui_Tgl_Hudong;
    public Toggle ui_Tgl_YouSheng;
    public Toggle ui_Tgl_Shuiqian;
    public Toggle ui_Tgl_Other;

    public Toggle ui_Tgl_MineStory;

    /// <summary>
    /// Slots per page, fixed at Start from the number of children under ui_Content.
    /// </summary>
    private int mItemCount;
    private int mPageMax;
    private int mPageIndex;

    private MBook.Type mCurType;
    private List<UIBookWidget> mBookWidgets;
    private List<MBook> mViewBooks;

    protected override void Start()
    {
        AutoSetGoProperty(this);

        mViewBooks = new List<MBook>();
        mBookWidgets = new List<UIBookWidget>();

        mCurType = MBook.Type.All;
        mPageIndex = 0;
        mPageMax = 0;
        mItemCount = ui_Content.childCount;

        // The widgets must exist before SwitchType, because RefreshCurPage fills them by index.
        InitBooks();

        SwitchType(mCurType);

        // With exactly one visible book the shelf acts on it straight away as a tap would (a missing
        // package asks to download first); a locked one waits for a tap, so a failed activation
        // comes back to the shelf.
        if (mViewBooks.Count == 1 && !MBookProxy.GetLock(mViewBooks[0].id))
        {
            mBookWidgets[0].OnClick(mBookWidgets[0].gameObject);
        }
    }

    protected override void AddListener()
    {
        ui_Input_Search.onEndEdit.AddListener(SearchHandler);

        ui_Tgl_Hudong.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn) SwitchType(MBook.Type.ARBook);
        });

        ui_Tgl_YouSheng.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn) SwitchType(MBook.Type.Audiobook);
        });

        ui_Tgl_Shuiqian.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn) SwitchType(MBook.Type.BedtimeStory);
        });

        ui_Tgl_Other.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn) SwitchType(MBook.Type.Normal);
        });

        // Swipes come from a static event, so OnDestroy must remove this handler or it outlives
        // the panel.
        FingerGestures.OnGestureEvent += OnSwipeHandler;
    }

    protected override void OnDestroy()
    {
        ui_Input_Search.onEndEdit.RemoveAllListeners();

        ui_Tgl_Hudong.onValueChanged.RemoveAllListeners();
        ui_Tgl_YouSheng.onValueChanged.RemoveAllListeners();
        ui_Tgl_Shuiqian.onValueChanged.RemoveAllListeners();
        ui_Tgl_Other.onValueChanged.RemoveAllListeners();
        FingerGestures.OnGestureEvent -= OnSwipeHandler;

        base.OnDestroy();
    }

    private void OnSwipeHandler(Gesture e)
    {
        SwipeGesture swipe = e as SwipeGesture;
        if (swipe == null) return;

        // 更换页的判断条件
        Debug.Log(swipe.Move);

        SwitchPage(swipe.Direction);
    }

    /// <summary>
    /// Right, up and the right diagonals go forward a page; left, down and the left diagonals go
    /// back; any other direction is ignored.
    /// </summary>
    private void SwitchPage(FingerGestures.SwipeDirection direction)
    {
        switch (direction)
        {
            case FingerGestures.SwipeDirection.Right:
            case FingerGestures.SwipeDirection.RightDown:
            case FingerGestures.SwipeDirection.RightUp:
            case FingerGestures.SwipeDirection.Up:
                NextPage();
                break;
            case FingerGestures.SwipeDirection.Down:
            case FingerGestures.SwipeDirection.Left:
            case FingerGestures.SwipeDirection.LeftDown:
            case FingerGestures.SwipeDirection.LeftUp:
                PreviousPage();
                break;
            default:
                break;
        }
    }

    private void NextPage()
    {
        // maxValue is the last page index set by UpSlider, so paging stops at the final page.
        if (mPageIndex < ui_Slider_Page.maxValue)
        {
            ++mPageIndex;
            RefreshCurPage();
        }
    }

    private void PreviousPage()
    {
        if (mPageIndex > 0)
        {
            --mPageIndex;
            RefreshCurPage();
        }
    }

    private void SwitchType(MBook.Type type)
    {
        // A new type always starts from its first page.
        RePageIndex();

        mCurType = type;

        mViewBooks = MBookProxy.GetSubList(mCurType);

        // RefreshCurPage recomputes this as well, because a search changes the list without
        // passing through here.
        mPageMax = Mathf.CeilToInt(1.0f * mViewBooks.Count / mItemCount);
        
        RefreshCurPage();
    }

    private void UpSlider()
    {
        // With no books mPageMax is 0, so the slider is hidden; each page adds 20 units of width,
        // e.g. 3 pages make it 60 wide with maxValue 2.
        ui_Slider_Page.gameObject.SetActive(mPageMax > 0);
        RectTransform rectTrans = ui_Slider_Page.GetComponent<RectTransform>();
        rectTrans.sizeDelta = new Vector2(20 * mPageMax, 20);
        ui_Slider_Page.maxValue = mPageMax - 1;
    }

    private void SearchHandler(string str)
    {
        // Searches only inside the current type and goes back to the first page, since the result
        // may have fewer pages.
        mViewBooks = MBookProxy.GetSubListByName(mCurType, str);

        RePageIndex();
        RefreshCurPage();
    }

    private void RePageIndex()
    {
        mPageIndex = 0;
    }

    private void RefreshCurPage()
    {
        // Hiding every slot first leaves the slots past this page's books hidden.
        HideAllBooks();

        mPageMax = Mathf.CeilToInt(1.0f * mViewBooks.Count / mItemCount);
        // Example with 3 slots and 7 books: mPageMax is 3; on page 2, st is 6, and 7 is not above
        // 9, so num is 1 and only the first slot shows the seventh book.
        int st = mPageIndex * mItemCount;
        int count = mViewBooks.Count;
        int num = count > st + mItemCount ? mItemCount : count - st;
        List<MBook> dataList = mViewBooks.GetRange(st, num);
        for (int i = 0; i < dataList.Count; i++)
        {
            UIBookWidget widget = mBookWidgets[i];
            widget.mBookData = dataList[i];
            widget.gameObject.SetActive(true);
        }
        UpSlider();
        ui_Slider_Page.value = mPageIndex;
    }

    private void HideAllBooks()
    {
        foreach (var widget in mBookWidgets)
        {
            widget.gameObject.SetActive(false);
        }
    }

    private void InitBooks()
    {
        // Slot i shows the i-th book of a page; slots come from the existing children in their
        // order.
        mBookWidgets.Clear();
        for (int i = 0; i < mItemCount; i++)
        {
            Transform childTrans = ui_Content.GetChild(i);
            UIBookWidget widget = childTrans.gameObject.AddComponent<UIBookWidget>();
            mBookWidgets.Add(widget);
        }
    }
}
