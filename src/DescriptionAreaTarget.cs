/// <summary>
/// Gives a description area its content, selected item, character data and click handling.
/// </summary>
public interface DescriptionAreaTarget
{
    Description GetDescription();
    void DescriptionButtonClicked();
    Item GetSelectedItem();
    CharInformation GetCharInformation();
}
