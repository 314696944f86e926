/*
 * A list item that reports taps on itself and clicks on its Facebook button to the listener given
 * through SetContent.
 */
using UnityEngine;

public class FacebookButtonContent : BaseContent
{
	public UIButton _facebookButton;
	
	private ContentListListener listener;

	
	// Use this for initialization
	void Start ()
	{
		GetComponent<UIListItem>().SetInputDelegate( InputEvents );
		
		_facebookButton.scriptWithMethodToInvoke = this;
		// The button finds ButtonClicked by this name string, so renaming that method breaks the
		// click.
		_facebookButton.methodToInvoke = "ButtonClicked";
	}
	
	/// <summary>
	/// Call this before any tap or click arrives, since InputEvents and ButtonClicked use the
	/// listener without a null check.
	/// </summary>
	public void SetContent(ContentListListener listener)
	{
		this.listener = listener;
			
		this.SetDescription( new Description( DescriptionArea.Mode.Pets, "Facebook Friends", "Description here!", DescriptionButtonType.None ) );		
	}
	
	public override void InputEvents(ref POINTER_INFO info)
	{
		if( info.evt == POINTER_INFO.INPUT_EVENT.TAP )
			listener.ContentSelected(this);
	}
	
	void ButtonClicked()
	{
		listener.ButtonClicked(this);
	}
}
