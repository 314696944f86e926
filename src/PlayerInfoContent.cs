/*
 * Carries a player's castle summary through chat as JSON and shows it as a card.
 * PlayerCastleToString packs id, name, castle position and a values array of honor, silver spoils
 * and stone spoils. Init reads it back, shows the numbers, colours the name by honor title and
 * exposes Id and CastlePosition, which ChatContent passes to ChatManager when this card is tapped.
 */
using UnityEngine;
using JsonFx.Json;

public class PlayerInfoContent : MonoBehaviour {

	/// <summary>
	/// Local tap rect; RegularMessageContent scales it by lossyScale.x and offsets it by this
	/// object's world position for hit tests, and uses its height to stack the layout.
	/// </summary>
	public Rect _areaContent;

	public string Name {get; protected set;}
	public string Id {get; protected set;}
	public IntVector2 CastlePosition {get; protected set;}

	public SpriteText _playerNameLabel;
	public SpriteText _honorValueLabel;
	public SpriteText _silverValueLabel;
	public SpriteText _stoneValueLabel;
	
	public static string PlayerCastleToString(UpperTileInfoCastle tileInfo) {
		PlayerInfo itemParser = new PlayerInfo();
		itemParser.id = tileInfo.Id;
		itemParser.name = tileInfo.Name;
		itemParser.castlePos = tileInfo.Position;
		// Honor is the best possible result HonorCalculator gives from points and credit, not the
		// raw points.
		int honorPoints = HonorCalculator.GetBestPossibleResult(tileInfo.HonorPoints, tileInfo.HonorCredit);
		itemParser.values = new int[] {honorPoints, tileInfo.SilverSpoils, tileInfo.StoneSpoils};

		return JsonWriter.Serialize(itemParser);
	}

	private class PlayerInfo {
		public string name;
		public string id;
		public int[] values;
		public IntVector2 castlePos;
	}

	public void Init (string playerInfo) {
		PlayerInfo itemParser = JsonReader.Deserialize<PlayerInfo>(playerInfo);

		Name = itemParser.name;
		Id = itemParser.id;
		CastlePosition = itemParser.castlePos;

		_playerNameLabel.Text = Name;
		// Missing or short arrays default the absent values to 0.
		int[] values = itemParser.values ?? new int[0];
		int honor = values.Length > 0 ? values[0] : 0;
		int silver = values.Length > 1 ? values[1] : 0;
		int stone = values.Length > 2 ? values[2] : 0;

		_playerNameLabel.SetColor(ChatManager.Instance.GetColor(CachePVP.GetTitleForHonor(honor)));

		_honorValueLabel.Text = honor.ToString();
		// Silver and stone are shown in approximate form; honor is shown exactly.
		_silverValueLabel.Text = NumberUtil.NumberToApproximateString(silver);
		_stoneValueLabel.Text = NumberUtil.NumberToApproximateString(stone);
	}

	public void Hide () {
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in renderers) {
			renderer.enabled = false;
		}
	}
}
