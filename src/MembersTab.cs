/*
 * Builds one ordered member list for a guild's members tab and feeds it to a pooled scroll list.
 * Init gathers the leader, guardians and ordinaries and sorts them by honor. The list then calls
 * OnFillCardData for each row it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MembersTab : MonoBehaviour
{
	public UIPoolScrollList		_scrollList;

	private GuildMember[]		_members;

	private System.Action<GuildMember, Vector3>		EventPlayerChecked;

	private string				_guildId;
	private CrestDescription	_guildCrest;

	public void Init(System.Action<GuildMember, Vector3> eventPlayerChecked, GuildDetailedInfo info)
	{
		_guildId = info.id;
		_guildCrest = info.crest;

		List<GuildMember> members = new List<GuildMember>();
		
		if(info.leader != null)
		{
			members.Add(info.leader);
		}
		
		if(info.guardians != null && info.guardians.Length > 0)
		{
			members.AddRange(info.guardians);
		}
		
		if(info.ordinaries != null && info.ordinaries.Length > 0)
		{
			members.AddRange(info.ordinaries);
		}

		EventPlayerChecked = eventPlayerChecked;

		_scrollList.ClearList();

		_scrollList.EventFillData = OnFillCardData;
		
		// Sorting by honor, highest first, replaces the leader-guardian-ordinary order.
		// OrderByDescending is stable, so members with equal honor keep that order.
		_members = members.OrderByDescending(member => member.honor).ToArray();
		if(members != null)
		{
			_scrollList.Init(_members.Length);
			_scrollList.RefreshListItems();
		}

		// Init leaves the tab hidden; Show must be called to display it.
		Hide();
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	private void OnFillCardData(IUIListObject itemObject, int itemIndex)
	{
		GuildMemberContent itemContent = itemObject.gameObject.GetComponent<GuildMemberContent>();
		// Rows past the member count are left untouched.
		if(itemIndex < _members.Length)
		{
			// Rank is itemIndex + 1. The bool is true when the viewer is not in this guild.
			itemContent.Init(EventPlayerChecked, _members[itemIndex], itemIndex + 1, !(CacheGuild.IsInGuild() && CacheGuild.PlayerGuild.id == _guildId), _guildCrest);
		}
	}

	public GuildMember GetMember(int index)
	{
		return _members[index];
	}
}
