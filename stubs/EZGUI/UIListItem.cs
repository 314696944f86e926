// Stand-in for EZ GUI (UIListItem): a button that sits in a UIScrollList and knows that list.
public class UIListItem : UIButton, IUIListObject
{
    internal UIScrollList list;

    public UIScrollList GetScrollList()
    {
        return this.list;
    }
}
