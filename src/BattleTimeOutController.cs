/*
 * Counts a battle down with a StopWatch, shows the remaining whole seconds, reveals itself once
 * the remaining time falls to the warning threshold, and sets the level's surrender flag when time
 * runs out. Alongside this, it steps through heraldry animations one level at a time as the mode
 * controller's victory type rises. Start creates the stopwatch, so Init and Run must come after
 * it.
 */
using UnityEngine;

public class BattleTimeOutController : MonoBehaviour {
	
	float _maxTime;
	float _currentElapsedTime;	
	float _timeToWarning;
	
	bool _hide = true;
	private bool _running;
	private int _shownVictoryType;
	
	public GameObject _victoryBadge;
	public GameObject _defeatBadge;
	
	public SpriteText _timeLabel;

	public Animation _swordsAnimation;
	
	private StopWatch _battleTimer;
	
	public void Start () 
	{
		_battleTimer = new StopWatch();
		_timeLabel.SetColor(Color.white);
		_running = false;
		_hide = true;
	}
	
	public void Init( float maxTime, float remainingTimeToWarning, bool showOnInit = false )
	{
		_battleTimer.Stop();
		_maxTime = maxTime;
		// Stored as elapsed time. Example: maxTime 180 with 30 seconds of warning gives a
		// threshold of 150 elapsed.
		_timeToWarning = maxTime - remainingTimeToWarning;
		_currentElapsedTime = 0;
		_running = true;
	    _timeLabel.Text = TimeUtil.SecondsToString((int)_maxTime);
		_shownVictoryType = 0;
		_victoryBadge.SetActiveRecursively(false);
		if (showOnInit)
			Show ();
	}
	
	public void Run()
	{
		_battleTimer.Start();
		_running = true;
	}
	
	public void Update() 
	{
		if ( _running )
		{			
			_currentElapsedTime = _battleTimer.Duration;			
			if (  _currentElapsedTime > _timeToWarning )
				Show ();
				
			if (  _currentElapsedTime >= _maxTime )
			{
				// Clearing _running makes Finish fire only once and stops all further updates.
				_running = false;
				Finish ();
			}

			// Clamped so the label never goes negative. The cast truncates, so 12.7 remaining
			// shows as 12.
			int currentTime = Mathf.Max (0, (int) ( _maxTime - _currentElapsedTime));			
		    _timeLabel.Text = TimeUtil.SecondsToString (currentTime);
			// Advances one level per finished clip. A jump from victory type 0 to 2 plays
			// VictoryHeraldryLevel1, then VictoryHeraldryLevel2 on a later frame. The first step
			// swaps the defeat badge for the victory badge.
			if (!_swordsAnimation.isPlaying)
			{
				if (LevelManager.GetInstance ().modeController.GetVictoryType() > _shownVictoryType)
				{
					
					if (_shownVictoryType == 0)
					{
						_victoryBadge.SetActiveRecursively(true);
						_defeatBadge.SetActiveRecursively(false);
					}
					_shownVictoryType++;
					_swordsAnimation.Play ("VictoryHeraldryLevel"+_shownVictoryType);
				}
			}
		}
	}
	
	void Show()
	{		
		// Plays the in animation only once.
		if (_hide)		
		{
			_hide = false;
			this.GetComponent<InOutAnimation>().PlayInAnimation();
		}
	}
	
	/***
	 * Set battle outcome to retreat.
	 */
	void Finish()
	{
		LevelManager.GetInstance().surrender = true;
	}
}
