/*
 * Plays a construction effect over the building sprite during tower research.
 * StartConstructionEffect creates the effect at the current progress. Update then feeds it the
 * latest progress each frame until it reports finished, and destroys it.
 */
using UnityEngine;

public class TowerBuildingController : MonoBehaviour
{
	public float constructionAnimationMainSpriteTruncate = 0.95f;
	
	public GameObject buildingSprite;

	public ConstructionEffectControllerBuilding constructionAnimationPrefab;
	public Transform constructionAnimationAnchor;
	private bool showEffect = false;

	private ConstructionEffectControllerBase constructionEffect;

	public void StartConstructionEffect()
	{
		float progress = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Tower).GetUpgradePercentage();
		// A progress of 0 is treated as complete (1.0), here and in Update.
		if (progress == 0) progress = 1.0f;
		
		showEffect = true;

		var newConstAnim = Instantiate(constructionAnimationPrefab) as ConstructionEffectControllerBuilding;
		newConstAnim.SetupFromProgress(constructionAnimationAnchor, progress, buildingSprite, null, constructionAnimationMainSpriteTruncate);
		constructionEffect = newConstAnim;
	}

	private void Update()
	{
		if(showEffect == false) return;

		float progress = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Tower).GetUpgradePercentage();
		if (progress == 0) progress = 1.0f;

		constructionEffect.UpdateTargetProgression(progress);

		if(constructionEffect.IsFinished())
		{
			Destroy(constructionEffect.gameObject);
			showEffect = false;
		}
	}
}
