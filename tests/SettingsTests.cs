/*
 * Drives the Settings, Game and About scenes through Game.Start and scripted commands that click
 * labels, type text, wait frames, send messages to objects or switch scenes, then reads the static
 * fields these screens set. Choices made in Settings are followed into the Game scene, where they
 * decide the engine's mode, search depth and computer side. A stored PGN file drives the match
 * loader, and simulated SMS replies drive the About screen's locking.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void GamesetAndBoardCycleThroughSixSets()
	{
		Game.Start("Settings");
		// Six sets numbered 0 to 5: five clicks reach 5 and the sixth wraps to 0, while Board
		// keeps its own counter.
		Game.Run("click Gameset", "click Gameset", "click Gameset", "click Gameset", "click Gameset");
		Assert.Equal(5, GUISettingss.selectionSet);
		Game.Run("click Gameset", "click Board", "click Board");
		Assert.Equal(0, GUISettingss.selectionSet);
		Assert.Equal(2, GUISettingss.selectionBoard);
	}

	[Fact]
	public void ModesSwitchAndRequestARestartButNotWhileDisabled()
	{
		Game.Start("Settings");
		// Load Match selects mode 1 and sets isLoading without requesting a restart.
		Game.Run("click Load Match");
		Assert.Equal(1, GUISettingss.selectionMode);
		Assert.True(GUISettingss.isLoading);
		Assert.Equal("", GUINavegation.gamestate);
		// Practice then New Match ends in mode 1 without loading and requests RESTART through
		// gamestate.
		Game.Run("click Practice", "click New Match");
		Assert.Equal(1, GUISettingss.selectionMode);
		Assert.False(GUISettingss.isLoading);
		Assert.Equal("RESTART", GUINavegation.gamestate);
		// The request is cleared by hand so the next one can be seen.
		GUINavegation.gamestate = string.Empty;
		Game.Run("click Practice");
		Assert.Equal(0, GUISettingss.selectionMode);
		Assert.Equal("RESTART", GUINavegation.gamestate);
		Game.Run("click Online");
		Assert.Equal(2, GUISettingss.selectionMode);
		// While disabled, as when logged in online, mode clicks are ignored and the buttons are
		// drawn disabled.
		GUISettingss.disabled = true;
		Game.Run("click Practice", "click New Match", "click Load Match");
		Assert.Equal(2, GUISettingss.selectionMode);
		Assert.False(Game.Shown("Practice").enabled);
	}

	[Fact]
	public void DragAndDropAndBothVolumeSliders()
	{
		Game.Start("Settings");
		Game.Run("click Drag and Drop");
		Assert.True(GUISettingss.useDragDrop);
		GUI.Control[] sliders = PlayerLoop.controls.FindAll(c => c.kind == "Slider").ToArray();
		// Clicks land one pixel below each slider's top edge, at a quarter and at three quarters
		// of its width.
		Game.ClickAt(sliders[0].rect.x + sliders[0].rect.width / 4, sliders[0].rect.y + 1);
		Game.ClickAt(sliders[1].rect.x + sliders[1].rect.width * 3 / 4, sliders[1].rect.y + 1);
		Assert.Equal(0.25f, GUISettingss.volumeFX, 2);
		// A quarter along gives 0.25 and three quarters along gives 1.5, so the two sliders span
		// different ranges.
		Assert.Equal(1.5f, GUISettingss.volumeBG, 2);
		Game.Run("click Drag and Drop");
		Assert.False(GUISettingss.useDragDrop);
	}

	[Fact]
	public void PracticeNameColourAndLevels()
	{
		Game.Start("Settings");
		// A typed name is taken up after a frame; with Light chosen the computer is player 2.
		Game.Run("click Player 1", "type Maria", "frames 1");
		Assert.Equal("Maria", GUISettingss.player1);
		Assert.Equal("Computer", GUISettingss.player2);
		// Dark swaps the names so the computer becomes player 1.
		Game.Run("click Dark");
		Assert.Equal(1, GUISettingss.colorSelection);
		Assert.Equal("Computer", GUISettingss.player1);
		Assert.Equal("Maria", GUISettingss.player2);
		Game.Run("click Light", "click Maria", "type Computer", "frames 1");
		// The name Computer is refused for the human, and the default Player 1 comes back; an
		// empty name falls back the same way.
		Assert.Equal("Player 1", GUISettingss.player1);
		Game.Run("click Player 1", "type ", "frames 1");
		Assert.Equal("Player 1", GUISettingss.tempPlayer);
		Game.Run("click Expert");
		// Levels map Beginner 0, Intermediate 1, Advanced 2 and Expert 3, whatever the click
		// order.
		Assert.Equal(3, GUISettingss.selectionLevel);
		Game.Run("click Intermediate");
		Assert.Equal(1, GUISettingss.selectionLevel);
		Game.Run("click Advanced");
		Assert.Equal(2, GUISettingss.selectionLevel);
		Game.Run("click Beginner");
		Assert.Equal(0, GUISettingss.selectionLevel);
	}

	[Fact]
	public void LocalPlayersNameThemselves()
	{
		Game.Start("Settings");
		// In New Match both players are human and each name stays on its own side.
		Game.Run("click New Match", "click Player 2", "type Zoe", "click Player 1", "type Yann", "frames 1");
		Assert.Equal("Yann", GUISettingss.player1);
		Assert.Equal("Zoe", GUISettingss.player2);
		Game.Run("click Zoe", "type ", "frames 2");
		// Clearing a name restores its default.
		Assert.Equal("Player 2", GUISettingss.player2);
	}

	[Fact]
	public void FlagsSwitchTheLanguageAndItsDefaultNames()
	{
		Game.Start("Settings");
		Game.Run("click New Match", "click Player 1", "type Maria", "frames 1");
		// The flags are the selection grids drawn without text.
		GUI.Control[] flags = PlayerLoop.controls.FindAll(c => c.kind == "SelectionGrid" && c.text == "").ToArray();
		Assert.Equal(12, flags.Length);
		// Flag 4 switches the labels away from English: the typed name survives, while the default
		// second name follows the new language.
		Game.Click(flags[4]);
		Game.Run("frames 3");
		Assert.Equal(4, LanguageManager.loadedLang);
		Assert.NotNull(Game.Shown("Nueva partida"));
		Assert.Null(Game.Shown("New Match"));
		Assert.Equal("Maria", GUISettingss.player1);
		Assert.Equal("Jugador 2", GUISettingss.player2);

		Game.Click(flags[3]);
		Game.Run("frames 3", "scene About");
		Assert.Equal("Arabic", LanguageManager.langNames[LanguageManager.loadedLang]);
		// Flag 3 selects Arabic, and the About screen aligns the subscribe text to the upper
		// right.
		Assert.Equal("UpperRight", Game.Shown(LanguageManager.GetText("AboutSubscribe1") + " Chess" + LanguageManager.GetText("AboutSubscribe2")).value);
	}

	[Fact]
	public void LoadMatchListsFilesAndGamesThenOpensTheChosenGame()
	{
		// A unique name avoids clashing with other files in the shared folder, and finally deletes
		// the file.
		string name = "load-" + Guid.NewGuid().ToString("N");
		new PlayStorage();
		File.WriteAllText(StorageTests.folder + "/" + name + ".pgn", "[Event \"First\"]\n[Site \"?\"]\n[Date \"?\"]\n[Round \"1\"]\n[White \"Ann\"]\n[Black \"Bob\"]\n[Result \"*\"]\n\n1. e4 e5 2. Nf3\n\n"
			+ "[Event \"Second\"]\n[Site \"?\"]\n[Date \"?\"]\n[Round \"4\"]\n[White \"Cy\"]\n[Black \"Di\"]\n[Result \"*\"]\n\n1. d4 Nf6\n");
		try
		{
			Game.Start("Settings");
			Game.Run("click Load Match", "click " + name);
			// Games are listed by place in the file and Event, so the second shows as 2 though its
			// Round is 4.
			Assert.NotNull(Game.Shown("1 - First"));
			Game.Run("click 2 - Second", "frames 1");
			Assert.Equal("Game", Application.loadedLevelName);
			// player1 takes the Black tag and player2 the White tag; after 1. d4 Nf6 it is white's
			// turn.
			Assert.Equal("Di", GUISettingss.player1);
			Assert.Equal("Cy", GUISettingss.player2);
			Assert.Equal(4, GUISettingss.round);
			Assert.Equal("white", GUISettingss.chessEngine.GameTurn);
			Assert.Equal("bKnight", GUISettingss.chessEngine.At("f6"));
			Assert.Equal("wPawn", GUISettingss.chessEngine.At("d4"));
			Assert.Contains(PlayerLoop.objects, o => o.name == "set0-bKnight(Clone)" && o.transform.position.x == 2.1f && o.transform.position.z == 2.1f);

			File.WriteAllText(StorageTests.folder + "/" + name + ".pgn", "[Event \"Broken\"]\n[Site \"?\"]\n[Date \"?\"]\n[Round \"1\"]\n[White \"A\"]\n[Black \"B\"]\n[Result \"*\"]\n\n1. e4 e4\n");
			Game.Start("Settings");
			// A game whose moves cannot be replayed leaves Settings open with the starting board
			// and an empty play list, and prints no exception.
			Assert.DoesNotContain("Exception", Game.Output("click Load Match", "click " + name, "click 1 - Broken", "frames 1"));
			Assert.Equal("Settings", Application.loadedLevelName);
			Assert.Equal("wPawn", GUISettingss.chessEngine.At("e2"));
			Assert.Equal(0, GUISettingss.sanPlayList.length);

			File.WriteAllText(StorageTests.folder + "/" + name + ".pgn", "[Event \"Unclosed]\n");
			Game.Start("Settings");
			Assert.DoesNotContain("Exception", Game.Output("click Load Match", "click " + name, "frames 1"));
			// An unclosed tag must not break the screen; the 12 flags still drawn show Settings
			// survived.
			Assert.Equal(12, PlayerLoop.controls.FindAll(c => c.kind == "SelectionGrid" && c.text == "").Count);
		}
		finally
		{
			File.Delete(StorageTests.folder + "/" + name + ".pgn");
		}
	}

	[Fact]
	public void TheGameStartsInTheModeTheSettingsChose()
	{
		Game.Start("Settings");
		// Dark gives the computer white and Advanced gives depth 4, so the computer opens; the
		// wait ends once its move is made.
		Game.Run("click Dark", "click Advanced", "scene Game");
		Assert.True(GUISettingss.chessEngine.isAgainstComputer);
		Assert.Equal(4, GUISettingss.chessEngine.treeDepth);
		Assert.Equal("computerWhite", GUISettingss.chessEngine.GameTurn);
		Game.Until(() => GUISettingss.chessEngine.GameTurn == "black");
		Assert.Equal("", GUISettingss.chessEngine.At(GUISettingss.chessEngine.myGameMove[1]));
		Assert.StartsWith("w", GUISettingss.chessEngine.At(GUISettingss.chessEngine.myGameMove[2]));

		Game.Start("Settings");
		// With default settings the computer plays black and makes no move for white.
		Game.Run("scene Game", "wait 2");
		Assert.Equal("computerBlack", GUISettingss.chessEngine.myColor);
		Assert.Equal("white", GUISettingss.chessEngine.GameTurn);
		Assert.Equal("wPawn", GUISettingss.chessEngine.At("e2"));

		Game.Start("Settings");
		// New Match starts a game between two people with no computer colour.
		Game.Run("click New Match", "scene Game");
		Assert.False(GUISettingss.chessEngine.isAgainstComputer);
		Assert.Equal("", GUISettingss.chessEngine.myColor);
		Assert.Equal("white", GUISettingss.chessEngine.GameTurn);
	}

	[Fact]
	public void LockedAboutValidatesAndSubscribesBySms()
	{
		Game.Start("About", RuntimePlatform.Android);
		Assert.NotNull(Game.Shown("Trial Version 1.0"));
		// Validate on Android prints an SMS command carrying the device id and shows a waiting
		// message.
		Assert.Contains("SMS to 37787: CHESS VALIDATE " + SystemInfo.deviceUniqueIdentifier, Game.Output("click Validate"));
		Assert.StartsWith("En pocos segundos", GUIAbout3DM.messageString);

		Game.Start("About", RuntimePlatform.Android);
		Game.Run("click Subscribe");
		Assert.StartsWith("Deseas suscribirte", GUIAbout3DM.messageString);
		// Subscribe asks first, and Yes sends the subscription SMS.
		Assert.Contains("SMS to 37787: CHESS " + SystemInfo.deviceUniqueIdentifier, Game.Output("click Yes", "frames 1"));
		Assert.StartsWith("En pocos segundos", GUIAbout3DM.messageString);

		Game.Start("About", RuntimePlatform.Android);
		// No dismisses the question and keeps the app locked.
		Game.Run("click Subscribe", "click No", "frames 1");
		Assert.Equal("", GUIAbout3DM.messageString);
		Assert.NotNull(Game.Shown("Subscribe"));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void SmsRepliesAreCheckedAndNoneUnlocksWithoutAValidKey()
	{
		Game.Start("About");
		Game.Run("send About AndroidSMSReceived 12345|INVALID", "send About AndroidSMSReceived 37787|KEY|2027-01-01");
		// Neither a reply from another sender nor the three-field reply sets a message.
		Assert.Equal("", GUIAbout3DM.messageString);
		Game.Run("send About AndroidSMSReceived 37787|INVALID");
		// INVALID from the expected sender shows a message, cleared with OK.
		Assert.StartsWith("Aún no tienes", GUIAbout3DM.messageString);
		Game.Run("click OK", "frames 1");
		Assert.Equal("", GUIAbout3DM.messageString);
		Game.Run("send About AndroidSMSReceived 37787|WRONGKEY|2027-01-01|a@b.c");
		// A four-field reply with a key that does not validate shows an error and stays locked.
		Assert.StartsWith("Hubo un problema con la validación", GUIAbout3DM.messageString);
		Assert.False(GUIAbout.unlocked);
		Game.Run("send About AndroidMessage Error: no credit");
		Assert.EndsWith("Error: no credit", GUIAbout3DM.messageString);

		GUIAbout.unlocked = true;
		GUIAbout.koins = 3;
		Game.Run("key l,left cmd");
		// This key combination locks the app again and sets koins to 0.
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);
	}
}
