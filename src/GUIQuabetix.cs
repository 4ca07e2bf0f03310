/*
 * Connects the player to an HTTP game room. TestAndLogin checks that the room answers, then runs
 * Login, which takes the numeric login reply as the user id and polls the room every two seconds.
 * ReadRoom rebuilds the players list from each answer and passes new messages to ReadInvitation,
 * whose handshake over invited, invitedby and opponent ends in Gotoplay loading the Game scene.
 * All state is static, and Awake keeps the latest instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GUIQuabetix : MonoBehaviour {

	static public GUIQuabetix instance;

	static public bool loggedin = false;
	static public string username = string.Empty;
	static public string password = string.Empty;
	static public bool allTests = false;
	static public string errorstring = string.Empty;

	//Game room: CHESS_ROOM_URL points the game at another server
	static public string servername = Environment.GetEnvironmentVariable("CHESS_ROOM_URL") ?? "http://chessroom.example/ChessRoom/";
	static public string userid = string.Empty;
	static public string status = string.Empty;
	/// <summary>
	/// Id of the last room message seen: sent with each poll, reset to "0" at login and replaced by
	/// the first field of every answer.
	/// </summary>
	static public string lastID = "0";
	static public string gameID = string.Empty;
	static public string protocol = "CHESS";

	//Invitations
	static public string opponent = string.Empty;
	static public string invited = string.Empty;
	static public string invitedby = string.Empty;
	static public string msgstring = string.Empty;

	//Online players
	static public string[] friendslist = new string[0];
	static public string[] statuslist = new string[0];
	/// <summary>
	/// Index into friendslist; ReadRoom sets it back to 0 when the list gets shorter than it.
	/// </summary>
	static public int selectfriend = 0;
	static public int prevSelectfriend = 0;
	static public Vector2 scrollViewVector = Vector2.zero;

	public virtual void Awake(){
		instance = this;
	}

	/// <summary>
	/// A failed probe stops before Login and leaves allTests false. Login is stepped inline, with
	/// its yields passed through, so both run as one coroutine.
	/// </summary>
	public virtual IEnumerator TestAndLogin(){
		WWW hs_test = new WWW(servername + "aroom.php");
		yield return hs_test;
		if(!string.IsNullOrEmpty(hs_test.error)){
			errorstring = "The game room does not answer: " + hs_test.error;
			yield break;
		}
		allTests = true;
		IEnumerator login = Login();
		while(login.MoveNext()) yield return login.Current;
	}

	// Logs in, then reads the room while logged in and not in a game.
	public virtual IEnumerator Login(){
		WWWForm form = new WWWForm();
		form.AddField("blab_name", username);
		form.AddField("blab_pass", password);
		WWW hs_login = new WWW(servername + "login.php", form);
		yield return hs_login;
		int id;
		// Login succeeds only with no transport error and a reply that parses as an integer; any
		// other reply becomes errorstring, trimmed.
		if(!string.IsNullOrEmpty(hs_login.error) || !int.TryParse(hs_login.text.Trim(), out id)){
			errorstring = string.IsNullOrEmpty(hs_login.error) ? hs_login.text.Trim() : "Login Error: " + hs_login.error;
			yield break;
		}
		errorstring = string.Empty;
		userid = id.ToString();
		lastID = "0";
		loggedin = true;
		GUISettingss.disabled = true;
		// The first answer only tells where the room stands; older messages are not read.
		bool first = true;
		while(loggedin && !GUINavegation.gameStarted){
			WWW hs_get = new WWW(servername + "aroom.php", RoomForm());
			yield return hs_get;
			if(!string.IsNullOrEmpty(hs_get.error)) errorstring = "Game Room Error: " + hs_get.error;
			else if(loggedin) ReadRoom(hs_get.text, first);
			// first is cleared even when the first poll fails, so the next good answer already has
			// its messages read.
			first = false;
			yield return new WaitForSeconds(2);
		}
	}

	public virtual IEnumerator Logout(){
		WWW hs_out = new WWW(servername + "login.php?blab_name=" + username);
		yield return hs_out;
		if(!string.IsNullOrEmpty(hs_out.error)) print("Error: " + hs_out.error);
		GUISettingss.disabled = false;
		loggedin = false;
	}

	public virtual IEnumerator SendMsg(string msg){
		WWWForm form = RoomForm();
		form.AddField("ajx_line", msg);
		WWW hs_send = new WWW(servername + "aroom.php", form);
		yield return hs_send;
		if(!string.IsNullOrEmpty(hs_send.error)) errorstring = "Message Error: " + hs_send.error;
	}

	/// <summary>
	/// Does nothing while no player is listed. Otherwise it marks the selected player as invited
	/// before sending, since ReadInvitation takes answers only from that name.
	/// </summary>
	public virtual void Invite(){
		if(friendslist.Length == 0) return;
		invited = friendslist[selectfriend];
		msgstring = "Waiting for " + invited + "...";
		StartCoroutine(SendMsg(protocol+" Invitation from "+username+" to "+invited));
	}

	// The inviter moves first, as white.
	public virtual void Gotoplay(int mode){
		GUISettingss.selectionMode = mode;
		// isMyTurn is false only when invited holds this player's own name, and then the
		// opponent's name comes first in gameID. For ann, who invited bob, isMyTurn is true and
		// gameID is "ann-bob".
		GUISettingss.isMyTurn = invited != username;
		gameID = GUISettingss.isMyTurn ? username+"-"+opponent : opponent+"-"+username;
		Application.LoadLevel("Game");
	}

	private WWWForm RoomForm(){
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", userid);
		form.AddField("ajx_name", status + username);
		form.AddField("ajx_last", lastID);
		return form;
	}

	// The room answers lastID^messages^users: messages time*userid#name*text|..., users userid#name*status|...
	private void ReadRoom(string room, bool first){
		// For the answer "12^^3#bob*online|", lastID becomes "12", friendslist ["bob"] and
		// statuslist ["online"]. A name lies between '#' and the first '*', and its status follows
		// that '*'. The player's own name and any name containing "quabetix" in any case are left
		// out.
		string[] parts = room.Split('^');
		lastID = parts[0];
		List<string> friends = new List<string>();
		List<string> states = new List<string>();
		foreach(string user in parts[2].Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries)){
			string name = user.Substring(user.IndexOf('#')+1, user.IndexOf('*')-user.IndexOf('#')-1);
			if(name != username && name.ToLower().IndexOf("quabetix") < 0){
				friends.Add(name);
				states.Add(user.Substring(user.IndexOf('*')+1));
			}
		}
		friendslist = friends.ToArray();
		statuslist = states.ToArray();
		if(selectfriend >= friendslist.Length) selectfriend = 0;
		if(first) return;
		foreach(string message in parts[1].Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries)){
			// The split yields at most three fields, so a '*' inside the text stays in it.
			// "5*3#bob*CHESS Invitation from bob to ann" gives sender bob and that text.
			string[] fields = message.Split(new char[]{'*'}, 3);
			ReadInvitation(fields[1].Substring(fields[1].IndexOf('#')+1), fields[2]);
		}
	}

	/// <summary>
	/// A text must match word for word, with the sender named in it and this player as receiver. A
	/// new invitation is taken only while neither invited nor invitedby is set. Accepted and denied
	/// count only from the invited player, and cancelled only from the inviter. Any other line,
	/// including this player's own messages, changes nothing.
	/// </summary>
	private void ReadInvitation(string sender, string text){
		if(text == protocol+" Invitation from "+sender+" to "+username && invited == string.Empty && invitedby == string.Empty){
			invitedby = sender;
			msgstring = sender + " invites you to play.";
		}
		else if(text == protocol+" Invitation accepted from "+sender+" to "+username && sender == invited){
			opponent = sender;
			Gotoplay(2);
		}
		else if(text == protocol+" Invitation denied from "+sender+" to "+username && sender == invited){
			invited = string.Empty;
			msgstring = string.Empty;
			errorstring = sender + " declined the invitation.";
		}
		else if(text == protocol+" Invitation cancelled from "+sender+" to "+username && sender == invitedby){
			invitedby = string.Empty;
			msgstring = string.Empty;
		}
	}
}
