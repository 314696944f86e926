/*
 * Fills a two-line text panel with a mercenary's level, a food heal share or a pet name, and
 * always clears the second line.
 */
using JsonFx.Json;
using UnityEngine;

public class SimplifiedPanel : MonoBehaviour
{
	private const string _foodText = "+{0}% of your team's health";

	public SpriteText _mainText;
	public SpriteText _secondaryText;
	
	public void Setup(SchemaMercenary mercenary)
	{
		_mainText.Text = "Level " + mercenary.charInfo.level;
		_secondaryText.Text = string.Empty;
	}
	
	public void SetupFood(float amount)
	{
		// amount is a fraction. The cast truncates, so 0.257 becomes 25 and the text reads "+25%
		// of your team's health".
		_mainText.Text = string.Format(_foodText, (int) (amount * 100));
		_secondaryText.Text = string.Empty;
	}
	
	public void SetupPet(PetType pet)
	{
		_mainText.Text = TBTable.Info.Set.GetPetConsts(pet).petName;
		_secondaryText.Text = string.Empty;
	}
}
