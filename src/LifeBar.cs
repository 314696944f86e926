using UnityEngine;

/// <summary>
/// Bar over a target: the front sprite shows life against max life, the healable sprite the part
/// that can still be healed back. Shown only while the target is hurt, or while forced.
/// </summary>
public class LifeBar : GenericBar
{
	public PackedSprite healableSprite;

	private Targetable _owner;

	public bool Force { get; set; }

	public void Setup(Targetable owner)
	{
		_owner = owner;
		// Layers 10 and 18 are the enemy body and enemy building layers.
		int layer = owner.gameObject.layer;
		SetColor((layer == 10 || layer == 18) ? BattleColorPalette.enemyLifeBar : BattleColorPalette.heroLifeBar);
		LateUpdate();
	}

	private void LateUpdate()
	{
		if (_owner == null)
		{
			return;
		}
		float maxLife = _owner.GetMaxLife();
		float life = (maxLife > 0f) ? (_owner.GetCurrentLife() / maxLife) : 0f;
		bool visible = !_owner.IsDead() && (Force || life < 1f);
		SetAllRenderersEnabled(visible);
		if (healableSprite != null)
		{
			healableSprite.renderer.enabled = visible;
		}
		if (!visible)
		{
			return;
		}
		SetPercentage(life);
		if (healableSprite != null && barWidth > 0f)
		{
			float healable = (maxLife > 0f) ? (_owner.GetCurrentHealableLife() / maxLife) : 0f;
			healableSprite.SetSize(barWidth * Mathf.Clamp01(healable), barHeight);
		}
	}
}
