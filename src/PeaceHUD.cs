/*
 * Shows the remaining peace treaty time and opens the peace treaty popup from its more button, but
 * only while input is enabled and no other popup is open. Start waits for the cache before wiring
 * the button.
 */
using UnityEngine;
using System.Collections;

public class PeaceHUD : MonoBehaviour 
{
	public SpriteText	timeLabel;
	public UIButton		moreButton;
	
	public PeaceTreatyPopup	peaceTreatyPopup;

	private bool _moreButtonEnabled;
	
	public void Init(bool moreButtonEnabled)
	{
		_moreButtonEnabled = moreButtonEnabled;
	}
	
	private IEnumerator Start()
	{
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		// The button calls the method named by this string, so renaming OnMoreClick breaks the
		// link. The Update call fills the label at once.
		moreButton.scriptWithMethodToInvoke = this;
		moreButton.methodToInvoke = "OnMoreClick";
		
		Update();
	}

	private void OnMoreClick()
	{
		if (_moreButtonEnabled && !PopupManager.Instance.IsAnyPopupOpen())
		{
			BringPeaceTreatyPopupIn();
		}
	}
	
	private void Update()
	{
		// Skipped while the treaty cache is dirty, leaving the previous label. Taps on the button
		// are flagged as button-acting, and zero seconds shows "None".
		if (!CachePeaceTreaties.IsDirty)
		{
			// Check touch.
			TouchInfo touchInfo = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, moreButton.gameObject);
			if (touchInfo != null)
			{
				if (touchInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					touchInfo.buttonActing = true;
				}
			}
			
			int time = CachePeaceTreaties.GetPeaceTreatyRemainingSeconds();
			
			if (time == 0)
			{
				timeLabel.Text = "None";
			}
			else
			{
				timeLabel.Text = TimeUtil.SecondsToRoundString(time);
			}
		}
	}
	
	private void BringPeaceTreatyPopupIn()
	{
		if (!PopupManager.Instance.IsAnyPopupOpen())
		{
			Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.peaceTreatyPopupPrefab);
		}
	}
	
	public void EnableInput()
	{
		_moreButtonEnabled = true;
	}
	
	public void DisableInput()
	{
		_moreButtonEnabled = false;
	}
}
