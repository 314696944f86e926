/*
 * Popup with three treaty buttons, registered with PopupManager for its lifetime. Each button gets
 * its label plus the reload and close callbacks, and reload re-initializes all three. Closing
 * unregisters at once, plays the out animation and destroys the object when that finishes.
 */
using UnityEngine;

public class PeaceTreatyPopup : MonoBehaviour 
{
	public PeaceTreatyPopupButton	_short;
	public PeaceTreatyPopupButton	_average;
	public PeaceTreatyPopupButton	_long;
	public InOutAnimation			_inOutAnimation;
	
	private void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, true, true);
	}
	
	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}

	private void Start() 
	{
		Init();
		
		_inOutAnimation.PlayInAnimation();
		_inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
	}

	public void Init()
	{
		_short.Init("1", OnReload, OnClose);
		_average.Init("2", OnReload, OnClose);
		_long.Init("3", OnReload, OnClose);
	}
	
	private void OnReload()
	{
		Init();
	}
	
	public void OnClose()
	{
		_inOutAnimation.PlayOutAnimation();
		PopupManager.UnregisterPopup(this);
	}
	
	private void OnOutAnimationFinished()
	{
		_inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
		Destroy(gameObject);
	}
}
