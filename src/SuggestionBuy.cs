/*
 * Shows one highlighted offer with its title, gold amount and cash price, and forwards its click
 * to an InAppListener with the stored index.
 */
using UnityEngine;

public class SuggestionBuy : MonoBehaviour {
	public PackedSprite backTitleFrame;
	public SpriteText title;
	public SpriteText goldValue;
	public GameObject goldIndicator;
	public SpriteText cashValue;
	public GameObject cashIndicator;
	
	public ChestIconBank iconBank;
	public Transform iconContainer;

	private InAppListener listener;
	private int inAppIndex;
	
	public string GoldValue {
		set {
			goldValue.renderer.enabled = true;
			goldIndicator.SetActiveRecursively(false);
			goldValue.Text = value;
		}
	}
	
	public string CashValue {
		set {
			cashValue.renderer.enabled = true;
			cashIndicator.SetActiveRecursively(false);
			cashValue.Text = value;
		}
	}
	
	/// <summary>
	/// Each enable hides all three labels again. Init reveals the title, and the GoldValue and
	/// CashValue setters reveal their values.
	/// </summary>
	public void OnEnable()
	{
		goldValue.renderer.enabled = false;
		cashValue.renderer.enabled = false;
		title.renderer.enabled = false;
	}
	
	public void Init(InAppListener listener, int index, Color backColor, string title) 
	{
		this.title.renderer.enabled = true;
		this.title.Text = title;
		// set listeners
		this.listener = listener;
		inAppIndex = index;
	}
	
	/// <summary>
	/// Does nothing until Init has set a listener.
	/// </summary>
	void ButtonClicked()
	{
		if(listener != null)
			listener.InAppIndex(inAppIndex);
	}
}
