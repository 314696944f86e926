using System;
using UnityEngine;

/// <summary>
/// One of the player's missions, built from the server's description. The amount reached so far is
/// counted here; QuestStart keeps it so that a lost battle can give its progress back.
/// </summary>
public class Mission : IMission
{
	protected CacheMission.MissionType _type;
	protected RequiredEnum _requiredEnum;
	protected int _questMinLvl;
	protected int _currentAmmount;

	private int _amountAtQuestStart;
	private bool _completeNotified;
	private SchemaMissionLogin _sml;
	private MissionReward _reward;

	/// <summary>
	/// A mission that arrives already complete counts as notified, so no notice shows for it.
	/// </summary>
	public Mission(SchemaMissionLogin sml, MissionReward reward)
	{
		_sml = sml;
		_reward = reward;
		_questMinLvl = sml.questLevelMin;
		_currentAmmount = sml.finished ? sml.quantity : sml.quantity - sml.leftQuantity;
		_amountAtQuestStart = _currentAmmount;
		_completeNotified = _currentAmmount >= sml.quantity;
	}

	public string Id { get { return _sml._id; } }
	public CacheMission.MissionType Type { get { return _type; } }
	public string Objective { get { return _sml.objective; } }
	public string Category { get { return _sml.category; } }
	public string Description { get { return _sml.text; } }
	public MissionReward Reward { get { return _reward; } }
	public int QuestMinLvl { get { return _questMinLvl; } }
	public int CurrentAmount { get { return _currentAmmount; } }
	public int TotalRequired { get { return _sml.quantity; } }

	/// <summary>
	/// A mission with no start time has not been accepted yet.
	/// </summary>
	public CacheMission.MissionState State
	{
		get
		{
			if (_type == CacheMission.MissionType.None)
				return CacheMission.MissionState.CooldownMission;
			if (string.IsNullOrEmpty(_sml.startedTime))
				return CacheMission.MissionState.MissionReadyToAccept;
			if (_currentAmmount >= TotalRequired)
				return CacheMission.MissionState.Completed;
			return CacheMission.MissionState.MissionRunning;
		}
	}

	public virtual string Title { get { return _sml.text; } }

	public virtual GameObject GetIcon(MissionIconBank mib)
	{
		return null;
	}

	public virtual bool IsBattleValid(UpperTileInfo info)
	{
		return false;
	}

	public virtual MissionProgress GetProgression()
	{
		return new MissionProgress();
	}

	public void Accept()
	{
		_sml.startedTime = TimeUtil.DateTimeServerString(TimeUtil.GetCorrectedUTCNow());
	}

	public int DurationSeconds()
	{
		return (int)(TimeUtil.GetCorrectedUTCNow() - TimeUtil.ParseToDateTime(_sml.startedTime)).TotalSeconds;
	}

	/// <summary>
	/// Seconds until the mission, or the cooldown, ends; 0 when it has no end time.
	/// </summary>
	public int SecondsLeft()
	{
		string end = string.IsNullOrEmpty(_sml.endTime) ? _sml.expiration : _sml.endTime;
		if (string.IsNullOrEmpty(end))
			return 0;
		return (int)Math.Max(0, Math.Min(int.MaxValue, (TimeUtil.ParseToDateTime(end) - TimeUtil.GetCorrectedUTCNow()).TotalSeconds));
	}

	public void QuestStart()
	{
		_amountAtQuestStart = _currentAmmount;
	}

	public void RessetProgress()
	{
		_currentAmmount = _amountAtQuestStart;
	}

	/// <summary>
	/// Only running missions move, and never past the amount required.
	/// </summary>
	protected void IncreaseAmount(int amount)
	{
		if (State == CacheMission.MissionState.MissionRunning)
			_currentAmmount = Mathf.Min(_currentAmmount + amount, TotalRequired);
	}

	/// <summary>
	/// For objectives measured as a value reached (a level, honor, a capacity) rather than a count.
	/// </summary>
	protected void ReachAmount(int amount)
	{
		if (State == CacheMission.MissionState.MissionRunning)
			_currentAmmount = Mathf.Clamp(amount, _currentAmmount, TotalRequired);
	}

	/// <summary>
	/// True once, the first time the mission is seen complete.
	/// </summary>
	public bool TakeCompleteNotice()
	{
		if (_completeNotified || State != CacheMission.MissionState.Completed)
			return false;
		_completeNotified = true;
		return true;
	}

	/// <summary>
	/// The value a mission asks for, of whichever enum the mission reads; held and compared as its int.
	/// </summary>
	protected struct RequiredEnum
	{
		private int _value;

		private RequiredEnum(int value)
		{
			_value = value;
		}

		public static implicit operator int(RequiredEnum e) { return e._value; }
		public static implicit operator RequiredEnum(IngameMode e) { return new RequiredEnum((int)e); }
		public static implicit operator RequiredEnum(Stage e) { return new RequiredEnum((int)e); }
		public static implicit operator RequiredEnum(CharType e) { return new RequiredEnum((int)e); }
		public static implicit operator RequiredEnum(EnemyCharType e) { return new RequiredEnum((int)e); }
		public static implicit operator RequiredEnum(MissionPVPRaid.RaidResource e) { return new RequiredEnum((int)e); }
		public static explicit operator IngameMode(RequiredEnum e) { return (IngameMode)e._value; }
		public static explicit operator Stage(RequiredEnum e) { return (Stage)e._value; }
		public static explicit operator CharType(RequiredEnum e) { return (CharType)e._value; }
		public static explicit operator EnemyCharType(RequiredEnum e) { return (EnemyCharType)e._value; }
		public static explicit operator MissionPVPRaid.RaidResource(RequiredEnum e) { return (MissionPVPRaid.RaidResource)e._value; }
	}
}
