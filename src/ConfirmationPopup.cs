/*
 * Shows a title and a message with OK and Cancel buttons. A coroutine calls Init, yields on
 * WaitForChoice until a button is pressed, then reads GetChoice, which is true for OK.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

public class ConfirmationPopup : MonoBehaviour
{
	public UIButton okButton;
	public UIButton cancelButton;
	public SpriteText titleLabel;
	public SpriteText textLabel;
	
	
	
	private bool chosen;
	private bool ok;

	/// <summary>
	/// The buttons call their handlers by the names in these strings, so renaming OnOkClick or
	/// OnCancelClick breaks them.
	/// </summary>
	void Awake()
	{
		okButton.scriptWithMethodToInvoke = this;
		okButton.methodToInvoke = "OnOkClick";
	
		cancelButton.scriptWithMethodToInvoke = this;
		cancelButton.methodToInvoke = "OnCancelClick";
	}
	
	public void Init(string title, string text){
		chosen = false;
		titleLabel.Text = title;
		textLabel.Text = text;
	}
	
	private void OnOkClick(){
		Choose(true);
	}
	
	private void OnCancelClick(){
		Choose(false);
	}
	
	private void Choose(bool ok){
		chosen = true;
		this.ok = ok;
	}
	
	public IEnumerator WaitForChoice(){
		while(!chosen){
			yield return null;
		}
	}
	
	public bool GetChoice(){
		return ok;
	}
}
