using System;
using UnityEngine;

/// <summary>
/// Training state of one hero; a hero counts as training exactly while _charInfo is set.
/// </summary>
public class TrainHeroInfo
{
	public DateTime startedAt;
	public string charId;
	public int charLevel;

	private SchemaCharacter.InternalCharInfo _charInfo = null;

	public CharType CharType
	{
		get { return _charInfo.charType; }
	}

	public void Start(string charId)
	{
		this.charId = charId;
		_charInfo = CacheTeamInfo.GetCharInfoById(this.charId);
		// Training starts from zero XP progress.
		_charInfo.xpRatio = 0;
		startedAt = TimeUtil.GetCorrectedUTCNow();

		Reload();
	}

	/// <summary>
	/// Call this function to refresh the internal hero information after being unpickled.
	/// </summary>
	public void Reload()
	{
		// Rebuilds the cached info from charId after loading; an empty charId leaves no hero
		// training.
		if (_charInfo == null)
		{
			if (!string.IsNullOrEmpty(charId))
			{
				_charInfo = CacheTeamInfo.GetCharInfoById(charId);
			}
			else
			{
				return;
			}
		}
	}

	public void GetUpgradeTimeRemainingAndPercentage(out int time, out float percentage)
	{
		int seconds = SchemaTBTableTrainHero.GetTimeInSeconds(_charInfo.level);

		percentage = GetUpgradePercentage(seconds);

		time = 0;
		// A negative time from the table means no timed training; the remaining time then stays 0.
		if ( seconds > -1 )
		{
			// E.g. 600 seconds at 0.25 done leaves ceil(600*0.75) = 450 seconds.
			time = Mathf.CeilToInt(seconds * (1f - percentage));
		}
	}

	public int GetTimeToCompleteInSeconds()
	{
		// Calculate the time to complete
		int seconds = 0;
		float percentage = 0;
		GetUpgradeTimeRemainingAndPercentage(out seconds, out percentage);
		
		return seconds;
	}

	public bool IsHeroTraining( CharType charType )
	{
		bool result = false;
		
		if(IsAnyHeroTraining())
		{
			SchemaCharacter.InternalCharInfo info = CacheTeamInfo.GetCharInfoById(charId);			
		
			result = (info.charType == charType);
		}

		return result;
	}

	/// <summary>
	/// Gets whether a hero is currently training or not.
	/// </summary>
	/// <returns>Whether a hero is currently training or not.</returns>
	public bool IsAnyHeroTraining()
	{
		return _charInfo != null;
	}

	/// <summary>
	/// Finishes training the current hero.
	/// </summary>
	public void Complete()
	{
		// Raises the hero one level and passes 0 as the third argument.
		CacheTeamInfo.SetCharLevel( charId, _charInfo.level + 1, 0);
	}

	private float GetUpgradePercentage(int nextUpgradeTimeInSeconds)
	{
		// Elapsed over total, capped at 1 once the time is up; it is negative if
		// the clock is earlier than startedAt.
		return Mathf.Min( 1f, (float)( (TimeUtil.GetCorrectedUTCNow() - startedAt).TotalSeconds / nextUpgradeTimeInSeconds ) );
	}
}
