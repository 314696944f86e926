/// <summary>
/// Map contents under the names CastleUpperLayerObject gives them; the intact castle is the hive entrance.
/// </summary>
public static class MapContentType
{
	public const UpperTile EnemyHiveEntrance = UpperTile.Castle;
}
