/*
 * Shows the current season's winning guild: its crest, and its name on a banner whose center piece
 * stretches to fit the name. Start waits for the guild cache to hold a winner and then calls
 * Refresh, which can be called again later. Missing crest or name data is logged and falls back to
 * a hidden crest or an empty banner at minimum width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CurrentSeasonWinnerDisplay : MonoBehaviour
{
	[SerializeField]
	private GuildCrest _winnerGuildCrest;
	[SerializeField]
	private SpriteText _winnerGuildName;
	[SerializeField]
	private SimpleSprite _guildNameDisplayCenter;
	[SerializeField]
	private PackedSprite _guildNameDisplayLeft;
	[SerializeField]
	private PackedSprite _guildNameDisplayRight;
	[SerializeField]
	private float _guildNameWidthOffset;
	[SerializeField]
	private float _guildNameMinWidth;

	private IEnumerator Start()
	{
		// Waits one frame, then polls once per frame until a winner is cached.
		yield return null;

		// Wait for guild cache to receive data...
		while(CacheGuildInternal.CurrentSeasonWinner == null)
		{
			yield return null;
		}

		this.Refresh();
	}

	public void Refresh()
	{
		if(CacheGuildInternal.CurrentSeasonWinner != null)
		{
			SetupGuildCrest(CacheGuildInternal.CurrentSeasonWinner.crest);
			SetupGuildNameDisplay(CacheGuildInternal.CurrentSeasonWinner.guildName);
		}
	}

	private void SetupGuildCrest(CrestDescription crest)
	{
		if(crest != null)
		{
			_winnerGuildCrest.Setup(crest);
		}
		else
		{
			_winnerGuildCrest.Hide();
			Debug.LogWarning("Missing current season winner crest data.", this.gameObject);
		}
	}

	private void SetupGuildNameDisplay(string guildName)
	{
		if(string.IsNullOrEmpty(guildName) == false)
		{
			_winnerGuildName.Text = guildName;

			// Name width plus padding, but never less than our min width.
			float width = _winnerGuildName.TotalWidth + _guildNameWidthOffset;
			// For example, a name 120 wide with an offset of 20 and a minimum of 200 gives 140,
			// which is raised to 200.
			if(width < _guildNameMinWidth)
			{
				width = _guildNameMinWidth;
			}

			SetDisplaySize(width); 
		}
		else
		{
			_winnerGuildName.Text = string.Empty;
			SetDisplaySize(_guildNameMinWidth);
			Debug.LogWarning("Missing current season winner guild name.", this.gameObject);
		}
	}
	
	private void SetDisplaySize(float size)
	{
		// The end caps sit just outside the center piece: each is placed half the center width
		// plus half its own width from the middle.
		_guildNameDisplayCenter.SetSize(size, _guildNameDisplayCenter.height);
		float halfSize = size/2;
		Hierarchy.LocalPositionX(_guildNameDisplayLeft.transform, -halfSize - (_guildNameDisplayLeft.width/2));
		Hierarchy.LocalPositionX(_guildNameDisplayRight.transform, halfSize + (_guildNameDisplayRight.width/2));
	}
}
