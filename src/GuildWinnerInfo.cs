/*
 * Fills six gold labels from one guild rank: labels 0 to 4 take the gold of member ranks 1 to 5,
 * and label 5 takes the rank's total gold.
 */
using UnityEngine;

public class GuildWinnerInfo : MonoBehaviour
{
	/// <summary>
	/// Needs at least six labels, in that order.
	/// </summary>
	public SpriteText[]		_goldValueLabel;

	public void Init (SchemaTBTableGuild.GuildRank guildRank)
	{
		_goldValueLabel[0].Text = guildRank.MemberRank1.gold.ToString();
		_goldValueLabel[1].Text = guildRank.MemberRank2.gold.ToString();
		_goldValueLabel[2].Text = guildRank.MemberRank3.gold.ToString();
		_goldValueLabel[3].Text = guildRank.MemberRank4.gold.ToString();
		_goldValueLabel[4].Text = guildRank.MemberRank5.gold.ToString();

		_goldValueLabel[5].Text = guildRank.TotalGold.ToString();
	}
}
