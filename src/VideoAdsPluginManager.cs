/*
 * A lazily created singleton that chooses which video-ad provider backs rewarded videos. Init
 * reads the provider list from TBTable; each SwitchService call clears Player and starts a
 * coroutine on GameManager that creates and initializes the next provider in list order. When the
 * list runs out, it waits a cooldown and starts again from the first entry. Providers call
 * SwitchService through OnPluginFallback when no video is available.
 */
using UnityEngine;
using System.Collections;

public class VideoAdsPluginManager
{
    private const int COOLDOWN_IN_SECONDS = 10;

    private int     _nextServiceIndex;
    /// <summary>
    /// Number of configured providers, set in Init; 0 when the table lists none.
    /// </summary>
    private int     MAX_SERVICES;
    /// <summary>
    /// True during the cooldown wait; switch calls made then exit without choosing a provider, so
    /// Player stays null.
    /// </summary>
    private bool    _isInCooldown;

    public VideoRewardsPlayer Player { get; private set; }
    public string VideoAdServiceName { get; set; }

    private static  VideoAdsPluginManager   _instance  = null;

    public static VideoAdsPluginManager Instance
	{
		get 
		{
			if (_instance == null)
			{
				_instance = new VideoAdsPluginManager();
                _instance.VideoAdServiceName = "None";
			}
			return _instance;
		}
	}
	
	private VideoAdsPluginManager()
	{
	}

    public void Init()
    {
        _nextServiceIndex = 0;
        
        if (TBTable.Info.VideoAdsServices != null)
        {
            MAX_SERVICES = TBTable.Info.VideoAdsServices.Length;
        }
        else
        {
            MAX_SERVICES = 0;
        }

        // Resets the rotation to the first provider and starts it.
        SwitchService();
    }

	public bool IsPluginLoaded()
	{
        return Player != null && Player.IsVideoAvailable();
    }
	
	public void SwitchService()
	{
        // Cleared first so callers see no provider until the coroutine assigns one.
        Player = null;
        VideoAdServiceName = "None";
        GameManager.Instance.StartCoroutine(SwitchServiceCoroutine());
	}

    private IEnumerator SwitchServiceCoroutine()
    {
        //SwitchService should not be called again if the service is already in cooldown.
        if (_isInCooldown)
        {
            yield break;
        }

        // With 3 providers, the fourth switch waits 10 seconds and then starts over at index 0.
        if (_nextServiceIndex >= MAX_SERVICES)
        {
            _isInCooldown = true;
            yield return new WaitForSeconds(COOLDOWN_IN_SECONDS);
            _isInCooldown = false;
            _nextServiceIndex = 0;
        }

        // False only when no providers are configured, which leaves Player null.
        if (_nextServiceIndex < MAX_SERVICES)
        {
            SchemaTBTableVideoAds service = TBTable.Info.VideoAdsServices[_nextServiceIndex];
            _nextServiceIndex++;

            switch (service)
            {
                case SchemaTBTableVideoAds.AppLovin:
                    VideoAdServiceName = "AppLovin";
                    Player = new AppLovinPlayer();
                    break;
                case SchemaTBTableVideoAds.AdColony:
                    VideoAdServiceName = "AdColony";
                    Player = new AdColonyPlayer();
                    break;
                case SchemaTBTableVideoAds.Flurry:
                    VideoAdServiceName = "Flurry";
                    Player = new FlurryAdsPlayer();
                    break;
                // Unknown entries leave Player null, but the index has already moved on, so the
                // next switch tries the following entry.
                default:
                    break;
            }
            
            if (Player != null)
            {
                // Waits for the provider's own Init coroutine to finish.
                yield return GameManager.Instance.StartCoroutine(Player.Init());
            }
        }
    }
}
