/*
 * xUnit tests that build the Game scene through the host and read the board back from
 * PlayerLoop.objects. Squares are the objects with a parent, and pieces are root-level clones
 * standing at a square's x and z. Each test checks the scene against GUISettingss.chessEngine
 * after setup, a restore, a promotion or a replay message sent to ChessManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests
{
	class Marker : MonoBehaviour
	{
	}

	// The pieces standing on a square, such as "wPawn" or "ghost-wKnight".
	static List<string> On(string square)
	{
		Vector3 at = PlayerLoop.objects.Find(o => o.name == square).transform.position;
		return PlayerLoop.objects.FindAll(o => o.transform.parent == null && o.name.EndsWith("(Clone)") && o.transform.position.x == at.x && o.transform.position.z == at.z).ConvertAll(o => o.name.Substring(5, o.name.Length - 12));
	}

	/// <summary>
	/// Assert.Single fails the test when two objects share a square, so this works only on boards
	/// without ghosts or restored pieces.
	/// </summary>
	static Dictionary<string, string> Pieces()
	{
		Dictionary<string, string> pieces = new Dictionary<string, string>();
		foreach (GameObject square in PlayerLoop.objects.FindAll(o => o.transform.parent != null))
		{
			List<string> on = On(square.name);
			if (on.Count > 0) pieces.Add(square.name, Assert.Single(on));
		}
		return pieces;
	}

	static ChessManager Manager()
	{
		return (ChessManager)PlayerLoop.objects.Find(o => o.name == "ChessManager").GetComponent(typeof(ChessManager));
	}

	[Fact]
	public void TheBoardHasItsSquaresTheChosenSetsAndThePiecesTheEngineHolds()
	{
		Game.Start("Settings");
		// The checks below expect these clicks to leave set 2 for the pieces and set 1 for the
		// board.
		Game.Run("click Gameset", "click Gameset", "click Board", "click Drag and Drop");
		PlayerLoop.LoadScene("Game");
		// The square prefab is swapped and marked before the first frame, so every square found
		// afterwards should be a copy carrying Marker.
		Manager().square = PlayerLoop.Prefab("drag");
		Manager().square.AddComponent<Marker>();
		PlayerLoop.Frame();
		List<GameObject> squares = PlayerLoop.objects.FindAll(o => o.transform.parent != null);
		Assert.Equal(64, squares.Count);
		Assert.All(squares, s => Assert.NotNull(s.GetComponent(typeof(Marker))));
		Assert.Equal("a1", squares[0].name);
		Assert.Equal("h8", squares[63].name);
		// eulerAngles gives 0 to 360 degrees; precision 1 rounds both values to one decimal before
		// comparing.
		Assert.Equal(180, Assert.Single(PlayerLoop.objects, o => o.name == "set1-board(Clone)").transform.rotation.eulerAngles.y, 1);
		Dictionary<string, string> pieces = Pieces();
		Assert.Equal(32, pieces.Count);
		foreach (KeyValuePair<string, string> piece in pieces) Assert.Equal(GUISettingss.chessEngine.At(piece.Key), piece.Value);
		Assert.All(PlayerLoop.objects.FindAll(o => o.name.EndsWith("(Clone)") && !o.name.Contains("board")), o => Assert.StartsWith("set2-", o.name));

		Game.Start("Settings");
		GUISettingss.chessEngine = new ChessClassicEngine().Play("e2-e4", "d7-d5", "e4-d5");
		GUISettingss.isLoadedMatch = true;
		Game.Run("scene Game");
		// squares still holds objects of the first scene; a null Marker shows that their
		// components are gone.
		Assert.Null(squares[0].GetComponent(typeof(Marker)));
		pieces = Pieces();
		// e4-d5 captures the black pawn on d5, which leaves 31 pieces.
		Assert.Equal(31, pieces.Count);
		Assert.Equal("wPawn", pieces["d5"]);
		Assert.False(pieces.ContainsKey("e2"));
	}

	[Fact]
	public void RestoredPiecesComeBackOnTheirSquares()
	{
		Game.Start("Game");
		GUISettingss.chessEngine = new ChessClassicEngine().Play("e2-e4", "d7-d5", "e4-d5");
		GUISettingss.chessEngine.UndoHistoricMove("e4-xd5", true);
		Game.Run("frames 1");
		Assert.Equal("", GUISettingss.chessEngine.restorePiece);
		Assert.Equal(new string[] { "bPawn" }, On("d5"));

		GUISettingss.chessEngine = Chess.Position("Ke1 Pa7 ke8", "white").Play("a7-a8");
		GUISettingss.chessEngine.PromotePlayerPawn("a8-queen");
		Chess.Wait(() => GUISettingss.chessEngine.IsFinished);
		GUISettingss.chessEngine.UndoHistoricMove("a7-a8Q", true);
		Game.Run("frames 1");
		Assert.Equal("", GUISettingss.chessEngine.restorePawnPiece);
		Assert.Equal(new string[] { "bPawn", "wPawn" }, On("a7"));
	}

	[Fact]
	public void PromotionsReplaceThePawnWithThePieceOfTheRightColour()
	{
		Game.Start("Game");
		// Any white pawn clone serves as the piece being promoted. Assert.False(pawn) later passes
		// only once it is destroyed, through Object's implicit bool.
		GameObject pawn = PlayerLoop.objects.Find(o => o.name == "set0-wPawn(Clone)");
		GUISettingss.chessEngine = Chess.Position("Ke1 Pa7 ke8", "white").Play("a7-a8");
		Manager().promotedSq = "a8";
		Manager().promotedPiece = pawn;
		Game.Run("send ChessManager PromotePawn knight");
		Chess.Wait(() => GUISettingss.chessEngine.IsFinished);
		Assert.False(pawn);
		Assert.Equal(new string[] { "bRook", "wKnight" }, On("a8"));
		Assert.Equal("wKnight", GUISettingss.chessEngine.At("a8"));

		// After the computer's promotion it is white's turn.
		GUISettingss.chessEngine = Chess.Position("Ke1 ke8 pa2", "black").Play("a2-a1");
		GUISettingss.chessEngine.GameTurn = "white";
		Manager().promotedSq = "a1";
		Game.Run("send ChessManager PromoteComputerPawn queen");
		Chess.Wait(() => GUISettingss.chessEngine.IsFinished);
		Assert.Equal(new string[] { "wRook", "bQueen" }, On("a1"));
		Assert.Equal("bQueen", GUISettingss.chessEngine.At("a1"));
	}

	[Fact]
	public void ReplayPutsGhostsOnTheMovedSquares()
	{
		Game.Start("Game");
		// The message gives colour, piece, from and to; for castling, the rook's four fields
		// follow.
		Game.Run("send ChessManager StartReplay white-knight-g1-f3");
		GameObject knight = GUISettingss.replayPiece;
		Assert.Equal(new string[] { "wKnight", "ghost-wKnight" }, On("g1"));
		Assert.Equal("g1", ((GhostPieceControl)knight.GetComponent(typeof(GhostPieceControl))).strFrom);
		Assert.Equal("f3", ((GhostPieceControl)knight.GetComponent(typeof(GhostPieceControl))).strTo);

		Game.Run("send ChessManager StartReplay black-king-e8-g8-black-rook-h8-f8");
		// Starting a new replay destroys the previous ghost.
		Assert.False(knight);
		Assert.Equal(new string[] { "bKing", "ghost-bKing" }, On("e8"));
		Assert.Equal(new string[] { "bRook", "ghost-bRook" }, On("h8"));
		GhostPieceControl rook = (GhostPieceControl)GUISettingss.replayCastlePiece.GetComponent(typeof(GhostPieceControl));
		Assert.Equal("h8", rook.strFrom);
		Assert.Equal("f8", rook.strTo);

		// With no squares given, no ghost remains for either piece.
		Game.Run("send ChessManager StartReplay white-knight");
		Assert.False(GUISettingss.replayPiece);
		Assert.False(GUISettingss.replayCastlePiece);
	}
}
