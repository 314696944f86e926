using UnityEngine;

public class BazaarCerimonyCharacter : MonoBehaviour
{
	public CharControllerMenuContainer _characterController;

	public Transform _characterAnchor;

	public SpriteText _characterNameLabel;

	private GameObject _hero;

	private CharType _type = CharType.NotPlayerType;

	private void Awake()
	{
		Hide();
	}

	public void Setup(CharType charType)
	{
		// The hero from a previous setup goes back to the controller, under its own type, before a
		// new one is taken, so models are not leaked.
		if (_hero != null)
		{
			_characterController.ReturnCharacter(_hero, _type);
		}
		_type = charType;
		_characterNameLabel.Text = CharInformation.HeroNameAtArmory(_type);
		_hero = _characterController.GetCharacterByType(_type);
		Hierarchy.ParentToAndResetLocals(_hero.transform, _characterAnchor);
		// Turned 180 degrees around Y so the model faces the camera.
		_hero.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Hierarchy.SetLayerRecursively(_hero, base.gameObject.layer);
	}

	public void Hide()
	{
		if (_hero != null)
		{
			_characterController.ReturnCharacter(_hero, _type);
			// Cleared so a second Hide, including the one in Awake, never returns the same model
			// twice.
			_hero = null;
		}
		base.gameObject.SetActiveRecursively(false);
	}
}
