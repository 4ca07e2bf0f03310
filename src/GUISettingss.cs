/*
 * Draws the start-menu settings screen with Unity's immediate-mode GUI and keeps the chosen
 * options in static fields that other scenes read. OnGUI runs every frame: it scales the layout,
 * draws the shared controls, then one branch per selectionMode value (0 practice, 1 local, 2
 * online), and finally the language flags. In local mode a saved match is loaded in three steps:
 * LoadFileList fills the file list, GetGameList fills the game list for the chosen file, and
 * ReadFromFile rebuilds the engine state and loads the "Game" scene. A language change starts
 * LanguageManager.LoadLanguage and DelayedPlayer, which swaps default player names for the new
 * language's wording.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUISettingss : MonoBehaviour {

	public int prevGame = 0;
	/// <summary>
	/// Holds selectionMode as it was at the start of this frame's mode controls, so a change made
	/// this frame can trigger a restart.
	/// </summary>
	public int prevMode;
	static public bool startNewGame = true;
	/// <summary>
	/// A static engine, so the board state set by ReadFromFile outlives the scene change to "Game".
	/// </summary>
	static public ChessClassicEngine chessEngine = new ChessClassicEngine();
	static public bool useDragDrop = false;

	static public bool isLoadedMatch = false;

	static public float volumeBG = 1.0f;
	static public float volumeFX = 1.0f;
	
	/// <summary>
	/// Move lists shared with other scenes; ReadFromFile fills sanPlayList with the stored moves
	/// and playList with the engine's output for those moves.
	/// </summary>
	static public UnityScript.Lang.Array playList = new UnityScript.Lang.Array();
	static public UnityScript.Lang.Array auxPlayList = new UnityScript.Lang.Array();
	static public UnityScript.Lang.Array sanPlayList = new UnityScript.Lang.Array();
	static public UnityScript.Lang.Array sanAuxPlayList = new UnityScript.Lang.Array();
	static public string printedList;
	static public float[] playTimes;
	
	static public string player1 = "Player 1";
	static public string oldPlayer1 = "Player 1";
	static public string player2 = "Player 2";
	static public string oldPlayer2 = "Player 2";
	static public string tempPlayer = string.Empty;
	
	static public string colorPlayer1 = "";
	static public string oldColorPlayer1 = "";
	static public string colorPlayer2 = "";
	static public string oldColorPlayer2 = "";
	
	static public bool gameReady = false;
	
	static public int round = 1;
	
	//Pieces
	static public GameObject replayPiece;
	static public GameObject replayCastlePiece;
	
	//Start Menu Elements
	
	static public bool isLoading = false;
	static public bool isSaving = false;
	static public int colorSelection = 0;
	static public int selectionLevel = 0;
	static public int selectionMode = 0;
	static public int selectionSet = 0;
	static public int selectionBoard = 0;
	static public int prevLevel = 0;
	static public bool disabled = false;
	
	static public bool startLoadedGame = false;
	static public int myturn = 1;
	static public bool isMyTurn = true;
	
	//Skins
	public GUISkin skintop;
	public GUISkin skinmiddle;
	public GUISkin skinbottom;
	public GUISkin skinrest;
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skingui;
	public GUISkin skinrestFixed;
	public GUISkin skinImage;
	public GUISkin skinOnlineList;
	public GUISkin skinOnlineStatus;
	
	/// <summary>
	/// 0 shows the list of saved files, 1 shows the games inside nameOfFile.
	/// </summary>
	private int loadStage = 0;
	
	private PlayStorage storage;
	
	private string nameOfFile = null;
	private string nameOfGame = null;
	private int nameIndex = 0;
	private string[] fileList;
	private string[] gameList;
	private int bNum;
	
	private Vector2 gameScrollPos = Vector2.zero;
	private Vector2 fileScrollPos = Vector2.zero;
	
	/// <summary>
	/// Content heights of the two scroll views, 40 pixels per list row, so the scroll range matches
	/// the number of buttons.
	/// </summary>
	private float labelLowerLimit = 0;
	private float labelLowerLimit2 = 0;

	static public bool chessLoadedGame = false;
	static public string chessBoardState;
	static public string chessPlayList;
	static public string chessSANPlayList;
	static public string chessPlayerTimes;
	static public string chessTurn;
	static public string chessAgainstComputer;
	static public string chessCheck;
	static public string chessPassant;
	
	static public bool onlinemode = false;
	static public bool netbook = false;
	
	static public bool lite = false;
	
	static public bool isTabLoading = false;
	
	private float lastClick = -1;
	
	/// <summary>
	/// -1 means no local sub-option is highlighted, 0 is New Match, 1 is Load Match.
	/// </summary>
	private int matchmode = -1;
	
	//Language Variables
	
	public RenderTexture rendTexture;
	
	static public int defaultLanguage = 0;
	static public string langsVersions = "";
	
	public GUISkin[] skinFlags;
	private int prevLang;
	
	public virtual void Start(){
		gameScrollPos = Vector2.zero;
		fileScrollPos = Vector2.zero;
		// Resets the load screen to the file list each time the menu is entered.
		loadStage = 0;
		GUINavegation.gameStarted = false;
		isLoadedMatch = false;
		matchmode = -1;
		// If the menu opens already in local mode, New Match starts highlighted.
		if(selectionMode == 1) matchmode = 0;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) isMobile = true;
		// Matches prevLang to the current language so the first OnGUI frame does not reload it.
		prevLang = defaultLanguage;
	}
	
	private int  maxwidth, maxheight;
	
	/// <summary>
	/// Reference width of the layout; narrower screens and mobile devices are scaled down to fit
	/// it.
	/// </summary>
	static public int widthLimit = 1280;

	private bool isMobile = false;
		
	public virtual void OnGUI(){

		//Horizontal Resizing
		maxwidth = Screen.width;
		maxheight = Screen.height;
		
		// Scales the whole GUI uniformly by Screen.width/widthLimit and draws in a virtual space
		// that is widthLimit wide; for example a 960x540 screen gives scale 0.75, maxwidth 1280
		// and maxheight 1280*540/960 = 720.
		if(Screen.width<widthLimit || isMobile){
			GUI.matrix = Matrix4x4.TRS(new Vector3 (0, 0, 0), Quaternion.AngleAxis (0, new Vector3 (0, 1, 0)), new Vector3 (1f*Screen.width/widthLimit, 1f*Screen.width/widthLimit, 1f));
			maxwidth = widthLimit;
			maxheight = widthLimit*Screen.height/Screen.width;
		}
		
		// Leaving online mode while still logged in starts a logout.
		if(selectionMode != 2 && GUIQuabetix.loggedin) StartCoroutine(((GUIQuabetix)GetComponent(typeof(GUIQuabetix))).Logout());
			
		//skin selection
		GUI.skin = skinrest;
		
		GUI.DrawTexture(new Rect(maxwidth*0.5f-640, maxheight*.5f-220,400,400),rendTexture);
		if(GUI.Button(new Rect(maxwidth*0.5f-565, maxheight*.5f-160,120,60),LanguageManager.GetText("Gameset"))){
			// Each press moves to the next piece set, wrapping from 5 back to 0.
			selectionSet++;
			if(selectionSet>5) selectionSet = 0;
		}
		if(GUI.Button(new Rect(maxwidth*0.5f-435, maxheight*.5f-160,120,60),LanguageManager.GetText("Board"))){
			selectionBoard++;
			if(selectionBoard>5) selectionBoard = 0;
		}
		
		//Game Type
		prevMode = selectionMode;
		
		if(disabled) GUI.enabled = false;
		
		GUI.skin = skinrest;
		
		GUI.Label(new Rect(maxwidth*0.5f+140, maxheight*.5f-200,160,40),LanguageManager.GetText("SettingsPlayMode"));
		GUI.skin = skintop;
		// Each single-cell grid gets selectionMode minus its own offset: if that value is not a
		// valid cell index, no cell is highlighted and the value comes back unchanged. With
		// selectionMode 2, this grid gets 2 and returns 2, and the bottom grid gets 2-2 = 0 and
		// shows Online as selected.
		selectionMode = GUI.SelectionGrid (new Rect (maxwidth*0.5f+140 , maxheight*.5f-160, 160, 60), selectionMode, new string[]{LanguageManager.GetText("SettingsPractice")}, 1);
		
		GUI.skin = skinOnlineStatus;
		
		// Borderless buttons placed under the New Match and Load Match cells; a click on either
		// one also switches to local mode (1) and sets isLoading and matchmode.
		if(GUI.Button (new Rect (maxwidth*0.5f+140, maxheight*.5f-100, 160, 60),"")){
			selectionMode = 1;
			isLoading=false;
			matchmode = 0;
		}
		
		if(GUI.Button (new Rect (maxwidth*0.5f+140, maxheight*.5f-40, 160, 60),"")){
			selectionMode = 1;
			// Load Match always starts from the file list.
			loadStage=0;
			isLoading=true;
			matchmode = 1;
		}
		
		GUI.skin = skinmiddle;
				
		// Drawn over the two buttons above, so that the current local sub-option shows as
		// highlighted.
		matchmode = GUI.SelectionGrid (new Rect (maxwidth*0.5f+140 , maxheight*.5f-100, 160, 120), matchmode, new string[]{LanguageManager.GetText("New Match"),LanguageManager.GetText("Load Match")}, 1);
		
		
		GUI.skin = skinbottom;
		
		selectionMode = 2+GUI.SelectionGrid (new Rect (maxwidth*0.5f+140 , maxheight*.5f+20, 160, 60), selectionMode-2, new string[]{LanguageManager.GetText("SettingsOnline")}, 1);		
		if(disabled) GUI.enabled = true;
		
		//Drag and Drop
		GUI.skin = skinrest;
		
		useDragDrop = GUI.Toggle (new Rect (maxwidth*0.5f+380, maxheight*.5f-160, 400, 60), useDragDrop, LanguageManager.GetText("Drag and Drop"));
		
		//Sliders
		GUI.Label(new Rect(maxwidth*0.5f+380, maxheight*.5f-80,200,40),LanguageManager.GetText("Sounds Volume"));
		volumeFX = GUI.HorizontalSlider (new Rect (maxwidth*0.5f+380, maxheight*.5f-40, 180, 40), volumeFX, 0.0f, 1.0f);
		GUI.Label(new Rect(maxwidth*0.5f+380, maxheight*.5f+0,200,40),LanguageManager.GetText("Music Volume"));
		// Music volume goes up to 2, while the effects slider above stops at 1.
		volumeBG = GUI.HorizontalSlider (new Rect (maxwidth*0.5f+380, maxheight*.5f+40, 180, 40), volumeBG, 0.0f, 2.0f);
		
		
		// Practice and local games always use white for player 1 and black for player 2; online
		// colours are left unchanged here.
		if(selectionMode < 2){
			colorPlayer1 = "white";
			colorPlayer2 = "black";
		}
		//Mode Selected
		
		GUI.skin = skinrest;
		
			
		//Practice Mode
		if(selectionMode==0){
			// Clears the local sub-option so it shows unselected.
			matchmode = -1;
			// Switching into this mode this frame asks the game scene to restart.
			if(selectionMode!=prevMode) GUINavegation.gamestate = "RESTART";
			// Replaces "Computer" or an empty name with the default human name, so the text field
			// never starts with the computer's label.
			if(tempPlayer==LanguageManager.GetText("Computer") || tempPlayer == string.Empty) tempPlayer = LanguageManager.GetText("Player 1");
			
			GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-200,200,40),LanguageManager.GetText("SettingsPlayers"));
			tempPlayer = GUI.TextField (new Rect (maxwidth*0.5f-250, maxheight*.5f-160, 120, 60), tempPlayer);
			
			GUI.Label(new Rect(maxwidth*0.5f-230, maxheight*.5f-83,200,40),LanguageManager.GetText("Computer"));
			GUI.skin = skintop;
			colorSelection = GUI.SelectionGrid (new Rect (maxwidth*0.5f-250 , maxheight*.5f-40, 120, 60), colorSelection, new string[]{LanguageManager.GetText("Light")}, 1);
			GUI.skin = skinbottom;
			// Same offset trick as the mode grid: colorSelection 0 is Light and 1 is Dark.
			colorSelection = 1+GUI.SelectionGrid (new Rect (maxwidth*0.5f-250 , maxheight*.5f+20, 120, 60), colorSelection-1, new string[]{LanguageManager.GetText("Dark")}, 1);
			
			//Game Levels Selection
			
			GUI.Label(new Rect(maxwidth*0.5f-110, maxheight*.5f-200,200,40),LanguageManager.GetText("Game Difficulty"));
			GUI.skin = skintop;
			selectionLevel = GUI.SelectionGrid (new Rect (maxwidth*0.5f-110 , maxheight*.5f-160, 160, 60), selectionLevel, new string[]{LanguageManager.GetText("Beginner")}, 1);
			GUI.skin = skinmiddle;
			// Levels are 0 Beginner, 1 Intermediate, 2 Advanced, 3 Expert. With selectionLevel 2
			// the middle grid gets 1 and shows Advanced selected, the top grid gets 2 and the
			// bottom grid gets -1, so neither of them shows a selection.
			selectionLevel = 1+GUI.SelectionGrid (new Rect (maxwidth*0.5f-110 , maxheight*.5f-100, 160, 120), selectionLevel-1, new string[]{LanguageManager.GetText("Intermediate"),LanguageManager.GetText("Advanced")}, 1);
			GUI.skin = skinbottom;
			selectionLevel = 3+GUI.SelectionGrid (new Rect (maxwidth*0.5f-110 , maxheight*.5f+20, 160, 60), selectionLevel-3, new string[]{LanguageManager.GetText("Expert")}, 1);
			
			GUI.skin = skinrest;
			
			// colorSelection 0 makes the typed name player1 and the computer player2; 1 swaps
			// them.
			if(colorSelection == 0){
				player2 = LanguageManager.GetText("Computer");
				player1 = tempPlayer;
			}
			else{
				player2 = tempPlayer;
				player1 = LanguageManager.GetText("Computer");
			}
		}
		
		//Local Multiplayer
		if(selectionMode == 1){
			
			// New Match: editable names for both local players.
			if(!isLoading){
				if(selectionMode!=prevMode) GUINavegation.gamestate = "RESTART";
				
				GUI.Label(new Rect(maxwidth*0.5f-200, maxheight*.5f-200,200,40),LanguageManager.GetText("SettingsPlayers"));
				if(player1 == LanguageManager.GetText("Computer") || player1 == string.Empty) player1 = LanguageManager.GetText("Player 1");
				// Also resets player2 when it holds the literal "Player 1", so both fields do not
				// start with the same name.
				if(player2 == LanguageManager.GetText("Computer") || player2 == "Player 1" || player2 == string.Empty) player2 = LanguageManager.GetText("Player 2");
				
				player1 = GUI.TextField (new Rect (maxwidth*0.5f-200, maxheight*.5f-160, 200, 60), player1);
				player2 = GUI.TextField (new Rect (maxwidth*0.5f-200, maxheight*.5f-80, 200, 60), player2);
				
			}
			else{
				
				if(loadStage == 0){//To select list
			
					GUI.skin = skinrest;
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-200,160,40),LanguageManager.GetText("Famous Players"));
					// The file list is read only once, the first time it is drawn after this
					// component is created.
					if(fileList==null) LoadFileList();
					GUI.skin = skinImage;
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-160, 300, 270),"");
					GUI.skin = skinrest;
					fileScrollPos = GUI.BeginScrollView(new Rect(maxwidth*0.5f-250, maxheight*.5f-140, 280, 230), fileScrollPos, new Rect(0, 0, 250, labelLowerLimit));
					GUI.skin = skinOnlineList;
					for (bNum = 0; bNum < fileList.Length; bNum++){
						// Each button is a 40-pixel row, matching labelLowerLimit.
						if(GUI.Button(new Rect(20, (40*bNum), 240, 40), fileList[bNum])){
							nameOfFile = fileList[bNum];
							// loadStage must be set before GetGameList fills gameList, which the
							// next frame draws.
							loadStage = 1;
							GetGameList();
						}
					}
					GUI.EndScrollView();

				}
				else{
					
					GUI.skin = skinrest;
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-200,160,40),nameOfFile);

					GUI.skin = skinImage;
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-160, 300, 270),"");
					// Lists longer than 100 games use a different skin.
					if(gameList.Length>100) GUI.skin = skinrestFixed;
					else GUI.skin = skinrest;
						
					gameScrollPos = GUI.BeginScrollView(new Rect(maxwidth*0.5f-250, maxheight*.5f-140, 280, 230), gameScrollPos, new Rect(0, 0, 250, labelLowerLimit2));
					
					GUI.skin = skinOnlineList;
					for (bNum = 0; bNum < gameList.Length; bNum++){
						// Shows a 1-based number before each game name; nameIndex keeps the
						// 0-based position for PlayStorage.LoadGameState.
						if(GUI.Button(new Rect(20, (40*bNum), 240, 40), ((bNum+1).ToString()+" - ")+ gameList[bNum])){
							nameOfGame = gameList[bNum];
							nameIndex = bNum;
							ReadFromFile();
						}
					}
					GUI.EndScrollView();

				}
			}
		}
		//Online Multiplayer
		if(selectionMode==2){
			// Online play has no local sub-option, so it is cleared.
			matchmode = -1;
			GUI.skin = skinrest;
			// Centres the error text, then puts left alignment back, because the change is made on
			// the shared skin and would otherwise affect every later label.
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(maxwidth*0.5f-400, maxheight*.5f+240, 800, 200), GUIQuabetix.errorstring);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
			if(!GUIQuabetix.loggedin){
				
				if(disabled) GUI.enabled = false;
				
				GUI.Label(new Rect(maxwidth*0.5f-200, maxheight*.5f-200,200,40),LanguageManager.GetText("SettingsUsernamePassword"));
				
				
				// When GUIAbout.unlocked is false, the username and password fields are shown but
				// cannot be edited.
				if(!GUIAbout.unlocked) GUI.enabled = false;
				GUIQuabetix.username = GUI.TextField (new Rect (maxwidth*0.5f-200, maxheight*.5f-160, 200, 60), GUIQuabetix.username);
				GUIQuabetix.password = GUI.PasswordField (new Rect (maxwidth*0.5f-200, maxheight*.5f-80, 200, 60), GUIQuabetix.password, '*');
				
				
				if(!GUIAbout.unlocked) GUI.enabled = true;
				
				if(disabled) GUI.enabled = false;
				
				// Until GUIQuabetix.allTests is set, the button runs TestAndLogin; after that it
				// runs a plain Login.
				if(!GUIQuabetix.allTests){
					if (GUI.Button(new Rect(maxwidth*0.5f-200, maxheight*.5f+0, 200, 60), LanguageManager.GetText("SettingsCheckLogin"))){
						StartCoroutine(GUIQuabetix.instance.TestAndLogin());
						
					}	
				}
				else{
					if (GUI.Button(new Rect(maxwidth*0.5f-200, maxheight*.5f+0, 200, 60), LanguageManager.GetText("SettingsLogin"))){
						StartCoroutine(GUIQuabetix.instance.Login());
						
					}
				}
				
				if(disabled) GUI.enabled = true;
				
				if(GUIAbout.unlocked && GUI.Button(new Rect(maxwidth*0.5f-200, maxheight*.5f+80, 200, 60), LanguageManager.GetText("SettingsRegister"))){
					Application.OpenURL("http://www.chessgames.example/Forums/Register.html");
				}
			}
			else{
				// Empty invitedby and invited means no invitation is pending in either direction,
				// so the friend list is shown.
				if(
					GUIQuabetix.invitedby == string.Empty 
					&& GUIQuabetix.invited == string.Empty
				){
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-200,200,40),LanguageManager.GetText("SettingsOnlinePlayers"));
					
					
					GUI.skin = skinImage;
					GUI.Label(new Rect(maxwidth*0.5f-250, maxheight*.5f-160, 300, 230),"");
					GUI.skin = skinrest;
					// Content height is 40 pixels per friend, matching the row height of the grids
					// inside.
					GUIQuabetix.scrollViewVector = GUI.BeginScrollView (new Rect(maxwidth*0.5f-240, maxheight*.5f-142, 271, 194), GUIQuabetix.scrollViewVector, new Rect(0, 0, 255, GUIQuabetix.friendslist.Length*40));
						
					GUI.skin = skinOnlineStatus;
					
					// A borderless button on the selected row, drawn under the grid; two clicks on
					// it less than 0.4 seconds apart send an invite.
					if(GUI.Button (new Rect (10, GUIQuabetix.selectfriend*40, 240, 40),"")){
						if(Time.time - lastClick < 0.4f) GUIQuabetix.instance.Invite();
						lastClick = Time.time;
							
					}						
					
					GUI.skin = skinOnlineList;
					GUIQuabetix.selectfriend = GUI.SelectionGrid (new Rect (0 , 0, 255, GUIQuabetix.friendslist.Length*40), GUIQuabetix.selectfriend, GUIQuabetix.friendslist, 1);
					
					GUI.skin = skinOnlineStatus;
					// Status column drawn with selection -1 and its return value ignored, so it
					// only displays statuses and never changes the selection.
					GUI.SelectionGrid (new Rect (155 , 0, 100, GUIQuabetix.friendslist.Length*40), -1, GUIQuabetix.statuslist, 1);
					
					// A click that changes the selection is timed here, so one more click on that
					// row within 0.4 seconds counts as a double click.
					if(GUIQuabetix.selectfriend != GUIQuabetix.prevSelectfriend) lastClick = Time.time;
					GUIQuabetix.prevSelectfriend = GUIQuabetix.selectfriend;
						
					GUI.EndScrollView();
					
					GUI.skin = skinrest;
					
					if (GUI.Button(new Rect(maxwidth*0.5f-250, maxheight*.5f+100, 145, 60), LanguageManager.GetText("SettingsInvite"))){
						GUIQuabetix.instance.Invite();
					}
					if (GUI.Button(new Rect(maxwidth*0.5f-95, maxheight*.5f+100, 145, 60), LanguageManager.GetText("SettingsLogout"))){
						StartCoroutine(GUIQuabetix.instance.Logout());
						
					}
				}
				else{
					// An invitation is pending: either invitedby was set by an incoming invite, or
					// invited was set by our own.
					GUI.skin = skinImage;
					GUI.Box (new Rect(maxwidth*0.5f-250, maxheight*.5f-160, 300, 240), "");
					GUI.skin = skinrest;
					
					GUI.Label (new Rect (maxwidth*0.5f-220, maxheight*.5f-140, 240, 200), GUIQuabetix.msgstring);
					
					// Empty invited means the invite came from someone else, so Yes and No are
					// offered; otherwise our own outgoing invite can be cancelled.
					if(GUIQuabetix.invited == string.Empty){
						if (GUI.Button(new Rect(maxwidth*0.5f-200, maxheight*.5f+0, 95, 60), "Yes")){
							
							StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol+" Invitation accepted from "+GUIQuabetix.username+" to "+GUIQuabetix.invitedby));
							
							GUIQuabetix.opponent = GUIQuabetix.invitedby;
							GUIQuabetix.msgstring = "Connecting. Please wait...";
							// Setting invited to our own name keeps this frame's invitation box
							// showing and moves it to the Cancel branch while the connection
							// starts.
							GUIQuabetix.invited = GUIQuabetix.username;
							GUIQuabetix.instance.Gotoplay(2);
						}
						if (GUI.Button(new Rect(maxwidth*0.5f-95, maxheight*.5f+0, 95, 60), "No")){
							StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol+" Invitation denied from "+GUIQuabetix.username+" to "+GUIQuabetix.invitedby));
							GUIQuabetix.msgstring = string.Empty;
							GUIQuabetix.invitedby = string.Empty;
						}
					}	
					else if (GUI.Button(new Rect(maxwidth*0.5f-160, maxheight*.5f+0, 120, 60), "Cancel")){
						StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol+" Invitation cancelled from "+GUIQuabetix.username+" to "+GUIQuabetix.invited));
						GUIQuabetix.msgstring = string.Empty;
						GUIQuabetix.invited = string.Empty;
						GUIQuabetix.invitedby = string.Empty;
					}
				}
			}
		}
		
		// Offered only when the published major version differs from this build's, and not in
		// unibill or mobile builds.
		if(PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion && !GUIAbout.unibill && !PlayIntroSound.mobile){
			if(GUI.Button(new Rect(maxwidth*0.5f-120, maxheight-140,240,60),LanguageManager.GetText("Download New Version"))){
				if(Application.platform == RuntimePlatform.OSXPlayer) Application.OpenURL("http://www.chessgames.example/Chess/downloads/MacOSX/Chess.zip");
				if(Application.platform == RuntimePlatform.WindowsPlayer) Application.OpenURL("http://www.chessgames.example/Chess/downloads/Windows/Chess.zip");
				// On Linux the download page is opened through a shell call to xdg-open rather
				// than Application.OpenURL.
				if(Application.platform == RuntimePlatform.LinuxPlayer) Boo.Lang.Builtins.shell("xdg-open","http://www.chessgames.example/Chess/downloads/Linux/Chess.zip");
			}
		
		}
		
		//Flags
		
		GUI.skin = skinFlags[0];
		// Twelve one-cell grids, one per flag skin, using the same offset trick: defaultLanguage 5
		// is highlighted only in the grid whose offset is 5.
		defaultLanguage = GUI.SelectionGrid (new Rect (maxwidth*0.5f-360 , maxheight-60, 60, 60), defaultLanguage, new string[]{""}, 1);
		GUI.skin = skinFlags[1];
		defaultLanguage = 1+GUI.SelectionGrid (new Rect (maxwidth*0.5f-300 , maxheight-60, 60, 60), defaultLanguage-1, new string[]{""}, 1);
		GUI.skin = skinFlags[2];
		defaultLanguage = 2+GUI.SelectionGrid (new Rect (maxwidth*0.5f-240 , maxheight-60, 60, 60), defaultLanguage-2, new string[]{""}, 1);
		GUI.skin = skinFlags[3];
		defaultLanguage = 3+GUI.SelectionGrid (new Rect (maxwidth*0.5f-180 , maxheight-60, 60, 60), defaultLanguage-3, new string[]{""}, 1);
		GUI.skin = skinFlags[4];
		defaultLanguage = 4+GUI.SelectionGrid (new Rect (maxwidth*0.5f-120 , maxheight-60, 60, 60), defaultLanguage-4, new string[]{""}, 1);
		GUI.skin = skinFlags[5];
		defaultLanguage = 5+GUI.SelectionGrid (new Rect (maxwidth*0.5f-60 , maxheight-60, 60, 60), defaultLanguage-5, new string[]{""}, 1);
		GUI.skin = skinFlags[6];
		defaultLanguage = 6+GUI.SelectionGrid (new Rect (maxwidth*0.5f-0 , maxheight-60, 60, 60), defaultLanguage-6, new string[]{""}, 1);
		GUI.skin = skinFlags[7];
		defaultLanguage = 7+GUI.SelectionGrid (new Rect (maxwidth*0.5f+60 , maxheight-60, 60, 60), defaultLanguage-7, new string[]{""}, 1);
		GUI.skin = skinFlags[8];
		defaultLanguage = 8+GUI.SelectionGrid (new Rect (maxwidth*0.5f+120 , maxheight-60, 60, 60), defaultLanguage-8, new string[]{""}, 1);
		GUI.skin = skinFlags[9];
		defaultLanguage = 9+GUI.SelectionGrid (new Rect (maxwidth*0.5f+180 , maxheight-60, 60, 60), defaultLanguage-9, new string[]{""}, 1);
		GUI.skin = skinFlags[10];
		defaultLanguage = 10+GUI.SelectionGrid (new Rect (maxwidth*0.5f+240 , maxheight-60, 60, 60), defaultLanguage-10, new string[]{""}, 1);
		GUI.skin = skinFlags[11];
		defaultLanguage = 11+GUI.SelectionGrid (new Rect (maxwidth*0.5f+300 , maxheight-60, 60, 60), defaultLanguage-11, new string[]{""}, 1);
		
		// A new language is loaded only on the frame the choice changes; DelayedPlayer then fixes
		// the default player names.
		if(defaultLanguage != prevLang){
			
			
			
			StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
			StartCoroutine(DelayedPlayer());
		}
		
		// Stored after the check, so the load starts just once per change.
		prevLang = defaultLanguage;
		
	}
	
	public virtual void LoadFileList(){
		// A null result becomes an empty array, so the list loop and the height calculation still
		// work with no saved files.
		fileList = PlayStorage.GetGameList();
		if(fileList==null) fileList = new string[0];
		labelLowerLimit = fileList.Length*40;
	}
	
	public virtual void GetGameList(){
		try{
			// The PlayStorage instance is created on first use and shared with ReadFromFile.
			if(storage == null) storage = new PlayStorage();
			// If loading fails, the file shows no games.
			gameList = storage.LoadGameList(nameOfFile);
			// If the stored list cannot be read, the exception is caught and the file shows an
			// empty list; labelLowerLimit2 keeps its old value.
			labelLowerLimit2 = gameList.Length*40;
						
		}catch(System.Exception){
			gameList = new string[0];
		}
	}
	
	/// <summary>
	/// Loads the chosen game into the static state and loads the "Game" scene; if any step throws,
	/// the engine and the move lists are reset to a fresh game instead.
	/// </summary>
	public virtual void ReadFromFile(){
		try{
			if(storage == null) storage = new PlayStorage();
			storage.LoadGameState(nameOfFile,nameOfGame, nameIndex);
			
			round = storage.round;
			
			chessEngine.isAgainstComputer = false;
			// A loaded match is always played as two local players, with no colour tied to this
			// side.
			chessEngine.myColor = string.Empty;
			
			//reverso
			player2 = storage.player1;
			player1 = storage.player2;
			
			// The engine is restarted before the stored moves are replayed, so
			// UpdateBoardFromMoves starts from the initial position.
			chessEngine.Restart();
			
			auxPlayList.Clear();
			sanAuxPlayList.Clear();
			sanPlayList = new UnityScript.Lang.Array((System.Collections.IEnumerable)storage.playlist);
			playList = new UnityScript.Lang.Array((System.Collections.IEnumerable)chessEngine.UpdateBoardFromMoves(storage.playlist));
			// The side to move follows from the move count: 5 stored moves is odd, so it is
			// black's turn; 0 or 4 gives white.
			chessEngine.GameTurn = ((sanPlayList.length)%2 !=0) ? "black" : "white";
			
			playTimes = new float[2];
			// Set only after every earlier step in the try block has succeeded.
			isLoadedMatch = true;
			
			//Start game
			Application.LoadLevel("Game");
			
		}catch(System.Exception){
			
			chessEngine.isAgainstComputer = false;
			chessEngine.myColor = string.Empty;
			chessEngine.Restart();
			playTimes = new float[2];
			auxPlayList.Clear();
			playList.Clear();
			sanPlayList.Clear();
			sanAuxPlayList.Clear();
			round = 1;
		}
		
		// Runs on both success and failure, so the next frame shows the New Match fields instead
		// of the load lists.
		isLoading = false;
	}
	
	
	

	/// <summary>
	/// Waits two frames after the language change has started loading before it calls
	/// LanguageManager.GetText.
	/// </summary>
	public virtual IEnumerator DelayedPlayer(){
		yield return null;
		yield return null;
		
		// Removes line breaks that may have been typed into the name fields.
		player1 = player1.Replace ("\n", string.Empty);		
		player1 = player1.Replace ("\r", string.Empty);
		
		player2 = player2.Replace ("\n", string.Empty);	
		player2 = player2.Replace ("\r", string.Empty);
		
		tempPlayer = tempPlayer.Replace ("\n", string.Empty);	
		tempPlayer = tempPlayer.Replace ("\r", string.Empty);
		
		// A name that matches the default "Player 1" in any of the listed languages is replaced by
		// the current language's text; custom names are left as they are.
		if(tempPlayer == "Player 1" || tempPlayer == "플레이어 1" || tempPlayer == "िखलाड़ी 1" || tempPlayer == "١ ﺐﻋﻼﻟا" || tempPlayer == "Jugador 1" || tempPlayer == "Spieler 1" || tempPlayer == "Joueur 1" || tempPlayer == "Giocatore 1" || tempPlayer == "Jogador 1" || tempPlayer == "玩家 1" || tempPlayer == "プレイヤ 1" || tempPlayer == "Игрок 1") 
			tempPlayer = LanguageManager.GetText("Player 1");
		
		if(player1 == "Player 1" || player1 == "플레이어 1" || player1 == "िखलाड़ी 1" || player1 == "١ ﺐﻋﻼﻟا" || player1 == "Jugador 1" || player1 == "Spieler 1" || player1 == "Joueur 1" || player1 == "Giocatore 1" || player1 == "Jogador 1" || player1 == "玩家 1" || player1 == "プレイヤ 1" || player1 == "Игрок 1") 
			player1 = LanguageManager.GetText("Player 1");
		// The same replacement for the default "Player 2" names.
		if(player2 == "Player 2" || player2 == "플레이어 2" || player2 == "िखलाड़ी 2" || player2 == "٢ ﺐﻋﻼﻟا" || player2 == "Jugador 2" || player2 == "Spieler 2" || player2 == "Joueur 2" || player2 == "Giocatore 2" || player2 == "Jogador 2" || player2 == "玩家 2" || player2 == "プレイヤ 2" || player2 == "Игрок 2") 
			player2 = LanguageManager.GetText("Player 2");
	}

}
