/*
 * Tests that games written by PlayStorage come out as PGN files and that PGN files read back into
 * move lists, tags and a result. Each test writes one uniquely named file in the fixed folder,
 * reads its lines back, and may reload it through LoadGameState.
 */
using System;
using System.IO;
using Xunit;

public class StorageTests : IDisposable
{
	public static readonly string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Chess/Game States";
	/// <summary>
	/// The GUID keeps test files from colliding, and Dispose deletes each one after its test, since
	/// xUnit builds and disposes a new instance for every test.
	/// </summary>
	private string name = "test-" + Guid.NewGuid().ToString("N");

	public void Dispose()
	{
		File.Delete(folder + "/" + name + ".pgn");
	}

	/// <summary>
	/// Builds storage from the engine's position and en passant square, fills in the tags and saves
	/// it, so every file starts with the same Round, White and Black values.
	/// </summary>
	private PlayStorage Saved(ChessClassicEngine engine, string[] playlist, bool whiteToMove, int halfPlays, int fullplays)
	{
		PlayStorage storage = new PlayStorage(engine.GetStateAsString(), playlist, false, string.Empty, whiteToMove, engine.passantSquare, halfPlays, fullplays);
		storage.player1 = "Anna";
		storage.player2 = "Ben";
		storage.round = 2;
		storage.SaveGameState(name);
		return storage;
	}

	[Fact]
	public void SavedGameHasTagsPositionMovetextAndResult()
	{
		// Fool's mate, so the file should record a black win and white to move at full move 3.
		Saved(new ChessClassicEngine().Play("f2-f3", "e7-e5", "g2-g4", "d8-h4"), new string[] { "f3", "e5", "g4", "Qh4#" }, true, 1, 3);
		string[] lines = File.ReadAllLines(folder + "/" + name + ".pgn");
		Assert.Equal("[Event \"Two player match\"]", lines[0]);
		Assert.Equal("[Site \"?\"]", lines[1]);
		Assert.Matches(@"^\[Date ""\d{4}\.\d\d\.\d\d""\]$", lines[2]);
		Assert.Equal(new string[] { "[Round \"2\"]", "[White \"Anna\"]", "[Black \"Ben\"]", "[Result \"0-1\"]", "" }, new ArraySegment<string>(lines, 3, 5));
		// A line starting with % holds the position as a FEN string.
		Assert.Equal("% rnb1kbnr/pppp1ppp/8/4p3/6Pq/5P2/PPPPP2P/RNBQKBNR w KQkq - 1 3", lines[8]);
		Assert.Equal("1. f3 e5 2. g4 Qh4# 0-1", lines[9]);

		PlayStorage storage = new PlayStorage();
		storage.LoadGameState(name, "Two player match", 0);
		Assert.Equal(new string[] { "f3", "e5", "g4", "Qh4#" }, storage.playlist);
		// A 0-1 result reads back as status 2; the test below shows that 1-0 gives 1 and a draw
		// gives 3.
		Assert.Equal(2, storage.gameStatus);
	}

	[Fact]
	public void LongGamesWrapBelowEightyColumnsAndTheLastRankKeepsItsEmptySquares()
	{
		string[] playlist = new string[61];
		// Sixty moves plus one more make 31 move numbers, which forces the movetext onto several
		// lines.
		for (int i = 0; i < 60; i++) playlist[i] = i % 2 == 0 ? "Nf3" : "Ng8";
		playlist[60] = "Ng1!";
		Saved(new ChessClassicEngine().Play("e2-e4", "e7-e5", "g1-f3", "b8-c6", "f1-c4", "f8-c5", "e1-g1"), playlist, false, 5, 4);
		string[] lines = File.ReadAllLines(folder + "/" + name + ".pgn");
		Assert.Equal("[Result \"1/2-1/2\"]", lines[6]);
		Assert.Equal("% r1bqk1nr/pppp1ppp/2n5/2b1p3/2B1P3/5N2/PPPP1PPP/RNBQ1RK1 b kq - 5 4", lines[8]);
		Assert.True(lines.Length > 11);
		for (int i = 9; i < lines.Length; i++)
		{
			Assert.True(lines[i].Length < 80, lines[i]);
			// A wrapped line must not begin with a space left over from the break.
			Assert.NotEqual(' ', lines[i][0]);
		}
		Assert.StartsWith("1. Nf3 Ng8 2. Nf3", lines[9]);
		Assert.EndsWith("31. Ng1! 1/2-1/2", lines[lines.Length - 1]);
	}

	[Fact]
	public void TwoGamesInAFileLoadByIndexWithoutCommentsVariationsOrNags()
	{
		new PlayStorage();
		File.WriteAllText(folder + "/" + name + ".pgn", string.Join("\n", new string[] {
			"[Event \"Casual\"]", "[Site \"Here\"]", "[Date \"2020.01.01\"]", "[Round \"3\"]", "[White \"Carl\"]", "[Black \"Dora\"]", "[Result \"1-0\"]", "",
			"1. e4 {best by test} e5 2. Nf3 (2. f4 exf4 (2... d5)) 2... Nc6 $1 3. Bb5!? ; the Spanish",
			"a6 4. Ba4 1-0", "",
			"[Event \"Casual\"]", "[Site \"Here\"]", "[Date \"2020.01.02\"]", "[Round \"x\"]", "[White \"Eve\"]", "[Black \"Finn\"]", "[Result \"1/2-1/2\"]", "",
			"% a private line", "1. d4 {a comment", "over two lines} d5 1/2-1/2", "" }));
		Assert.Contains(name, PlayStorage.GetGameList());
		PlayStorage storage = new PlayStorage();
		Assert.Equal(new string[] { "Casual", "Casual" }, storage.LoadGameList(name));
		storage.LoadGameState(name, "Casual", 0);
		// Brace comments, nested variations, $ NAGs, ! and ? marks, and text after a semicolon are
		// all dropped.
		Assert.Equal(new string[] { "e4", "e5", "Nf3", "Nc6", "Bb5", "a6", "Ba4" }, storage.playlist);
		Assert.Equal(3, storage.round);
		Assert.Equal("Carl", storage.player1);
		Assert.Equal(1, storage.gameStatus);
		storage.LoadGameState(name, "Casual", 1);
		Assert.Equal(new string[] { "d4", "d5" }, storage.playlist);
		// A Round tag that is not a number loads as 1.
		Assert.Equal(1, storage.round);
		Assert.Equal("Finn", storage.player2);
		Assert.Equal(3, storage.gameStatus);
	}
}
