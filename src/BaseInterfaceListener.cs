/// <summary>
/// Callbacks before and after a scroll index change, and for refreshes, including one after a sale.
/// </summary>
public interface BaseInterfaceListener {
    void WillScrollToIndex(int scrollIndex);
    void ScrollIndexUpdate(int scrollIndex);
    void Refresh();
    void RefreshAfterSell();
}
