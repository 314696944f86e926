/*
 * Hosts the friends tab's content and its busy indicator. Show marks the tab busy and destroys any
 * previous content. It then creates the logged-on or logged-off prefab depending on the Facebook
 * login state and calls its Init, which is what clears the busy flag. Init must run before Show so
 * that RankingPopup and the indicator are set.
 */
using UnityEngine;

public class FriendsRankingTab : MonoBehaviour
{
	public GameObject _friendsContentLoggedOnPrefab;
	public GameObject _friendsContentLoggedOffPrefab;

	private FriendsContent _friendsContent;
	private GameObject _activityIndicator;
	
	public RankingPopup RankingPopup { get; private set; }
	
	public bool IsBusy { get; private set; }

	public void Init(RankingPopup rankingPopup, GameObject activityIndicator)
	{
		RankingPopup = rankingPopup;
		
		_activityIndicator = activityIndicator;
		
		SetBusy(false);
	}

	public void Show()
    {
		SetBusy(true);
		ChangeContent();
	}

	public void Hide()
    {
		if(_friendsContent != null)
        {
			Destroy(_friendsContent.gameObject);
		}
	}
	
	public void SetBusy(bool isBusy)
	{
		IsBusy = isBusy;
		Hierarchy.EnsureGameObjectActivity(_activityIndicator, isBusy);
	}

	private void ChangeContent()
    {
		if(_friendsContent != null)
        {
			Destroy(_friendsContent.gameObject);
		}

		GameObject content = FBManager.IsLoggedAndAuthenticated ? _friendsContentLoggedOnPrefab : _friendsContentLoggedOffPrefab;
		GameObject newContent = (GameObject)Instantiate(content);
		Hierarchy.ParentToAndResetLocals(newContent.transform, transform);
		_friendsContent = newContent.GetComponent<FriendsContent>();
		_friendsContent.Init(this);
	}
}
