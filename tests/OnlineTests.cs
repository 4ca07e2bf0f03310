/*
 * Drives the game's online screens against a real room server on the loopback interface. Every
 * test gets a fresh Room, which starts the server on a free port with three accounts and publishes
 * its address, and is disposed afterwards. The opponent is a Player that speaks the room's
 * form-post protocol directly, while the game is driven through Game.Run clicks and observed
 * through static GUI fields, with Game.Until waiting for replies. Invitations, moves, surrenders
 * and chat all travel as plain text lines posted to aroom.php.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The room server started by the test; the game finds it through CHESS_ROOM_URL.
class Room : IDisposable
{
	public RoomServer server;
	public string url;
	private string accounts = Path.GetTempFileName();

	public Room(double dropSeconds)
	{
		// Binding to port 0 lets the operating system choose a free port; the listener is stopped
		// at once so the server can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// One name:password account per line: the two players and the bot account that the friends
		// list must not show.
		File.WriteAllText(accounts, "alice:apple\nbob:banana\nquabetixbot:robot\n");
		server = new RoomServer(port, accounts, dropSeconds);
		server.Start();
		url = "http://127.0.0.1:" + port + "/ChessRoom/";
		Environment.SetEnvironmentVariable("CHESS_ROOM_URL", url);
	}

	public void Dispose()
	{
		server.Stop();
		File.Delete(accounts);
	}
}

// The other player, talking to the room as the game does.
class Player
{
	private string url, name, id;
	/// <summary>
	/// The marker the room returned on the previous poll, starting at 0, so each poll asks only for
	/// newer lines.
	/// </summary>
	private string last = "0";

	public Player(Room room, string name, string password)
	{
		url = room.url;
		this.name = name;
		// The login reply body is kept as the user id sent with every later post.
		id = Post("login.php", "blab_name=" + name + "&blab_pass=" + password);
	}

	// The room since the last poll.
	public string Poll()
	{
		string room = Post("aroom.php", "ajx_user=" + id + "&ajx_name=" + name + "&ajx_last=" + last);
		// Replies are split on '^': field 0 is the new marker and field 2 the online list, where
		// each user appears as #name*.
		last = room.Split('^')[0];
		return room;
	}

	public string Online()
	{
		return Poll().Split('^')[2];
	}

	public void Say(string line)
	{
		// A line is posted as a poll with ajx_line added, escaped because the body is
		// form-urlencoded.
		Post("aroom.php", "ajx_user=" + id + "&ajx_name=" + name + "&ajx_last=" + last + "&ajx_line=" + Uri.EscapeDataString(line));
	}

	private string Post(string page, string form)
	{
		using (WebClient client = new WebClient())
		{
			client.Proxy = null;
			client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
			return client.UploadString(url + page, form);
		}
	}
}

public class OnlineTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test and disposes it afterwards, so each test has its
	/// own room with a drop time of 30.
	/// </summary>
	private Room room = new Room(30);

	public void Dispose()
	{
		room.Dispose();
	}

	static void LogIn(string password)
	{
		Game.Start("Settings");
		Game.Run("click Online");
		GUIQuabetix.username = "alice";
		GUIQuabetix.password = password;
		Game.Run("click Check Login");
		// Waiting for either outcome lets wrong passwords and a dead room end the wait too.
		Game.Until(() => GUIQuabetix.loggedin || GUIQuabetix.errorstring != "");
	}

	// Bob invites alice and she accepts: bob plays white.
	Player InGame()
	{
		Player bob = new Player(room, "bob", "banana");
		LogIn("apple");
		Game.Until(() => GUIQuabetix.friendslist.Length == 1);
		bob.Say("CHESS Invitation from bob to alice");
		Game.Until(() => GUIQuabetix.invitedby == "bob");
		Game.Run("click Yes");
		// The inviter plays white, so after accepting it is the opponent's turn.
		Game.Until(() => Application.loadedLevelName == "Game" && GUINavegation.gameStarted);
		return bob;
	}

	[Fact]
	public void LoginRefusesWrongAccountsAndAnUnreachableRoom()
	{
		LogIn("pear");
		Assert.False(GUIQuabetix.loggedin);
		Assert.Equal("Wrong username or password", GUIQuabetix.errorstring);
		Assert.NotNull(Game.Shown("Wrong username or password"));
		// A wrong password leaves allTests set, unlike the unreachable room below.
		Assert.True(GUIQuabetix.allTests);
		Game.Run("frames 1");
		Assert.NotNull(Game.Shown("Login"));
		GUIQuabetix.username = string.Empty;
		GUIQuabetix.errorstring = string.Empty;
		Game.Run("click Login");
		Game.Until(() => GUIQuabetix.errorstring != "");
		Assert.False(GUIQuabetix.loggedin);

		// Stopping the room makes the next login fail with the no-answer message.
		room.Dispose();
		LogIn("apple");
		Assert.False(GUIQuabetix.loggedin);
		Assert.False(GUIQuabetix.allTests);
		Assert.StartsWith("The game room does not answer", GUIQuabetix.errorstring);
	}

	[Fact]
	public void LoginLocksTheModesAndListsTheOthersOnline()
	{
		Player bob = new Player(room, "bob", "banana");
		// The bot account polls once, so it is online, yet the friends list holds only the other
		// player.
		new Player(room, "quabetixbot", "robot").Poll();
		LogIn("apple");
		Assert.True(GUISettingss.disabled);
		Game.Until(() => GUIQuabetix.friendslist.Length > 0);
		Assert.Equal(new string[] { "bob" }, GUIQuabetix.friendslist);
		Assert.Equal(new string[] { "Online" }, GUIQuabetix.statuslist);
		// Logging in disabled the modes, so Practice leaves selectionMode at 2.
		Game.Run("frames 1", "click Practice");
		Assert.Equal(2, GUISettingss.selectionMode);
		Assert.Contains("#alice*", bob.Online());
	}

	[Fact]
	public void AliceInvitesByButtonAndByDoubleClick()
	{
		Player bob = new Player(room, "bob", "banana");
		LogIn("apple");
		Game.Until(() => GUIQuabetix.friendslist.Length == 1);
		Game.Run("frames 1", "click Invite");
		Assert.Equal("bob", GUIQuabetix.invited);
		// Invite posts an invitation line that the opponent reads on its next poll.
		Game.Until(() => bob.Poll().Contains("*CHESS Invitation from alice to bob"));
		bob.Say("CHESS Invitation denied from bob to alice");
		Game.Until(() => GUIQuabetix.invited == "");
		// A decline line clears invited and sets the decline message.
		Assert.Equal("bob declined the invitation.", GUIQuabetix.errorstring);

		// One click on a name only selects it; the second click invites.
		Game.Run("frames 1", "click bob");
		Assert.Equal("", GUIQuabetix.invited);
		Game.Run("click bob");
		Assert.Equal("bob", GUIQuabetix.invited);
		Game.Run("click Cancel");
		Game.Until(() => bob.Poll().Contains("*CHESS Invitation cancelled from alice to bob"));
		Assert.Equal("", GUIQuabetix.invited);

		Game.Run("frames 1", "click Invite");
		bob.Say("CHESS Invitation accepted from bob to alice");
		Game.Until(() => Application.loadedLevelName == "Game");
		Assert.Equal(2, GUISettingss.selectionMode);
		Assert.Equal("bob", GUIQuabetix.opponent);
		// The game id is inviter-invitee, and the inviter moves first.
		Assert.Equal("alice-bob", GUIQuabetix.gameID);
		Assert.True(GUISettingss.isMyTurn);
	}

	[Fact]
	public void BobsInvitationIsAnsweredWithNoOrYesOrCancelled()
	{
		Player bob = new Player(room, "bob", "banana");
		LogIn("apple");
		Game.Until(() => GUIQuabetix.friendslist.Length == 1);
		bob.Say("CHESS Invitation from bob to alice");
		Game.Until(() => GUIQuabetix.invitedby == "bob");
		Assert.NotNull(Game.Shown(GUIQuabetix.msgstring));
		Game.Run("click No");
		Assert.Equal("", GUIQuabetix.invitedby);
		Game.Until(() => bob.Poll().Contains("*CHESS Invitation denied from alice to bob"));

		bob.Say("CHESS Invitation from bob to alice");
		Game.Until(() => GUIQuabetix.invitedby == "bob");
		bob.Say("CHESS Invitation cancelled from bob to alice");
		Game.Until(() => GUIQuabetix.invitedby == "");

		bob.Say("CHESS Invitation from bob to alice");
		Game.Until(() => GUIQuabetix.invitedby == "bob");
		Game.Run("click Yes");
		Game.Until(() => Application.loadedLevelName == "Game");
		Assert.Equal("bob", GUIQuabetix.opponent);
		// Here the opponent invited, so the id starts with its name and the local player waits;
		// the acceptance reaches the opponent as a line.
		Assert.Equal("bob-alice", GUIQuabetix.gameID);
		Assert.False(GUISettingss.isMyTurn);
		Game.Until(() => bob.Poll().Contains("*CHESS Invitation accepted from alice to bob"));
	}

	[Fact]
	public void MovesPromotionsAndChatCrossTheRoom()
	{
		Player bob = InGame();
		// Polling moves the marker past the invitation lines, so later Poll checks see only new
		// lines.
		bob.Poll();
		bob.Say("Game move from bob to alice move = e2-e4");
		// The local side waits for its turn and for the engine to finish applying the received
		// move.
		Game.Until(() => GUISettingss.isMyTurn && GUISettingss.chessEngine.IsFinished);
		Assert.Equal("wPawn", GUISettingss.chessEngine.At("e4"));
		Assert.Equal("black", GUISettingss.chessEngine.GameTurn);
		Game.Run("send ChessManager SendPlayMessage e7-e5");
		Game.Until(() => bob.Poll().Contains("*Game move from alice to bob move = e7-e5"));

		// The engine is swapped for a position where black's pawn reached a1; with promotedSq and
		// onlineMessage set, PromotePawn appends the piece to the outgoing move.
		GUISettingss.chessEngine = Chess.Position("Ke1 ke8 pa2", "black").Play("a2-a1");
		ChessManager manager = (ChessManager)PlayerLoop.objects.Find(o => o.name == "ChessManager").GetComponent(typeof(ChessManager));
		manager.promotedSq = "a1";
		manager.onlineMessage = "a2-a1";
		Game.Run("send ChessManager PromotePawn knight");
		Game.Until(() => bob.Poll().Contains("*Game move from alice to bob move = a2-a1-knight"));

		GUISettingss.chessEngine = Chess.Position("Ke1 Pa7 ke8", "white");
		// A third part in an incoming move promotes: iPromote gets the piece and slot 8 is set.
		bob.Say("Game move from bob to alice move = a7-a8-queen");
		bob.Say("Send Message from bob to alice: good luck");
		// Chat lines reach the log with the sender name padded.
		Game.Until(() => GUINavegation.chatLog.Contains("bob     :  good luck"));
		Assert.Equal("queen", GUISettingss.chessEngine.iPromote);
		Assert.Equal("y", GUISettingss.chessEngine.gameMove[8]);
	}

	[Fact]
	public void ASurrenderEndsTheGameForTheOtherSide()
	{
		Player bob = InGame();
		bob.Say("Send Surrender message from bob to alice");
		Game.Until(() => GUINavegation.finished);
		Assert.Equal("alice", GUINavegation.winner);
	}

	[Fact]
	public void StopGameLogsOutAndReturnsToSettings()
	{
		Player bob = InGame();
		// Stop Game returns to Settings, logs out and removes the local player from the room list.
		bob.Say("Stop Game from bob to alice");
		Game.Until(() => Application.loadedLevelName == "Settings");
		Assert.Contains("Game terminated by bob", GUINavegation.chatLog);
		Assert.False(GUIQuabetix.loggedin);
		Assert.DoesNotContain("#alice*", bob.Online());
	}

	[Fact]
	public void AnOpponentWhoStopsPollingEndsTheGame()
	{
		room.Dispose();
		// With a drop time of 1 the opponent, who never polls again, is soon reported offline and
		// the game disconnects.
		room = new Room(1);
		InGame();
		Game.Until(() => Application.loadedLevelName == "Settings");
		Assert.Contains("bob is not online. Disconnecting...", GUINavegation.chatLog);
		Assert.False(GUIQuabetix.loggedin);
	}

	[Fact]
	public void AServerErrorEndsTheGameAndLogsOut()
	{
		InGame();
		// Stopping the server mid-game makes room requests fail; the game logs out and falls back
		// to mode 0.
		room.Dispose();
		Game.Until(() => !GUIQuabetix.loggedin && GUISettingss.selectionMode == 0);
		Assert.Contains("Game Room Error", GUINavegation.chatLog);
	}

	[Fact]
	public void LogoutAndLeavingOnlineLeaveTheRoom()
	{
		Player bob = new Player(room, "bob", "banana");
		LogIn("apple");
		Assert.Contains("#alice*", bob.Online());
		Game.Until(() => GUIQuabetix.friendslist.Length == 1);
		// Logout clears loggedin, re-enables the modes and takes the player off the room list.
		Game.Run("frames 1", "click Logout");
		Game.Until(() => !GUIQuabetix.loggedin);
		Assert.False(GUISettingss.disabled);
		Assert.DoesNotContain("#alice*", bob.Online());

		Game.Run("click Login");
		Game.Until(() => GUIQuabetix.loggedin);
		Assert.Contains("#alice*", bob.Online());
		// Leaving Online by setting selectionMode to 0 also logs out.
		GUISettingss.selectionMode = 0;
		Game.Until(() => !GUIQuabetix.loggedin);
		Assert.DoesNotContain("#alice*", bob.Online());
	}
}
