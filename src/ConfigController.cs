/*
 * Draws a start-up settings screen with IMGUI on every OnGUI call. It shows build info and the log
 * path, an editable player id, a tutorial toggle, and buttons that start the game or clear stored
 * data. _playerId starts from PlayerId.CoreUserId in Awake and is edited in the text field.
 * Pressing StartGame with a changed id clears the save data, stores the new id and loads
 * _gameStartScene.
 */
using UnityEngine;

public class ConfigController : MonoBehaviour
{
	public string _gameStartScene;

	/// <summary>
	/// A local copy that the TextField edits; it is written back only when StartGame is pressed.
	/// </summary>
	string _playerId;

	void Awake()
	{
		_playerId = PlayerId.CoreUserId;
	}

	void OnGUI()
	{
		//		GUI layout vars
		GUI.BeginGroup( new Rect( 0 , 0 , Screen.width , Screen.height ) );
			GUILayout.BeginArea( new Rect( 0 , Screen.height / 4 , Screen.width , Screen.height / 2 ) );
				GUIStyle labelStyle = GUI.skin.GetStyle( "Label" );
				// GetStyle returns the skin's own Label style, so this centring also applies to
				// other labels drawn with the same skin.
				labelStyle.alignment = TextAnchor.MiddleCenter;

				GUILayout.BeginHorizontal();
				GUILayout.Label( "Version: 1.1.3" , labelStyle , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) );
				GUILayout.Label( "BuildType: " + GetBuildType() , labelStyle , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) );
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label ( "LogPath: " + FileLogger.ServerLogPath , labelStyle , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) );
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label( "PlayerID:" , labelStyle , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) );
				_playerId = GUILayout.TextField( _playerId , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) );
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				string content = GameInfo.forceTutorialState ? "SkipTutorial: On" : "SkipTutorial: Off";
				if( GUILayout.Button( content , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( true ) ) ) {
					GameInfo.forceTutorialState = !GameInfo.forceTutorialState;
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
					if( GUILayout.Button( "StartGame" , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( true ) ) )
					{
						// The save data is reset before the new id is stored, so the old player's
						// data does not carry over to the new id.
						if( PlayerId.CoreUserId != _playerId )
						{
							ResetSaveGame();
							PlayerId.CoreUserId = _playerId;
						}
						Application.LoadLevel( _gameStartScene );
					}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
					// Red tints only the two reset buttons; the colour goes back to white after
					// them.
					GUI.color = Color.red;

					if( GUILayout.Button( "Reset SaveGame" , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) ) )
					{
						// Clearing the field makes the next StartGame see a changed id, unless the
						// stored id is already empty.
						_playerId = string.Empty;
						ResetSaveGame();
					}

					if( GUILayout.Button( "Reset Temporary Files" , GUILayout.ExpandWidth( true ) , GUILayout.ExpandHeight( false ) ) )
					{
						DiskUtil.CleanAllFiles();
					}

					GUI.color = Color.white;
				GUILayout.EndHorizontal();

			GUILayout.EndArea();
		GUI.EndGroup();
	}

	public void ResetSaveGame() {
		ValteRixPlayerPrefs.DeleteAll();
		ValteRixPlayerPrefs.Save();
	}

	public string GetBuildType() {
		return "Production";
    }
}
