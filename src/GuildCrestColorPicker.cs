/*
 * Turns a UIButton into a swatch for one crest color. Awake hooks the button's input, Setup stores
 * the index and tints the button from GuildCrestData, and a tap or release raises EventOnPressed
 * with that index.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuildCrestColorPicker : MonoBehaviour 
{
	public GuildCrestData _guildCrestData;
    private int _colorIndex;
    private UIButton _button;

	public System.Action<int> EventOnPressed;

	public void Awake()
	{
		_button = gameObject.GetComponent<UIButton>();
		if(_button != null)
		{
			_button.AddInputDelegate(OnPressed);
		}
	}

	public void Setup(int colorIndex)
    {
		_colorIndex = colorIndex;
		if(_button != null)
		{
			_button.Color = _guildCrestData.GetColor(colorIndex);
		}
    }

    public  void OnPressed( ref POINTER_INFO inf )
	{
		if ( inf.evt == POINTER_INFO.INPUT_EVENT.TAP || inf.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
		{
			if(EventOnPressed != null)
			{
				EventOnPressed(_colorIndex);
			}
		}
	}
}
