using UnityEngine;

/// <summary>
/// Banner prefabs of the themed seasons, one entry per Weather value (indexed by it). Each call makes
/// a new copy that the caller owns.
/// </summary>
public class BannerBankManager : MonoBehaviour
{
	private static BannerBankManager _instance = null;

	public GameObject[] _themedSeasonBanners;
	public GameObject[] _themedSeasonSetBanners;

	public static BannerBankManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(BannerBankManager)) as BannerBankManager;
			}
			return _instance;
		}
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public GameObject GetThemedSeasonBanner(Weather weather)
	{
		return Instantiate(_themedSeasonBanners[(int)weather]) as GameObject;
	}

	public GameObject GetThemedSeasonSetBanner(Weather weather)
	{
		return Instantiate(_themedSeasonSetBanners[(int)weather]) as GameObject;
	}
}
