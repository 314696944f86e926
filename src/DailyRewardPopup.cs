/*
 * Runs a daily reward over a 28-day cycle shown in rows of seven. Init works out today from the
 * cache, and a coroutine then fills the main cell and today's week row with staggered cells and
 * brings in the assistant. Pressing grab animates every cell out and runs a ceremony chosen by the
 * prize type. When the ceremony ends, the popup sets its finished flag and destroys itself, and
 * OnDestroy clears the cached reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object=UnityEngine.Object;
public partial class DailyRewardPopup : MonoBehaviour {

	private const int MAX_CONTENTS_PER_ROW = 7;
	private const int MAX_DAYS = 28;
    public ItemIconBank _itemIconBank;
    public LootContainerBank _lootContainerBank;
    public BazaarIconBank _bazaarIconBank;
    
	public GameObject _contentPrefab;
	
	public GameObject _grabCheckPrefab;
	public GameObject _ceremonyPrefab;
	public GameObject _lotteryPrefab;
	public GameObject _blackFrame;
	public DailyPrizesContent _mainDailyContent;
	public GameObject _gameAssistent;
	public Transform[] _contentAnchors;
	public float _contentButtonSpawnTime = 0.05f;
	public CardBoard Cardboard{get;set;}
	public float _entryDelayTime = 0.5f;
	
	public float[] _iconScales;
	
	private InOutAnimation _inOutAnimation;
	private bool _isFinished;
	private List<DailyPrizesContent> _contents;
		
	public void Init(){
		_inOutAnimation = GetComponent<InOutAnimation>();
		_inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
		_inOutAnimation.PlayInAnimation(0f);
		// Samples the start of the main cell's in animation, so the cell holds its start pose
		// until SetupContents plays it after the entry delay.
		_mainDailyContent.SampleInAnimation();
		
		_gameAssistent.SetActiveRecursively(false);
		
		_contents = new List<DailyPrizesContent>();
		
		// Today is the day after the last claimed one, and after day 28 the cycle restarts at day
		// 1.
		int currentDay = CentralCache.info.lastDailyRewardDay + 1;
		
		if(currentDay > MAX_DAYS)
		{
			currentDay = 1;
		}
		
		StartCoroutine(SetupContents(currentDay));
	}
	
	/// <summary>
	/// Today's prize goes in the main cell with the grab button; the week row holding today is laid
	/// out one day per anchor, days before today checked.
	/// </summary>
	private IEnumerator SetupContents(int currentDay)
	{
		yield return new WaitForSeconds(_entryDelayTime);
		_mainDailyContent.Init(this, currentDay, currentDay);
		_mainDailyContent.InstantiateGrabButton(currentDay);
		_mainDailyContent.PlayInAnimation();
		_contents.Add(_mainDailyContent);
		
		// Integer division finds the first day of today's row: today 10 gives (9 / 7) * 7 + 1 = 8,
		// so the row shows days 8 to 14 with checks on days 8 and 9.
		int firstDay = (currentDay - 1) / MAX_CONTENTS_PER_ROW * MAX_CONTENTS_PER_ROW + 1;
		for(int i = 0; i < MAX_CONTENTS_PER_ROW; i++)
		{
			yield return new WaitForSeconds(_contentButtonSpawnTime);
			GameObject contentObject = (GameObject) Object.Instantiate(_contentPrefab);
			// _contentAnchors needs at least seven entries, one for each row slot.
			Hierarchy.ParentToAndResetLocals(contentObject.transform, _contentAnchors[i]);
			DailyPrizesContent content = contentObject.GetComponent<DailyPrizesContent>();
			content.Init(this, firstDay + i, currentDay);
			content.InstantiateCheck(currentDay);
			content.PlayInAnimation();
			_contents.Add(content);
		}
		
		yield return StartCoroutine(ShowGameAssistent());
	}
	
	public IEnumerator WaitForCompletion(){
		//need this to make sure that the input system is disabled
		yield return null;
		
		while(!_isFinished)
			yield return null;
	}
	
	public void OnGrabButton()
	{
		// _contents includes the main cell, so it animates out as well.
		foreach(DailyPrizesContent content in _contents)
		{
			content.PlayOutAnimation();
		}
		
		StartCoroutine(PlayCeremony());
	}
	
	void Awake()
	{
		PopupManager.Instance.RegisterPopup(this, true, true);
		
		if(GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Low)
		{
			_blackFrame.renderer.enabled = false;
		}
	}
	
	
	 void OnDestroy()
	{
		CentralCache.info.RemoveDailyReward();
		PopupManager.UnregisterPopup(this);
	}
	
    IEnumerator PlayCeremony()
    {
		DailyPrizeCeremony ceremony = null;
		
		SchemaTBTableDailyPrize info = TBTable.Info.Daily.Prizes.GetCurrentPrize();
		
		// Chest prizes get the lottery ceremony, and every other prize type uses the base
		// ceremony.
		if(info.prizeType1.Equals("Chest"))
		{
			ceremony = new DailyPrizeLotteryCeremony(this);
		}
		else
		{
			ceremony = new DailyPrizeCeremony(this);
		}
		Debug.Log(animation.name + " finished2 " + Time.frameCount);
		// All child renderers, inactive ones included, are turned off before the black frame is
		// turned back on. Swapping these two lines would leave the frame hidden. The frame is
		// enabled here even on Low quality, where Awake hid it.
		DisableRender();
		
		_blackFrame.renderer.enabled= true;
		
		
		yield return StartCoroutine(ceremony.Play(CentralCache.info.DailyReward));
		// The flag is set before Destroy, so the loop in WaitForCompletion ends.
		_isFinished = true;

		Debug.Log(animation.name + " finished3 " + Time.frameCount);
		Destroy(gameObject);
    }
	
	private void DisableRender()
	{
		Renderer[] renders = transform.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renders) 
		{
			renderer.enabled = false;
		}
	}
	
	private IEnumerator WaitContentsClose()
	{
		bool allContentsClosed;
		
		do
		{
			allContentsClosed = true;
			foreach (DailyPrizesContent content in _contents) 
			{
				if(content.IsActive)
				{
					allContentsClosed = false;
					break;
				}
			}
			
			yield return null;
			
		}while(!allContentsClosed);
	}
	
	private IEnumerator ShowGameAssistent()
	{
		_gameAssistent.SetActiveRecursively(true);
		
		_gameAssistent.animation["teleport_in_positive"].wrapMode = WrapMode.Once;
		yield return StartCoroutine(AnimationUtil.PlayAndWait(_gameAssistent.animation, _gameAssistent.animation["teleport_in_positive"].clip));
		
		_gameAssistent.animation["idle_positive"].wrapMode = WrapMode.Loop;
		_gameAssistent.animation.Play("idle_positive");
	}
	
	private void OnOutAnimationFinished()
	{
		_inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
	}
}
