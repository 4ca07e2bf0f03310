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

// The game as the host runs it: scenes built by the host, driven by its typed commands.
static class Game
{
	// A fresh start in the named scene.
	public static void Start(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		foreach (Type type in new Type[] { typeof(GUISettingss), typeof(GUINavegation), typeof(GUIQuabetix), typeof(GUIAbout) }) type.TypeInitializer.Invoke(null, null);
		LanguageManager.LoadLanguage(0).MoveNext();
		Application.platform = platform;
		PlayerLoop.sceneBuilder = Scenes.Build;
		PlayerLoop.LoadScene(scene);
		PlayerLoop.Frame();
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	public static void ClickAt(float x, float y)
	{
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", x, y));
	}

	public static void Click(GUI.Control control)
	{
		ClickAt(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
	}

	// The control showing the text in the last frame, or null.
	public static GUI.Control Shown(string text)
	{
		return PlayerLoop.controls.Find(c => c.text == text);
	}

	// Frames run at the host's pace until the condition holds.
	public static void Until(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		bool done;
		while (!(done = condition()) && DateTime.Now < end) Run("wait 0.02");
		Assert.True(done);
	}

	// What the game prints while the commands run.
	public static string Output(params string[] commands)
	{
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		Console.SetOut(output);
		try
		{
			Run(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
