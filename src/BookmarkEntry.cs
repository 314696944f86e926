/*
 * Holds the display data for one bookmarked castle. It is built either from a server
 * SchemaBookmark or from an UpperTileInfoCastle plus a note.
 */
using UnityEngine;

public class BookmarkEntry
{
	public string id;
	public int silverSpoils;
	public int stoneSpoils;
	public IntVector2 position;
	public string note;
	public string name;
	public int honor;

	public BookmarkEntry(SchemaBookmark sb)
	{
		id = sb.targetId;

		// A null note is stored as an empty string, so note comparisons never see null from this
		// path.
		if (sb.note != null)
		{
			note = sb.note;
		}
		else
		{
			note = string.Empty;
		}

		position = new IntVector2(sb.x, sb.y);
		name = sb.username;

		// Spoils are the raidable share of each bank balance, minus the safe fraction of that
		// share, floored and never negative. For example, 10000 silver at a 0.2 raid percentage
		// gives 2000; a safeResources of 0.25 protects 500, leaving 1500.
		float raidableSilver = sb.bankBalances.silver * TBTable.Info.Pvp.GetMaxRaidedPercentage();
		float safeSilver = raidableSilver * sb.storageLimit.safeResources;
		silverSpoils = Mathf.FloorToInt(Mathf.Max(raidableSilver - safeSilver, 0f));

		float raidableStone = sb.bankBalances.stone * TBTable.Info.Pvp.GetMaxRaidedPercentage();
		float safeStone = raidableStone * sb.storageLimit.safeResources;
		stoneSpoils = Mathf.FloorToInt(Mathf.Max(raidableStone - safeStone, 0f));

		honor = HonorCalculator.GetBestPossibleResult(sb.honor, sb.honorBonus.honorExtraCredit);
	}

	/// <summary>
	/// Copies the id, name, position and spoils directly from the castle info. Honor is derived
	/// through HonorCalculator in the same way as the schema constructor.
	/// </summary>
	public BookmarkEntry(UpperTileInfoCastle castleInfo, string note)
	{
		id = castleInfo.Id;
		name = castleInfo.Name;
		honor = HonorCalculator.GetBestPossibleResult(castleInfo.HonorPoints, castleInfo.HonorCredit);
		this.note = note;
		position = castleInfo.position;
		silverSpoils = castleInfo.SilverSpoils;
		stoneSpoils = castleInfo.StoneSpoils;
	}
}
