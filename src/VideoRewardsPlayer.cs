/*
 * Base for a video-ad provider: subclasses implement init, caching, playback and availability.
 * OnVideoBegan fades out music, pauses sound effects and sets IsVideoPlaying; OnVideoDismissed
 * reverses all three; OnPluginFallback asks the manager to move to the next provider.
 */
using UnityEngine;
using System.Collections;

public abstract class VideoRewardsPlayer
{
    private const float BGM_FADE_TIME = 1f;
	
    public bool IsVideoPlaying { get; private set; }

    public VideoRewardsPlayer()
    {
		IsVideoPlaying = false;
    }

    public abstract IEnumerator Init();

	public abstract void CacheVideo();

    public abstract void PlayVideo();

	public abstract bool IsVideoAvailable();

	public virtual void OnPluginFallback()
	{
		VideoAdsPluginManager.Instance.SwitchService();
	}

    public virtual void OnVideoBegan()
    {
		SoundManager soundManager = SoundManager.Instance;
		soundManager.StopBGM(BGM_FADE_TIME);
		soundManager.PauseAllSFX();
		IsVideoPlaying = true;
    }

    public virtual void OnVideoDismissed()
    {
		SoundManager soundManager = SoundManager.Instance;
		soundManager.ResumeBGM(BGM_FADE_TIME);
		soundManager.ResumeAllSFX();
		IsVideoPlaying = false;
    }
}
