/*
 * Creates the objects of the named scene and fills their public fields by hand; a name other than
 * Settings, Game or About builds nothing.
 */
using UnityEngine;

// Builds each scene in code, as Unity would load it; blank placeholders stand for the art and skins.
public static class Scenes
{
	public static void Build(string name)
	{
		if (name == "Settings")
		{
			GameObject settings = new GameObject("Settings");
			GUISettingss gui = settings.AddComponent<GUISettingss>();
			// Each of the twelve slots of skinFlags gets its own blank skin.
			gui.skinFlags = new GUISkin[12];
			for (int i = 0; i < 12; i++) gui.skinFlags[i] = new GUISkin();
			settings.AddComponent<GUIQuabetix>();
		}
		else if (name == "Game")
		{
			GameObject manager = new GameObject("ChessManager");
			ChessRepo repo = manager.AddComponent<ChessRepo>();
			// chessSets holds 13 prefabs for each of six sets at index set*13+piece, so set 2
			// piece 4 is index 30. ghostSets holds 12 per set at set*12+piece, and ghost slot
			// piece is named from setPieces value piece+1, so setPieces value 0 has no ghost.
			repo.chessSets = new GameObject[6 * 13];
			repo.ghostSets = new GameObject[6 * 12];
			for (int set = 0; set < 6; set++)
			{
				for (int piece = 0; piece < 13; piece++) repo.chessSets[set * 13 + piece] = PlayerLoop.Prefab("set" + set + "-" + (ChessClassicEngine.setPieces)piece);
				for (int piece = 0; piece < 12; piece++)
				{
					repo.ghostSets[set * 12 + piece] = PlayerLoop.Prefab("set" + set + "-ghost-" + (ChessClassicEngine.setPieces)(piece + 1));
					repo.ghostSets[set * 12 + piece].AddComponent<GhostPieceControl>();
				}
			}
			ChessManager chess = manager.AddComponent<ChessManager>();
			chess.square = PlayerLoop.Prefab("square");
			chess.squareSel = PlayerLoop.Prefab("squareSel");
		}
		else if (name == "About")
		{
			GUIAbout3DM about = new GameObject("About").AddComponent<GUIAbout3DM>();
			about.CustomText = new GUIStyle();
			about.TitleText = new GUIStyle();
		}
	}
}
