/*
 * Hero-training variant of the ongoing-upgrade HUD. Init shows the training hero's character icon
 * when a hero is training, then displays the panel. Update refreshes the bar from the training
 * info and hides the panel once no hero is training. When the progress ratio reaches 1, Update
 * starts a coroutine that queues a natural-completion request. Hurry queues a paid completion for
 * the training hero.
 */
using UnityEngine;
using System.Collections;

public class UpgradeTrainHeroOngoing : UpgradeOngoingHUD 
{
	public void Init(System.Action<UpgradeOngoingHUD> OnFinished)
	{
		Type = UpgradeOngoingType.TrainHero;
		EventOnFinished = OnFinished;

		// Without training info the icon is left unset but the panel still shows, and the next
		// Update then hides it.
		if( CacheTrainHeroInfo.GetTrainHeroInfo() != null && CacheTrainHeroInfo.GetTrainHeroInfo().IsAnyHeroTraining() )
		{
			InitIcon(IconBankManager.Instance.GetCharacterIcon(CacheTrainHeroInfo.GetTrainHeroInfo().CharType, false));
		}

		Show();
        // The flag is reset on each Init so a new training session can send its own completion
        // request.
        _levelUpRequestInProgress = false;
	}

    private bool _levelUpRequestInProgress;

	protected override void Update()
	{
		base.Update();

		if (CentralCache.HasLoaded() && Displayed)
		{
			TrainHeroInfo info = CacheTrainHeroInfo.GetTrainHeroInfo();
            if (info != null && info.IsAnyHeroTraining())
			{
                int secondsToLevelUp = 0;
                float ratio = 0;
				info.GetUpgradeTimeRemainingAndPercentage(out secondsToLevelUp, out ratio);
				UpdateBarAndLabels(string.Empty, ratio, secondsToLevelUp);

				// The flag allows one natural completion request per Init; it stays set after the
				// request ends, so a failure is only logged.
				if (!_levelUpRequestInProgress && ratio >= 1)
                {
                    // Completing the training as soon as it naturally ends keeps the player from
                    // getting stuck on a barbarian or PvP-version popup.
                    _levelUpRequestInProgress = true;
                    // we need to complete this request per the design request to avoid the player getting
                    // hung up with a barbarian/pvp-version popup
                    StartCoroutine(CompleteNaturalTraining());
                }
			}
			else
			{
				Hide();
			}
		}
	}

	protected override void Hurry()
	{
		CompleteHurryHeroTrainingRequest request = new CompleteHurryHeroTrainingRequest(CacheTrainHeroInfo.GetTrainHeroInfo().charId, _hurryPrice);
		RequestQueue.Instance.Add( request );
	}

	protected override BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup
	{
		get
		{
			return BuildingType.Armory;
		}
	}

    private IEnumerator CompleteNaturalTraining()
    {
        CompleteNaturalHeroTrainingRequest request = new CompleteNaturalHeroTrainingRequest();
        RequestQueue.Instance.Add(request);

        // The coroutine waits on the request's own completion routine before checking the result.
        yield return StartCoroutine(request.WaitForCompletion());

        if (!request.WasSuccessful())
        {
            Debug.LogWarning("Natural Training failed!");
        }
    }

}
