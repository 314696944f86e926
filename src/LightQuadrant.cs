/*
 * Holds one map quadrant's grid of tile contents plus the quests and castles placed on it, filled
 * from a server response. The grid is indexed contents[y][x] in local coordinates with a one-tile
 * margin: only entries whose local position lies within 1..width-2 and 1..height-2 are placed.
 * Update re-syncs quests by dropping ones that are absent or expired in the news and adding new
 * ones, then updates castles in place, then stamps the time that DataAge measures from. The grid
 * and the two dictionaries share entries: adding writes both, and RemoveQuestById clears both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightQuadrant
{
	/// <summary>
	/// Ticks of DateTime.UtcNow at the last Update; it stays zero until one runs.
	/// </summary>
	public long retrievalTime;
	public int baseX; // the first point in this quadrant, included
	public int baseY;
	public int width; // with full margins
	public int height;
	public CompleteTile.Contents[][] contents;
	
	private Dictionary<string, UpperTileInfoQuest> quests;
	private Dictionary<string, UpperTileInfoCastle> castles;
	/// <summary>
	/// Response given at construction; UpdateQuests() re-reads its quests, not those passed to
	/// later Update calls.
	/// </summary>
	private LightQuadrantRequest.Response lightQuadrantRequestResponse;
	
	public LightQuadrant(LightQuadrantRequest.Response lightQuadrantRequestResponse, int baseX, int baseY, int width, int height)
	{
		this.lightQuadrantRequestResponse = lightQuadrantRequestResponse;
		this.baseX = baseX;
		this.baseY = baseY;
		this.width = width;
		this.height = height;
		contents = new CompleteTile.Contents[height][];
		for (int y = 0 ; y < height ; ++y)
		{
			contents[y] = new CompleteTile.Contents[width];
			for (int x = 0 ; x < width ; ++x)
			{
				contents[y][x] = null; // it isn't needed, initialized to null by default, it's just for more clarity
			}
		}
		
		quests = new Dictionary<string, UpperTileInfoQuest>();
		castles = new Dictionary<string, UpperTileInfoCastle>();

		// A null response leaves an empty quadrant with retrievalTime still zero.
		if(this.lightQuadrantRequestResponse!=null){
			Update(this.lightQuadrantRequestResponse);
		}
	}
	
	public Dictionary<string, UpperTileInfoQuest> Quests
	{
		get { return quests; }
	}
	public Dictionary<string, UpperTileInfoCastle> Castles
	{
		get { return castles; }
	}
	
	public int CoreWidth
	{
		// Core excludes one margin tile on each side; width 12 gives 10 core columns, local x 1
		// through 10.
		get { return width - 2; }
	}
	
	public int CoreHeight
	{
		get { return height - 2; }
	}
	
	public int CoreBaseX { get { return 1; } }
	public int CoreBaseY { get { return 1; } }
	public int CoreLimitX { get { return width - 1; } }
	public int CoreLimitY { get { return height - 1; } }
	
	private void SetRetrievalTimeToNow()
	{
		retrievalTime = System.DateTime.UtcNow.Ticks;
	}
	
	public float DataAge
	{
		// Seconds since the last Update; while retrievalTime is zero this counts from year 1, so
		// it is very large.
		get { return (float)(System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - retrievalTime)).TotalSeconds; }
	}
	
	public void Update(LightQuadrantRequest.Response news)
    {
		UpdateQuests(news.quests);
		UpdateCastles(news.castles, news.guilds);
		SetRetrievalTimeToNow();
    }

	public void UpdateQuests()
	{
		// Only the dictionary is reset; grid cells are overwritten for quests added again and
		// otherwise left as they were.
		quests = new Dictionary<string, UpperTileInfoQuest>();
		UpdateQuests(lightQuadrantRequestResponse.quests);
	}
	
	private void UpdateQuests(LightQuadrantRequest.Response.Quest[] newQuests)
	{
		// Three passes: collect ids of unexpired incoming quests, remove known quests not in that
		// set (ids are gathered first because quests cannot change while its Keys are enumerated),
		// then add unexpired quests not yet known.
		HashSet<string> nonExpiratedNewQuestIds = new HashSet<string>();
		List<string> questIdsToRemove = new List<string>();
		foreach (var q in newQuests)
		{
			if (!q.IsExpirated())
			{
				nonExpiratedNewQuestIds.Add(q._id);
			}
		}
		foreach(var questId in quests.Keys)
		{
			if (!nonExpiratedNewQuestIds.Contains(questId))
			{
				questIdsToRemove.Add(questId);
			}
		}
		foreach (var questId in questIdsToRemove)
		{
			RemoveQuestById(questId);
		}
		
		foreach (var q in newQuests)
		{
			// Quests already known keep their existing object; their fields are not refreshed from
			// the news.
			if (!quests.ContainsKey(q._id) && nonExpiratedNewQuestIds.Contains(q._id))
			{
				AddQuest(q);
			}
		}
	}
	
	private void AddQuest(LightQuadrantRequest.Response.Quest q)
	{
		// World to local coordinates: baseX 100 and q.x 105 give local 5, placed only if 1 <= 5 <=
		// width-2.
		int questX = q.x - baseX;
        int questY = q.y - baseY;
        if (!(questX < CoreBaseX || questX >= CoreLimitX || questY < CoreBaseY || questY >= CoreLimitY))
		{
			// Equals the world position (q.x, q.y), which RemoveQuestById later converts back to a
			// grid cell.
			IntVector2 xy = new IntVector2(questX + baseX, questY + baseY);
			UpperTileInfoQuest quest = new UpperTileInfoQuest(q._id, q.level, q.stage, q.mode, xy, q.expireIn);			
			contents[questY][questX] = new CompleteTile.Contents(UpperTile.Quest, 0, quest);
			
			quests[q._id] = quest;
		}
	}
	
	public void RemoveQuestById(string id)
	{
		UpperTileInfoQuest quest;
		if (quests.TryGetValue(id, out quest))
		{
			quests.Remove(id);
			// Position is in world coordinates, so subtracting the base finds the cell AddQuest
			// wrote.
			contents[quest.Position.y - baseY][quest.Position.x - baseX] = null;
		}
	}
	
	public List<string> GetKnownQuestIds()
	{
		return new List<string>(quests.Keys);
	}

	private void UpdateCastles(LightQuadrantRequest.Response.Castle[] newCastles, GuildBasicInfo[] guilds)
	{
		// Indexes guilds by id so each castle resolves its guild in one lookup; a later duplicate
		// id overwrites an earlier one.
		Dictionary<string, GuildBasicInfo> guildsDictionary = new Dictionary<string, GuildBasicInfo>();
		if (guilds != null)
		{
			foreach (var guild in guilds)
			{
				guildsDictionary[guild._id] = guild;
			}
		}
		
		// update fields of new castles, or add new entries without invalidating references to existing castles
		foreach (var c in newCastles)
		{
			GuildBasicInfo guild = null;
			if (c.guild != null && c.guild.id != null)
			{
				// Guild stays null when the id is missing from the response's guild list.
				guildsDictionary.TryGetValue(c.guild.id, out guild);
			}
			
			// Castles are only added or refreshed here; ones absent from the news stay in the
			// quadrant.
			if (!castles.ContainsKey(c._id))
			{
				AddCastle(c, guild);
			}
			else
			{
				UpdateCastle(c, guild);
			}
		}
	}
	
	private void AddCastle(LightQuadrantRequest.Response.Castle c, GuildBasicInfo guild)
	{
		int castleX = c.x - baseX;
        int castleY = c.y - baseY;
        if (!(castleX < CoreBaseX || castleX >= CoreLimitX || castleY < CoreBaseY || castleY >= CoreLimitY))
		{
			UpperTileInfoCastle castle = new UpperTileInfoCastle(c, guild);
			
			// Player level divided by 4 gives a 0..9 tile variant: level 22 gives 5, level 50
			// gives 9.
			int level = Mathf.Clamp(c.playerLevel.level / 4, 0, 9);
			if (castle.HasValidPeaceTreaty() && castle.PeaceTreatyReason == PeaceTreatyReason.Defeat)
			{
				// Castles under a defeat peace treaty use a 0..2 ruin variant: levels 0-3 give 0,
				// 4-6 give 1, 7-9 give 2.
				int type = 0;
				if (level <= 3)
				{
					type = 0;
				}
				else if (level <= 6)
				{
					type = 1;
				}
				else
				{
					type = 2;
				}
				contents[castleY][castleX] = new CompleteTile.Contents(UpperTile.CastleDestroyed, type, castle);
			}
			else
			{
				contents[castleY][castleX] = new CompleteTile.Contents(UpperTile.Castle, level, castle);
			}
			
			// Castles outside the core are skipped entirely, so each later Update tries to add
			// them again.
			castles[c._id] = castle;
		}
	}
	
	private void UpdateCastle(LightQuadrantRequest.Response.Castle castle, GuildBasicInfo guild)
	{
		UpperTileInfoCastle oldCastle = castles[castle._id];
		// Reinitialises the existing object so references held elsewhere stay valid; the grid tile
		// variant chosen by AddCastle is not recomputed.
		oldCastle.Reinit(castle, guild);
	}

	public CompleteTile.Contents GetContentsAtTile(int x, int y)
    {
	   // x and y are core-relative: (0,0) reads grid cell (1,1), the first non-margin tile.
	   return contents[CoreBaseY + y][CoreBaseX + x];
    }
	
	public CompleteTile.Contents GetContentsAtWorldXY(IntVector2 worldPos)
	{
		int x = worldPos.x - baseX;
        int y = worldPos.y - baseY;
        // No bounds check: a world position outside this quadrant's grid throws
        // IndexOutOfRangeException.
        return contents[y][x];
	}
}
