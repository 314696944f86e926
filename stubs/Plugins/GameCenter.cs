// Stand-in for the Game Center plug-in's player record (GameCenterPlayer).
public class GameCenterPlayer
{
	public string playerId;

	public string alias;
}
