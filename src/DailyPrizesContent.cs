/*
 * Shows one day's cell in the daily reward popup. Init looks up that day's prize, builds its icons
 * under _iconAnchor and fills the labels, and the popup then adds a grab button or a check and
 * drives the animations. IsActive stays true from Init until the out animation finishes.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class DailyPrizesContent : MonoBehaviour 
{
	public Transform _iconAnchor;
	public Transform _grabCheckAnchor;
	public SpriteText _dayLabel;
	public SpriteText _descriptionLabel;
	
	private InOutAnimation _inOutAnimation;
	private DailyRewardPopup _controller;
	private DailyPrizesContentButton _contentButton;
	private int _dayIndex;
	
	public bool IsActive{ get; private set; }
	
	void Awake()
	{
		_inOutAnimation = GetComponent<InOutAnimation>();
		_inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
	}
	
	public void Init(DailyRewardPopup controller, int dayIndex, int currentDay)
	{
		IsActive = true;
		_controller = controller;
		
		if(_dayLabel != null)
		{
			_dayLabel.Text = string.Format("Day {0}", dayIndex);
		}
		
		_dayIndex = dayIndex;
		SchemaTBTableDailyPrize prize = TBTable.Info.Daily.Prizes.GetPrize(dayIndex);
		
		// Today's prize is rebuilt from the cached daily reward. It replaces the table entry
		// unless that entry is a "Chest" or already has the same first prize type.
		if(dayIndex == currentDay)
		{
			SchemaTBTableDailyPrize currentPrize = new SchemaTBTableDailyPrize(CentralCache.info.DailyReward);
			
			if(!prize.prizeType1.Equals("Chest") && !prize.prizeType1.Equals(currentPrize.prizeType1))
				prize = currentPrize;
		}
		
		PrizeIconsFactory.Create(_controller, _iconAnchor, prize);
		
		_descriptionLabel.Text = prize.prizeDescription;
	}
	
	public void InstantiateGrabButton(int currentDay)
	{
		InstantiateButton(currentDay);
	}
	
	public void InstantiateCheck(int currentDay)
	{
		// Checks appear only on days before today.
		if(_dayIndex < currentDay)
		{
			InstantiateButton(currentDay);
		}
	}
	
	public void SampleInAnimation()
	{
		_inOutAnimation.SampleInAnimationStart();
	}
	
	public void PlayOutAnimation()
	{
		if(_contentButton != null)
		{
			_contentButton.HideCheckImage();
		}
		_inOutAnimation.PlayOutAnimation(0f);
	}
	
	public void PlayInAnimation()
	{
		_inOutAnimation.PlayInAnimation(0f);
	}
	
	/// <summary>
	/// This expects the prize factory to have created at least one child under _iconAnchor, because
	/// GetChild(0) fails otherwise.
	/// </summary>
	public void ScaleIcon(float scale)
	{
		_iconAnchor.GetChild(0).localScale *= scale;
	}
	
	/// <summary>
	/// This reads _controller and _dayIndex, so Init must have run first.
	/// </summary>
	private void InstantiateButton(int currentDay)
	{
		GameObject contentButtonObject = (GameObject) Object.Instantiate(_controller._grabCheckPrefab);
		_contentButton = contentButtonObject.GetComponent<DailyPrizesContentButton>();
		_contentButton.Init(_controller, currentDay, _dayIndex);
		Hierarchy.ParentToAndResetLocals(contentButtonObject.transform, transform);
	}
	
	/// <summary>
	/// The handler unsubscribes itself, so it runs only once.
	/// </summary>
	private void OnOutAnimationFinished()
	{
		_inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
		IsActive = false;
	}
}
