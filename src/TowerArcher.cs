using UnityEngine;

/// <summary>
/// Defender standing on a castle tower: it never walks or falls, picks the closest enemy and shoots.
/// </summary>
public class TowerArcher : Hero
{
	/// <summary>
	/// pacifist leaves it as home-castle decoration; isEnemy puts it on the defending side of a raid.
	/// </summary>
	public void Init(CharInformation charInformation, bool pacifist, bool isEnemy)
	{
		InitHero(charInformation, null, pacifist, SchemaMercenary.SourceType.None, true, false);
		if (isEnemy)
		{
			SetAsEnemy();
		}
	}

	public void Scale(float scale)
	{
		base.transform.localScale = Vector3.one * scale;
	}

	protected override void InitializeActions()
	{
		base.gameObject.layer = isEnemy ? 10 : 8;
		radar = new Radar(this, 0.3f);
		if (_pacifist)
		{
			radar.IsBlind = true;
		}
		TowerArcherBehaviour behaviour = base.gameObject.AddComponent<TowerArcherBehaviour>();
		mind = behaviour;
		behaviour.CreateBehaves();
	}
}
