/*
 * Panel for collecting invitation rewards. It shows the progress bar and the next reward, and
 * enables Collect only when a reward is available. Pressing Collect queues a collect request and
 * waits for it; on success it plays every collect effect and refreshes the panel from the cache.
 */
using UnityEngine;
using System.Collections;

public class InviteFriendsRewards : MonoBehaviour
{
	public UIButton _collectButton;
	public ParticleSystem[] _collectEffects;
	public SpriteText _rewardLabel;
	public InvitationsProgressBar _progressBar;
	
	public int[] DEBUG_CollectedIndices;
	public int DEBUG_InvitationsCount;

	void Start()
	{
		_collectButton.scriptWithMethodToInvoke = this;
		_collectButton.methodToInvoke = "OnCollectButton";
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		_progressBar.Setup();
		_rewardLabel.Text = string.Format("{0}", CacheInvitationRewards.NextReward);
		_collectButton.controlIsEnabled = CacheInvitationRewards.IsRewardAvailable;
	}

	private void OnCollectButton()
	{
		StartCoroutine(CollectRewardCoroutine());
	}

	private IEnumerator CollectRewardCoroutine()
	{
		CollectPrizeRequest request = new CollectPrizeRequest();
		RequestQueue.Instance.Add(request);
		
		yield return StartCoroutine(request.WaitForCompletion());
		
		// On failure nothing is refreshed, so the button keeps its previous state.
		if(request.WasSuccessful())
		{
			PlayEffects();
			UpdateInfo();
		}
	}
	
	private void PlayEffects()
	{
		foreach (ParticleSystem effect in _collectEffects) 
		{
			effect.Play();
		}
	}
}
