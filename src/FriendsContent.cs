/*
 * Base class for the friends tab contents; Init stores the owning tab for use by subclasses.
 */
using UnityEngine;

public abstract class FriendsContent : MonoBehaviour
{
	protected FriendsRankingTab _friendsContentController;
		
	public virtual void Init(FriendsRankingTab friendsContentController)
	{
		_friendsContentController = friendsContentController;
	}
}
