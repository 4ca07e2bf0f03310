using System;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Chess
{
	// Plays a move on the engine and waits for its thread.
	public static ChessClassicEngine Play(this ChessClassicEngine engine, params string[] moves)
	{
		foreach (string move in moves)
		{
			engine.UpdateMove(move);
			Wait(() => engine.IsFinished);
		}
		return engine;
	}

	public static void Wait(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		while (!condition() && DateTime.Now < end) Thread.Sleep(5);
		Assert.True(condition());
	}

	// A position from pieces such as "Ke1 ke8 Pa7": uppercase white, lowercase black.
	public static ChessClassicEngine Position(string pieces, string turn, string castles = "False,False,False")
	{
		sbyte[] board = (sbyte[])new ChessClassicEngine().Board.Clone();
		for (int i = 0; i < 120; i++) if (board[i] != 99) board[i] = 0;
		int[] count = new int[128];
		foreach (string piece in pieces.Split(' '))
		{
			int code = "PNBRQK".IndexOf(char.ToUpper(piece[0]));
			code = new int[] { 11, 21, 31, 41, 80, 90 }[code] + (code < 4 ? count[piece[0]]++ : 0);
			board[(10 - (piece[2] - '0')) * 10 + piece[1] - 'a' + 1] = (sbyte)(char.IsUpper(piece[0]) ? code : -code);
		}
		ChessClassicEngine engine = new ChessClassicEngine();
		engine.FillStateWithString(string.Join(",", Array.ConvertAll(board, b => b.ToString())), castles, castles, "0", false, turn, false);
		return engine;
	}

	// The piece on a square, by its ChessClassicEngine.setPieces name.
	public static string At(this ChessClassicEngine engine, string square)
	{
		int piece = engine.GetPieceAt(square[0] - 'a', square[1] - '1');
		return piece == 0 ? "" : ((ChessClassicEngine.setPieces)piece).ToString();
	}
}
