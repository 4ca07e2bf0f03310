/*
 * Bridges the chess engine held in GUISettingss to the Unity scene: it builds the 8×8 board and
 * pieces from the engine state, mirrors engine requests to restore or promote pieces, spawns
 * replay ghosts and speaks turn announcements. Awake sets up or resets the engine before Start
 * places squares and pieces, so every Find by square name relies on Start having run. Update polls
 * engine strings each frame and clears each request once it is handled. In mode 2, a Beacon loop
 * polls a chat server every two seconds, applies the opponent's move messages to the engine and
 * sends local moves through SendMsg, logging out when the opponent disappears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable]
public class ChessManager : MonoBehaviour
{
	public GameObject square;
	/// <summary>
	/// Prefab used for squares when drag-and-drop is off; square is used otherwise.
	/// </summary>
	public GameObject squareSel;
	public GameObject promotedPiece;
	/// <summary>
	/// Name of the square holding the pawn awaiting promotion, such as "e8"; both promote methods
	/// read it and then clear it.
	/// </summary>
	public string promotedSq;
	/// <summary>
	/// Pending move text for the online opponent; Update sends it only while no promotion is open.
	/// </summary>
	public string onlineMessage;
	public string selectedSquare;
	public string currentTurn;
	public bool myTurn;
	private Transform myTransform;
	private ChessRepo chessRepo;
	private GameObject[] mySet;
	private GameObject[] myGhostSet;
	private int iterI;
	private int iterJ;
	private GameObject objPiece;
	private string[] restoreData;
	private string[] restorePData;
	private int restoreIndex;
	private int restorePIndex;
	/// <summary>
	/// Stored as object and read through RuntimeServices.ToBool, so any assigned value is judged by
	/// that conversion rather than by a plain bool test.
	/// </summary>
	[NonSerialized]
	public static object isPromotion;
	[NonSerialized]
	public static object turnComplete;
	private int disconncounter;
	private WWWForm form;
	private WWWForm form2;
	private string userslist;
	private string mssglist;
	private UnityScript.Lang.Array friendsHelper;
	private bool friendconnected;
	private int n;
	private string ttime;
	private string tsender;
	private string tmessage;
	private string[] words;
	private string[] tMoveMessage;
	private string[] replayData;
	private int ghostIndex;
	/// <summary>
	/// Turn string from the last frame, compared in Update so a turn announcement is spoken once
	/// per change.
	/// </summary>
	private string prevTurn;

	/// <summary>
	/// Maps a column index 0–7 to its file letter, giving square names such as "e2".
	/// </summary>
	[NonSerialized]
	public static string[] lettersCood = new string[]
	{
		"a",
		"b",
		"c",
		"d",
		"e",
		"f",
		"g",
		"h"
	};

	/// <summary>
	/// Runs before Start, so the engine is ready when Start reads pieces from it. Mode 2 always
	/// restarts with no computer side and an empty myColor. Otherwise the engine restarts only for
	/// a fresh game that was not loaded.
	/// </summary>
	public virtual void Awake()
	{
		chessRepo = (ChessRepo)GetComponent(typeof(ChessRepo));
		GUISettingss.gameReady = false;
		if (null == GUISettingss.chessEngine)
		{
			GUISettingss.chessEngine = new ChessClassicEngine();
		}
		// Search depth is 2 plus the chosen level, so level 1 gives depth 3.
		GUISettingss.chessEngine.treeDepth = 2 + GUISettingss.selectionLevel;
		if (2 == GUISettingss.selectionMode)
		{
			GUISettingss.chessEngine.isAgainstComputer = false;
			GUISettingss.chessEngine.myColor = string.Empty;
			GUISettingss.chessEngine.Restart();
		}
		else if (!GUISettingss.isLoadedMatch && (GUINavegation.gamestate == "RESTART" || GUISettingss.startNewGame))
		{
			GUISettingss.chessEngine.isAgainstComputer = 0 == GUISettingss.selectionMode;
			// Only a computer game gets a color tag: colorSelection 0 makes the computer black.
			GUISettingss.chessEngine.myColor = (!GUISettingss.chessEngine.isAgainstComputer) ? string.Empty : ((0 == GUISettingss.colorSelection) ? "computerBlack" : "computerWhite");
			GUISettingss.chessEngine.Restart();
		}
		// Both flags are cleared so a later scene load keeps the current engine state instead of
		// restarting it.
		GUINavegation.gamestate = string.Empty;
		GUISettingss.startNewGame = false;
	}

	/// <summary>
	/// Builds the board and the pieces, then starts the computer, the online poll or a turn
	/// announcement depending on the mode.
	/// </summary>
	public virtual void Start()
	{
		myTransform = transform;
		turnComplete = true;
		isPromotion = false;
		onlineMessage = string.Empty;
		disconncounter = 0;
		mySet = chessRepo.GetChessSet(GUISettingss.selectionSet);
		myGhostSet = chessRepo.GetGhostSet(GUISettingss.selectionSet);
		GameObject board = (GameObject)Instantiate(chessRepo.GetChessSet(GUISettingss.selectionBoard)[(int)ChessClassicEngine.setPieces.board], Vector3.zero, Quaternion.identity);
		Quaternion rotation = board.transform.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		// Turns the board model 180 degrees around y.
		eulerAngles.y = 180;
		rotation.eulerAngles = eulerAngles;
		board.transform.rotation = rotation;
		Vector3 position = Vector3.zero;
		for (iterI = 0; iterI < 8; iterI++)
		{
			for (iterJ = 0; iterJ < 8; iterJ++)
			{
				// Squares are 1.4 apart and centered on the origin: column 0 sits at -4.9 and
				// column 7 at 4.9.
				position.x = -4.9f + 1.4f * iterJ;
				position.z = -4.9f + 1.4f * iterI;
				position.y = 0.03f;
				GameObject boardSquare = (GameObject)Instantiate((!GUISettingss.useDragDrop) ? squareSel : square, position, Quaternion.identity);
				// Row iterI and column iterJ give names such as "e2" for iterJ 4 and iterI 1.
				boardSquare.name = lettersCood[iterJ] + (iterI + 1).ToString();
				// Parenting each square under this transform lets myTransform.Find(name) locate it
				// later by its square name.
				boardSquare.transform.parent = transform;
				CreatePieceAt(boardSquare.name, GUISettingss.chessEngine.GetPieceAt(iterJ, iterI));
			}
		}
		GUISettingss.gameReady = true;
		// The computer moves first only when the engine's turn string names the computer side.
		if (GUISettingss.chessEngine.isAgainstComputer && GUISettingss.chessEngine.GameTurn.Contains("computer"))
		{
			StartCoroutine(StartComputer());
		}
		if (2 == GUISettingss.selectionMode)
		{
			StartCoroutine(Beacon());
			GUINavegation.gameStarted = true;
		}
		else
		{
			GUISettingss.isMyTurn = true;
		}
		// Mode 0 picks player1 when myColor lacks "hite" and player2 otherwise. Mode 1 names
		// player2 only when the turn is exactly "black".
		if (0 == GUISettingss.selectionMode)
		{
			if (!GUISettingss.chessEngine.GameTurn.Contains("computer"))
			{
				StartCoroutine(SpeakString("your turn " + ((!GUISettingss.chessEngine.myColor.Contains("hite")) ? GUISettingss.player1 : GUISettingss.player2)));
			}
		}
		else if (1 == GUISettingss.selectionMode)
		{
			StartCoroutine(SpeakString("your turn " + ((!GUISettingss.chessEngine.GameTurn.Equals("black")) ? GUISettingss.player1 : GUISettingss.player2)));
		}
		else if (2 == GUISettingss.selectionMode && GUISettingss.isMyTurn)
		{
			StartCoroutine(SpeakString("your turn " + GUIQuabetix.username));
		}
		prevTurn = GUISettingss.chessEngine.GameTurn;
	}

	/// <summary>
	/// Handles one-shot requests that the engine leaves in strings, then tracks turn changes.
	/// </summary>
	public virtual void Update()
	{
		if (!GUISettingss.chessEngine.restorePiece.Equals(string.Empty))
		{
			// Format is color-type-square, such as "black-queen-d8".
			restoreData = GUISettingss.chessEngine.restorePiece.Split('-');
			// Black indices start 6 above white. A type not listed, such as king, keeps the base
			// index: "black-queen-d8" gives 6 + 5 = 11.
			restoreIndex = ((!restoreData[0].Equals("white")) ? 6 : 0);
			if (restoreData[1].Equals("pawn"))
			{
				restoreIndex++;
			}
			else if (restoreData[1].Equals("rook"))
			{
				restoreIndex += 2;
			}
			else if (restoreData[1].Equals("knight"))
			{
				restoreIndex += 3;
			}
			else if (restoreData[1].Equals("bishop"))
			{
				restoreIndex += 4;
			}
			else if (restoreData[1].Equals("queen"))
			{
				restoreIndex += 5;
			}
			objPiece = (GameObject)Instantiate(mySet[restoreIndex], myTransform.Find(restoreData[2]).position, Quaternion.identity);
			GUISettingss.chessEngine.restorePiece = string.Empty;
		}
		if (!GUISettingss.chessEngine.restorePawnPiece.Equals(string.Empty))
		{
			restorePData = GUISettingss.chessEngine.restorePawnPiece.Split('-');
			// Pawn restores use the engine's own wPawn and bPawn indices instead of the offset
			// table above.
			restorePIndex = (int)((!restorePData[0].Equals("white")) ? ChessClassicEngine.setPieces.bPawn : ChessClassicEngine.setPieces.wPawn);
			objPiece = (GameObject)Instantiate(mySet[restorePIndex], myTransform.Find(restorePData[2]).position, Quaternion.identity);
			GUISettingss.chessEngine.restorePawnPiece = string.Empty;
		}
		// Holds the move text back while a promotion choice is open; PromotePawn then adds the
		// chosen piece and sends it.
		if (2 == GUISettingss.selectionMode && !onlineMessage.Equals(string.Empty) && !RuntimeServices.ToBool(isPromotion))
		{
			SendPlayMessage(onlineMessage);
			onlineMessage = string.Empty;
		}
		currentTurn = GUISettingss.chessEngine.GameTurn;
		myTurn = GUISettingss.isMyTurn;
		// Announcements repeat the Start rules; mode 2 is left out because Beam speaks when the
		// opponent's move arrives.
		if (prevTurn != GUISettingss.chessEngine.GameTurn)
		{
			if (0 == GUISettingss.selectionMode)
			{
				if (!GUISettingss.chessEngine.GameTurn.Contains("computer"))
				{
					StartCoroutine(SpeakString("your turn " + ((!GUISettingss.chessEngine.myColor.Contains("hite")) ? GUISettingss.player1 : GUISettingss.player2)));
				}
			}
			else if (1 == GUISettingss.selectionMode)
			{
				StartCoroutine(SpeakString("your turn " + ((!GUISettingss.chessEngine.GameTurn.Equals("black")) ? GUISettingss.player1 : GUISettingss.player2)));
			}
			prevTurn = GUISettingss.chessEngine.GameTurn;
		}
	}

	/// <summary>
	/// Ids of zero or less mean an empty square, so nothing is spawned for them.
	/// </summary>
	public virtual void CreatePieceAt(string sq, int pieceId)
	{
		if (0 < pieceId)
		{
			objPiece = (GameObject)Instantiate(mySet[pieceId], myTransform.Find(sq).position, Quaternion.identity);
		}
	}

	/// <summary>
	/// Replaces the promoted pawn's model with the chosen piece, colored white when GameTurn
	/// contains "hite". It then tells the engine the square and piece, and in mode 2 sends the held
	/// move with "-piece" appended, for example "e7-e8-queen".
	/// </summary>
	public virtual void PromotePawn(string newPiece)
	{
		// Clears the flag first so the send check below, which requires no open promotion, can
		// pass.
		isPromotion = false;
		UnityEngine.Object.Destroy(promotedPiece);
		if (newPiece.Equals("rook"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bRook : ChessClassicEngine.setPieces.wRook)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("knight"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bKnight : ChessClassicEngine.setPieces.wKnight)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("bishop"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bBishop : ChessClassicEngine.setPieces.wBishop)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("queen"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bQueen : ChessClassicEngine.setPieces.wQueen)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		GUISettingss.chessEngine.PromotePlayerPawn(promotedSq + "-" + newPiece);
		promotedSq = string.Empty;
		if (2 == GUISettingss.selectionMode && !onlineMessage.Equals(string.Empty) && !RuntimeServices.ToBool(isPromotion))
		{
			onlineMessage = onlineMessage + ("-" + newPiece);
			SendPlayMessage(onlineMessage);
			onlineMessage = string.Empty;
		}
	}

	/// <summary>
	/// Outside mode 2 the colors are the reverse of PromotePawn: a white piece is chosen when
	/// GameTurn lacks "hite". In mode 2 the mapping matches PromotePawn. Nothing is sent to the
	/// server from here.
	/// </summary>
	public virtual void PromoteComputerPawn(string newPiece)
	{
		isPromotion = false;
		Destroy(promotedPiece);
		if (2 != GUISettingss.selectionMode)
		{
			if (newPiece.Equals("rook"))
			{
				objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.wRook : ChessClassicEngine.setPieces.bRook)], myTransform.Find(promotedSq).position, Quaternion.identity);
			}
			else if (newPiece.Equals("knight"))
			{
				objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.wKnight : ChessClassicEngine.setPieces.bKnight)], myTransform.Find(promotedSq).position, Quaternion.identity);
			}
			else if (newPiece.Equals("bishop"))
			{
				objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.wBishop : ChessClassicEngine.setPieces.bBishop)], myTransform.Find(promotedSq).position, Quaternion.identity);
			}
			else if (newPiece.Equals("queen"))
			{
				objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.wQueen : ChessClassicEngine.setPieces.bQueen)], myTransform.Find(promotedSq).position, Quaternion.identity);
			}
		}
		else if (newPiece.Equals("rook"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bRook : ChessClassicEngine.setPieces.wRook)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("knight"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bKnight : ChessClassicEngine.setPieces.wKnight)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("bishop"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bBishop : ChessClassicEngine.setPieces.wBishop)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		else if (newPiece.Equals("queen"))
		{
			objPiece = (GameObject)Instantiate(mySet[(int)((!GUISettingss.chessEngine.GameTurn.Contains("hite")) ? ChessClassicEngine.setPieces.bQueen : ChessClassicEngine.setPieces.wQueen)], myTransform.Find(promotedSq).position, Quaternion.identity);
		}
		// The engine is told through the same call as for player promotions, with text such as
		// "a1-knight".
		GUISettingss.chessEngine.PromotePlayerPawn(promotedSq + "-" + newPiece);
		promotedSq = string.Empty;
	}

	/// <summary>
	/// Shows a replayed move as ghost pieces, first removing any earlier ghosts. Input is
	/// color-type-from-to, and a king move with more fields also carries the castling rook's from
	/// and to squares in fields 6 and 7.
	/// </summary>
	public virtual void StartReplay(string strPlay)
	{
		if (GUISettingss.replayPiece)
		{
			UnityEngine.Object.Destroy(GUISettingss.replayPiece);
		}
		if (GUISettingss.replayCastlePiece)
		{
			UnityEngine.Object.Destroy(GUISettingss.replayCastlePiece);
		}
		replayData = strPlay.Split('-');
		// Fewer than four fields means no from and to squares, so nothing is spawned.
		if (replayData.Length < 4)
		{
			return;
		}
		// The ghost set is ordered differently from mySet: rook +1 through king +5, and an
		// unlisted type keeps the base index.
		ghostIndex = ((!replayData[0].Equals("white")) ? 6 : 0);
		if (replayData[1].Equals("rook"))
		{
			ghostIndex++;
		}
		else if (replayData[1].Equals("knight"))
		{
			ghostIndex += 2;
		}
		else if (replayData[1].Equals("bishop"))
		{
			ghostIndex += 3;
		}
		else if (replayData[1].Equals("queen"))
		{
			ghostIndex += 4;
		}
		else if (replayData[1].Equals("king"))
		{
			ghostIndex += 5;
			if (replayData.Length > 4)
			{
				// For a king, ghostIndex minus 4 lands on the rook: white king 5 − 4 = 1, black
				// king 11 − 4 = 7.
				GUISettingss.replayCastlePiece = (GameObject)Instantiate(myGhostSet[ghostIndex - 4], myTransform.Find(replayData[6]).position, Quaternion.identity);
				(GUISettingss.replayCastlePiece.GetComponent(typeof(GhostPieceControl)) as GhostPieceControl).strFrom = replayData[6];
				(GUISettingss.replayCastlePiece.GetComponent(typeof(GhostPieceControl)) as GhostPieceControl).strTo = replayData[7];
			}
		}
		// The ghost starts on its from square; GhostPieceControl receives both squares in strFrom
		// and strTo.
		GUISettingss.replayPiece = (GameObject)Instantiate(myGhostSet[ghostIndex], myTransform.Find(replayData[2]).position, Quaternion.identity);
		(GUISettingss.replayPiece.GetComponent(typeof(GhostPieceControl)) as GhostPieceControl).strFrom = replayData[2];
		(GUISettingss.replayPiece.GetComponent(typeof(GhostPieceControl)) as GhostPieceControl).strTo = replayData[3];
	}

	/// <summary>
	/// Waits one second before asking the engine for the computer's move.
	/// </summary>
	public virtual IEnumerator StartComputer()
	{
		yield return new WaitForSeconds(1);
		GUISettingss.chessEngine.CalculateMyMove();
	}

	/// <summary>
	/// Speaks only on OS X platforms, by starting the external say process with a volume tag set to
	/// half of volumeFX. Other platforms finish at once.
	/// </summary>
	public virtual IEnumerator SpeakString(string s)
	{
		if (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			System.Diagnostics.Process.Start("say", "[[volm " + (GUISettingss.volumeFX * 0.5f) + "]]" + s);
			yield return new WaitForSeconds(2);
		}
	}

	/// <summary>
	/// Sends only in mode 2 while logged in. Beam reads the move from the ninth word, so the
	/// usernames must contain no spaces.
	/// </summary>
	public virtual void SendPlayMessage(string playMessage)
	{
		if (2 == GUISettingss.selectionMode && GUIQuabetix.loggedin)
		{
			StartCoroutine(SendMsg("Game move from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent + " move = " + playMessage));
		}
	}

	/// <summary>
	/// Polls every two seconds after each Beam finishes; the loop ends once Logout clears loggedin.
	/// </summary>
	public virtual IEnumerator Beacon()
	{
		while (GUIQuabetix.loggedin)
		{
			yield return StartCoroutine(Beam());
			yield return new WaitForSeconds(2);
		}
	}

	/// <summary>
	/// Posts the session fields and parses the reply, which has the form lastID^messages^users. The
	/// user list shows whether the opponent is still present, and the messages carry moves,
	/// surrender, stop and chat lines.
	/// </summary>
	public virtual IEnumerator Beam()
	{
		form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW hs_get = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_get;
		// On a failed request the game is shown as an error, the invite is cleared, logout starts
		// without being awaited, the server game is deleted and the mode drops to 0.
		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\n" + "Game Room Error: " + hs_get.error;
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2);
			GUIQuabetix.invited = string.Empty;
			GUIQuabetix.invitedby = string.Empty;
			StartCoroutine(Logout());
			GUINavegation.showchat = false;
			WWW hs_delete = new WWW("http://chessroom.example/ChessRoom/deletegame.php?gameID=" + GUIQuabetix.gameID);
			yield return hs_delete;
			GUISettingss.selectionMode = 0;
		}
		else
		{
			userslist = hs_get.text;
			// Each '^' split depends on the previous one, so the order of these three cuts
			// matters.
			GUIQuabetix.lastID = userslist.Substring(0, userslist.IndexOf("^"));
			userslist = userslist.Substring(userslist.IndexOf("^") + 1);
			mssglist = userslist.Substring(0, userslist.IndexOf("^")) + "|";
			// The trailing "|" ends the last entry too, so each loop below runs while more than
			// one character is left.
			userslist = userslist.Substring(userslist.IndexOf("^") + 1) + "|";
			friendsHelper = new UnityScript.Lang.Array();
			while (1 < userslist.Length)
			{
				// Skips entries whose text before '*' contains the fixed lowercase substring,
				// compared case-insensitively.
				if (userslist.Substring(0, userslist.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
				{
					friendsHelper.Push(userslist.Substring(0, userslist.IndexOf("*")));
				}
				userslist = userslist.Substring(userslist.IndexOf("|") + 1);
			}
			friendconnected = false;
			if (0 < friendsHelper.length)
			{
				string[] nicknameP = new string[friendsHelper.length];
				string[] myidP = new string[friendsHelper.length];
				n = 0;
				while (n < friendsHelper.length)
				{
					string eachonlineP = friendsHelper[n] as string;
					// Each kept entry is id#nickname; only a nickname equal to the opponent's name
					// sets friendconnected.
					myidP[n] = eachonlineP.Substring(0, eachonlineP.IndexOf("#"));
					nicknameP[n] = eachonlineP.Substring(eachonlineP.IndexOf("#") + 1);
					if (GUIQuabetix.opponent == nicknameP[n])
					{
						friendconnected = true;
					}
					n++;
				}
			}
			if (!friendconnected)
			{
				disconncounter++;
				// Counts consecutive polls that miss the opponent: the fourth miss in a row
				// disconnects, restarts the engine and loads the Settings scene.
				if (disconncounter > 3)
				{
					GUINavegation.chatLog = GUINavegation.chatLog + "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
					GUINavegation.showchat = true;
					yield return new WaitForSeconds(2);
					GUIQuabetix.invited = string.Empty;
					GUIQuabetix.invitedby = string.Empty;
					StartCoroutine(Logout());
					GUINavegation.showchat = false;
					WWW hs_delete = new WWW("http://chessroom.example/ChessRoom/deletegame.php?gameID=" + GUIQuabetix.gameID);
					yield return hs_delete;
					yield return new WaitForSeconds(2);
					GUISettingss.chessEngine.Restart();
					Application.LoadLevel("Settings");
				}
			}
			else
			{
				// A single poll that finds the opponent resets the count.
				disconncounter = 0;
			}
			while (mssglist.Length > 1)
			{
				ttime = mssglist.Substring(0, mssglist.IndexOf("*"));
				mssglist = mssglist.Substring(mssglist.IndexOf("*") + 1);
				// Each message reads time*...#sender*text|, and the sender is the part between '#'
				// and the next '*'.
				tsender = mssglist.Substring(mssglist.IndexOf("#") + 1, mssglist.IndexOf("*") - mssglist.IndexOf("#") - 1);
				mssglist = mssglist.Substring(mssglist.IndexOf("*") + 1);
				tmessage = mssglist.Substring(0, mssglist.IndexOf("|"));
				mssglist = mssglist.Substring(mssglist.IndexOf("|") + 1);
				words = tmessage.Split(' ');
				// In "Game move from A to B move = X", X is word 8 (counting from 0), so a message
				// needs more than eight words.
				if (tsender == GUIQuabetix.opponent && tmessage.IndexOf("Game move from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1 && words.Length > 8)
				{
					tMoveMessage = words[8].Split('-');
					// A move without both squares skips this message entirely, so the other checks
					// below do not run for it.
					if (tMoveMessage.Length < 2 || string.IsNullOrEmpty(tMoveMessage[0]) || string.IsNullOrEmpty(tMoveMessage[1]))
					{
						continue;
					}
					// The third field is the promotion piece when present and null otherwise.
					GUISettingss.chessEngine.PutMove(tMoveMessage[0], tMoveMessage[1], (3 <= tMoveMessage.Length) ? tMoveMessage[2] : null, true);
					// Announces only on the change to my turn, so the same move seen twice is not
					// spoken twice.
					if (!GUISettingss.isMyTurn)
					{
						GUISettingss.isMyTurn = true;
						StartCoroutine(SpeakString("your turn " + GUIQuabetix.username));
					}
				}
				if (tsender == GUIQuabetix.opponent && tmessage.IndexOf("Send Surrender message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
				{
					// The winner is the opponent if it was my turn when the surrender arrived, and
					// me otherwise.
					if (GUISettingss.isMyTurn)
					{
						GUINavegation.winner = GUIQuabetix.opponent;
					}
					else
					{
						GUINavegation.winner = GUIQuabetix.username;
					}
					GUINavegation.finished = true;
				}
				// Unlike the other disconnect paths, this one does not request deletion of the
				// server game.
				if (tsender == GUIQuabetix.opponent && tmessage.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
				{
					GUINavegation.chatLog = GUINavegation.chatLog + "\nGame terminated by " + GUIQuabetix.opponent + "\nDisconnecting...";
					GUINavegation.showchat = true;
					yield return new WaitForSeconds(2);
					GUIQuabetix.invited = string.Empty;
					GUIQuabetix.invitedby = string.Empty;
					StartCoroutine(Logout());
					GUINavegation.showchat = false;
					yield return new WaitForSeconds(2);
					GUISettingss.chessEngine.Restart();
					Application.LoadLevel("Settings");
				}
				if (tsender == GUIQuabetix.opponent && tmessage.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
				{
					// The opponent's name is padded with spaces and cut to 8 characters, so "bob"
					// becomes "bob     ", followed by the text after the first ':'.
					GUINavegation.chatLog = GUINavegation.chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + tmessage.Substring(tmessage.IndexOf(":") + 1);
					GUINavegation.showchat = true;
				}
			}
		}
	}

	/// <summary>
	/// Posts the same session fields as Beam plus the line to send; a failure is only written to
	/// the chat log.
	/// </summary>
	public virtual IEnumerator SendMsg(string msg)
	{
		form2 = new WWWForm();
		form2.AddField("ajx_user", GUIQuabetix.userid);
		form2.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form2.AddField("ajx_last", GUIQuabetix.lastID);
		form2.AddField("ajx_zone", 0);
		form2.AddField("rnd", 36843314);
		form2.AddField("ajx_line", msg);
		form2.AddField("ajx_lbiu", "000");
		form2.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form2);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\n" + "Message Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}

	/// <summary>
	/// The logout request's outcome is only printed; the flags below are reset in either case, and
	/// clearing loggedin ends Beacon.
	/// </summary>
	public virtual IEnumerator Logout()
	{
		WWW hs_out = new WWW(GUIQuabetix.servername + "login.php?blab_name=" + GUIQuabetix.username);
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error))
		{
			print("Error: " + hs_out.error);
		}
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}
}
