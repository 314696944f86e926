/*
 * Shows hero contents in a scroll list that behaves as a ring, keeping the selected hero in the
 * middle slot. When an item snaps, the selected content is recorded, and a coroutine waits one
 * frame. It then moves items from one end to the other until the selection sits at Count/2,
 * re-scrolls to it instantly and reports its original array index to the listener. Init must run
 * once after Awake, and charTypeToIndex maps each type to its position in the array given to Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseInterfaceController : MonoBehaviour
{
    public UIScrollList scrollList;
    public PageDots pageDots;

    private BaseABContent[] contents;
    private CharType[] heroTypes;
    private BaseInterfaceListener listener;

    private BaseABContent contentSelected;

    private Dictionary<CharType, int> charTypeToIndex;

    private bool initd;
    private int currentIndex = 0;
    bool inputBlocked = true;

    #region Initialization
    private void Awake()
    {
        scrollList.AddItemSnapFinishedDelegate(ItemSnapped);
        scrollList.AddItemSnappedDelegate(ItemSnap);
    }

    #region Input

    private void Update()
    {
        if (initd)
        {
            // Input stays off while the caller blocks it or the list is still animating, so a new
            // swipe cannot start mid-snap.
            scrollList.controlIsEnabled = !inputBlocked && !scrollList.IsAnimating;
        }
    }
    #endregion

    /// <summary>
    /// initIndex indexes both contents and team, and team[initIndex] must be a type present in
    /// contents, or the dictionary lookup in ScrollToHero throws.
    /// </summary>
    public void Init(BaseInterfaceListener listener, bool inputBlocked, BaseABContent[] contents, CharType[] team, int initIndex)
    {
        this.listener = listener;
        this.inputBlocked = inputBlocked;
        SetScrollContent(contents, initIndex);
        ScrollToHero(team[initIndex]);
    }

    private void SetScrollContent(BaseABContent[] contents, int initIndex)
    {
        // Set heroTypes and scrollContents
        CreateContentArrays(contents);

        // The listener is not notified during setup, since informClient is false.
        ItemSnappedToContent(this.contents[initIndex],false);
        EditScrollList();

        initd = true;
    }

    void CreateContentArrays(BaseABContent[] contents)
    {
        heroTypes = new CharType[contents.Length];
        this.contents = new BaseABContent[contents.Length];
        charTypeToIndex = new Dictionary<CharType, int>();

        for (int i = 0; i < contents.Length; ++i)
        {
            BaseABContent content = contents[i];
            heroTypes[i] = content.type;
            this.contents[i] = content;
            // If two contents share a type, the later one wins in the map.
            charTypeToIndex[content.type] = i;
            scrollList.AddItem(content.gameObject);
        }
    }

    private void ItemSnap(IUIListObject obj)
	{
		// Reports the original array index of the content about to snap, not its current slot in
		// the reordered list.
		listener.WillScrollToIndex(charTypeToIndex[obj.gameObject.GetComponent<BaseABContent>().type]);
    }
    private void ItemSnapped(IUIListObject obj)
    {
        ItemSnappedToContent(obj.gameObject.GetComponent<BaseABContent>(), true);
    }

    private void ItemSnappedToContent(BaseABContent content, bool informClient)
    {
        if (contentSelected != content)
        {
            contentSelected = content;
            RecalculateCurrentIndex();
            int newPos = charTypeToIndex[contentSelected.type];
            StartCoroutine(UpdateCamerasCoroutine(newPos, informClient));
        }
    }

    IEnumerator UpdateCamerasCoroutine(int newIndex, bool informClient)
    {
        // Defers the reordering until the frame after the snap callback returns.
        yield return null;
        EditScrollList();
        scrollList.ScrollToItem(contentSelected.GetComponent<UIListItem>(), 0.0f);
        RecalculateCurrentIndex();
        if(informClient)
            listener.ScrollIndexUpdate(newIndex);
        yield break;
    }
    
    /// <summary>
    /// This assures that the hero that we are viewing is in the center of the scroll list
    /// </summary>
    private void EditScrollList()
    {
        // For example, with 5 items the middle is 2, and a selection at slot 4 takes two left
        // shifts, each moving item 0 to the end: slot 4, then 3, then 2.
        int current = scrollList.Count/2;
        while (currentIndex > current)
            EditScrollListShiftLeft();

        while (currentIndex < current)
            EditScrollListShiftRight();
    }

    private void EditScrollListShiftLeft()
    {
        IUIListObject item = scrollList.GetItem(0);
        scrollList.RemoveItem(item, false, false);
        scrollList.AddItem(item);
        RecalculateCurrentIndex();
    }
    private void EditScrollListShiftRight()
    {
        IUIListObject item = scrollList.GetItem(scrollList.Count - 1);
        scrollList.RemoveItem(item, false, false);
        scrollList.InsertItem(item, 0, false);

        RecalculateCurrentIndex();
    }

    private void RecalculateCurrentIndex()
    {
        currentIndex = scrollList.FindItemIndex(contentSelected.GetComponent<UIListItem>());
    }
    #endregion

    #region UpdateInterface
    public void ScrollToHero(CharType type)
    {
        BaseContent content = contents[charTypeToIndex[type]];
        scrollList.ScrollToItem(content.GetComponent<UIListItem>(), 0.0f);
    }

    public void ScrollToHero(CharType type, float time)
    {
        BaseContent content = contents[charTypeToIndex[type]];
        scrollList.ScrollToItem(content.GetComponent<UIListItem>(), time);
    }
    public BaseABContent GetContentAtCurrentIndex()
    {
        return contentSelected;
    }

    public int HeroIndexAtScrollList(int index)
    {
        // Maps an original array index to the slot that content now occupies in the reordered
        // list.
        return scrollList.FindItemIndex(Array.Find<BaseABContent>(contents, (BaseABContent x) => { return x.type == heroTypes[index]; }).GetComponent<UIListItem>());
    }
    #endregion
}
