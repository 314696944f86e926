/*
 * Shows guild season reports in a pooled scroll list, one row per cached report, each pairing a
 * member from the members tab with the report matching its player id.
 */
using UnityEngine;
using System;
public class SeasonReportTab : MonoBehaviour
{
	public UIPoolScrollList _scrollList;
	
	System.Action<GuildMember, Vector3> EventPlayerChecked;
	MembersTab _memberTab;
	
	public void Init( Action<GuildMember, Vector3> eventPlayerChecked, MembersTab memberTab )
	{
		EventPlayerChecked = eventPlayerChecked;
		_memberTab = memberTab;
		
		_scrollList.ClearList(true);
		
		if(CacheGuildInternal.SeasonReport != null && CacheGuildInternal.SeasonReport.Length > 0)
		{
			_scrollList.EventFillData = FillScrollList;
			_scrollList.Init( CacheGuildInternal.SeasonReport.Length );
			_scrollList.RefreshListItems( );
		}
		// The tab always starts hidden; Show displays it.
		Hide();
	}	
	
	public void Show( )
	{
		gameObject.SetActiveRecursively(true);
	}
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	void FillScrollList(IUIListObject obj, int index)
	{
		var cell = obj.gameObject.GetComponent<SeasonReportContent>();
		if(index < CacheGuildInternal.SeasonReport.Length) {
			var info = _memberTab.GetMember(index);			
			// Rows follow the members tab's order; if no report matches, Array.Find yields the
			// default value.
			var sr = Array.Find(CacheGuildInternal.SeasonReport, inf => inf.player._id.Equals( info.playerId ));
			cell.Init(sr, info, EventPlayerChecked);
		}
	}
}
