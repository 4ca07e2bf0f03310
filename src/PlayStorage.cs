/*
 * Saves chess games to PGN files in a per-platform folder and reads them back. SaveGameState
 * builds a FEN-style position line from the board string and appends one game as tags, that line
 * and wrapped movetext. LoadGameList and LoadGameState pick a game by its Event tag and read the
 * tags after it by order, and GetGameList supplies the file names.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
public class PlayStorage

{	
	/// <summary>
	/// '*'-separated: first the comma-separated square codes (entries 21 to 98 are read), then
	/// white's and black's castling flags, three "True" or "False" values each.
	/// </summary>
	public string boardState;
	/// <summary>
	/// Moves in order, white first; a '#' or '!' in the last one sets the saved result.
	/// </summary>
	public string[] playlist;
	
	public bool isAgainstComputer;
	public string computerColor;
	public bool isWhiteTurn;
	
	public sbyte passantSq;
	public int halfPlays;
	public int round;
	
	public string player1;
	public string player2;
	
	/// <summary>
	/// Set from the Result tag: 1 for "1-0", 2 for "0-1", 3 for "1/2-1/2", else 0.
	/// </summary>
	public int gameStatus;

	private string innerState;
	private string path;
	private int fullplays;
	public PlayStorage()
	{
		// iOS uses Documents, Android uses persistentDataPath and other platforms use an
		// Application Support folder; the other constructor and GetGameList repeat these rules.
		if(Application.platform==RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(Application.platform==RuntimePlatform.IPhonePlayer){
				path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Documents") + "/ChessGames";
			}
			if(Application.platform == RuntimePlatform.Android){
				path = Application.persistentDataPath + "/ChessGames";
			}
		}
		else{
			path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Chess/Game States";
		}
		
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		boardState = string.Empty;
		computerColor = string.Empty;
		
		passantSq = 0;
	}
	
	/// <summary>
	/// round and the player names are not set here and keep 0 and null.
	/// </summary>
	public PlayStorage(string boardState, string[] playlist, bool isAgainstComputer, string computerColor, bool isWhiteTurn, sbyte passantSq, int halfPlays, int fullplays)
	{
		if(Application.platform==RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(Application.platform==RuntimePlatform.IPhonePlayer){
				path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Documents") + "/ChessGames";
			}
			if(Application.platform == RuntimePlatform.Android){
				path = Application.persistentDataPath + "/ChessGames";
			}
		}
		else{
			path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Chess/Game States";
		}
		
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}	
		
		this.boardState = boardState;
		this.playlist = playlist;
		
		this.isAgainstComputer = isAgainstComputer;
		this.computerColor = computerColor;
		this.isWhiteTurn = isWhiteTurn;
		
		this.passantSq = passantSq;
		this.halfPlays = halfPlays;
		this.fullplays = fullplays;
	}
	
	/// <summary>
	/// Needs three '*' sections in boardState and a non-empty playlist, because the last move is
	/// indexed directly. An existing file is appended to.
	/// </summary>
	public void SaveGameState(string fileName)
	{
		string[] states = boardState.Split('*');
		string[] sq = states[0].Split(new char[]{','});
		
		int empt = 0;
		sbyte pp;
		
		innerState = string.Empty;
		
		// Multiples of 10 close rows 21 to 91, which gives FEN's seven '/' separators. Runs of 0
		// are counted in empt and written as one digit, so an empty row gives "8".
		for (int i = 21; i < 99; i++)
		{			
			if(i % 10 == 0) {
				if(empt > 0) {innerState += empt.ToString();empt = 0;}
				innerState += "/";
			}
			
			if(sq[i].Equals("99")){
				continue;
			}
			pp = Convert.ToSByte(sq[i]);
			
			if(pp == 0){
				empt++;
			}
			else{
				if(empt > 0) {innerState += empt.ToString();empt = 0;}
				// Type comes from the magnitude band and colour from the sign: -25 lies in 20 to
				// 29 and is negative, so it is written "n".
				if(Math.Abs(pp) < 20){
					innerState += pp > 0 ? "P" : "p";
				}
				else if(Math.Abs(pp) < 30){
					innerState += pp > 0 ? "N" : "n";
				}
				else if(Math.Abs(pp) < 40){
					innerState += pp > 0 ? "B" : "b";
				}
				else if(Math.Abs(pp) < 50){
					innerState += pp > 0 ? "R" : "r";
				}
				else if(Math.Abs(pp) < 90){
					innerState += pp > 0 ? "Q" : "q";
				}
				else{
					innerState += pp > 0 ? "K" : "k";
				}		
			}			
		}
		if(empt > 0) {innerState += empt.ToString();}
		
		innerState += isWhiteTurn ? " w " : " b ";
		
		// Becomes true once any castling letter is written; "-" is added only when none was.
		bool noCastling = false;
		
		// Flags 1 and 2 both "True" give the king-side letter, and flags 0 and 1 give the
		// queen-side one, so "True,True,False" yields only "Q".
		sq = states[1].Split(',');
		if(sq[1].Equals("True") && sq[2].Equals("True"))
		{
			noCastling = true;
			innerState += "K";
		}
		if(sq[0].Equals("True") && sq[1].Equals("True"))
		{
			noCastling = true;
			innerState += "Q";
		}		
		
		sq = states[2].Split(',');
		if(sq[1].Equals("True") && sq[2].Equals("True"))
		{
			noCastling = true;
			innerState += "k";
		}
		if(sq[0].Equals("True") && sq[1].Equals("True"))
		{
			noCastling = true;
			innerState += "q";
		}
		
		if(!noCastling) {innerState += "-";}
		
		innerState += " ";
		
		// The square moves one row toward the target, column y becomes letter 96 + y and the rank
		// is 10 - x: 54 becomes 44 and "d6", while 65 becomes 75 and "e3".
		if(passantSq > 50 && passantSq < 60) {passantSq -= 10;}
		else if(passantSq > 60 && passantSq < 70) {passantSq += 10;}
		else{passantSq = 0;}
		
		if(passantSq == 0) {innerState += "- ";}
		else
		{
			int x = passantSq / 10;
			int y = passantSq % 10;
			
			innerState = innerState + ((char)(96 + y)) + (10 - x) + " ";
		}
		
		innerState = innerState + halfPlays + " " + fullplays;
		
		
		TextWriter tw = null;
		
		// An existing file first gets an empty line, which ends the previous game's movetext for
		// LoadGameState.
		if(!File.Exists(path + "/" + fileName + ".pgn")) 
		{
			tw = new StreamWriter(path + "/" + fileName + ".pgn");
		}
		else{
			tw = File.AppendText(path + "/" + fileName + ".pgn");
			tw.WriteLine();
		}
		
		if(isAgainstComputer)
		{
			tw.WriteLine("[Event \"Practice game\"]");
		}
		else
		{
			tw.WriteLine("[Event \"Two player match\"]");
		}
		
		// Keep this tag order, because LoadGameState reads the six lines after Event by position.
		tw.WriteLine("[Site \"?\"]");
		tw.WriteLine("[Date \"" + DateTime.Now.Year + "." + 
										(DateTime.Now.Month > 9 ? DateTime.Now.Month.ToString() : "0" + DateTime.Now.Month) + "." + 
										(DateTime.Now.Day > 9 ? DateTime.Now.Day.ToString() : "0" + DateTime.Now.Day) + "\"]");
		
		tw.WriteLine("[Round \"" + round + "\"]");
		
		tw.WriteLine("[White \"" + player1 + "\"]");
		tw.WriteLine("[Black \"" + player2 + "\"]");
		
		string result = "*";
		
		// '#' means mate by whoever moved last: with 3 moves the last is white's, so the result is
		// "1-0", and with 4 it is "0-1". '!' means a draw.
		if(playlist[playlist.Length - 1].Contains("#")) {if(playlist.Length % 2 != 0){result = "1-0";}else{result = "0-1";}}
		else if(playlist[playlist.Length - 1].Contains("!")) {result = "1/2-1/2";}
		
		tw.WriteLine("[Result \"" + result + "\"]");
		
		tw.WriteLine(); 
		// The position after the last move, as a PGN escape line that readers skip.
		tw.WriteLine("% " + innerState);
		
		string str = string.Empty;
		string res = string.Empty;
		
		int plnum = 0;
		
		// Even indexes get move numbers, as in "1. e4 e5 2. Nf3". A line is written out before it
		// would reach 80 characters, and the next line's leading space is dropped.
		for (int i = 0; i < playlist.Length; i++)
		{	
			if(i % 2 == 0) {res = " " + (++plnum).ToString() + ". " +  playlist[i];}
			else{res = " " + playlist[i];}
			
			if((str + res).Length >= 80) {tw.WriteLine(str); str = string.Empty;}
			str += res;
			
			if(str[0] == ' ') {str = str.Substring(1);}
		}
		
		if(!str.Equals(string.Empty)) {tw.WriteLine(str + (result.Equals("*") ? string.Empty : " " + result));}
		else if(!result.Equals("*")) {tw.WriteLine(result);}
      
    	tw.Close();
	}
	
	/// <summary>
	/// Event texts in file order, so an entry's position is the gameIndex LoadGameState takes. Each
	/// value is the text between the first and last quote.
	/// </summary>
	public string[] LoadGameList(string fileName)
	{
		List<string> res = new List<string>();
		TextReader tr = new StreamReader(path + "/" + fileName + ".pgn");
		
		string bufStr = tr.ReadLine();
		
		while(bufStr != null)
		{
			if(bufStr.Contains("[Event "))
			{
				res.Add(bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1));
			}
			
			bufStr = tr.ReadLine();
		}
		
		tr.Close();
		
		return res.ToArray();
	}
	
	/// <summary>
	/// Sets only round, player1, player2, gameStatus and playlist. eventName and gameIndex must
	/// come from one LoadGameList entry, since gameIndex counts every Event line; otherwise no game
	/// matches and the reads run past the end of the file.
	/// </summary>
	public void LoadGameState(string fileName, string eventName, int gameIndex)
	{
		TextReader tr = new StreamReader(path + "/" + fileName + ".pgn");
		
		int curIndex = 0;
		string curEvent = string.Empty;
		string bufStr = tr.ReadLine();
		
		while(bufStr != null)
		{
			if(bufStr.Contains("[Event "))
			{
				curEvent = bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1);
				if(curEvent.Equals(eventName) && curIndex == gameIndex) {break;}
				curIndex++;
			}
			
			bufStr = tr.ReadLine();
		}
		
		string gResult = string.Empty;
		
		// Место
		bufStr = tr.ReadLine();
		// Дата
		bufStr = tr.ReadLine();
		// Круг
		bufStr = tr.ReadLine();
		// A Round that is not an integer, such as "?", becomes 1.
		bufStr = bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1);
		
		try{round = Convert.ToInt32(bufStr);}
		catch(Exception ex)
		{
			Debug.Log(ex);
			round = 1;
		}
		
		// Белый
		bufStr = tr.ReadLine();
		player1 = bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1);
		// Черный
		bufStr = tr.ReadLine();
		player2 = bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1);
		// Результат
		bufStr = tr.ReadLine();
		gResult = bufStr.Substring(bufStr.IndexOf('\"') + 1, bufStr.LastIndexOf('\"') - bufStr.IndexOf('\"') - 1);
		
		gameStatus = 0;
		
		if(gResult.Equals("1-0")) {gameStatus = 1;}
		else if(gResult.Equals("0-1")) {gameStatus = 2;}
		else if(gResult.Equals("1/2-1/2")) {gameStatus = 3;}
		
		while((bufStr = tr.ReadLine()) != null && (bufStr.Length == 0 || bufStr[0] == '['));
		
		// Movetext runs until end of file, an empty line or the next tag. '%' lines, such as the
		// saved position, are skipped.
		List<string> pL = new List<string>();
		
	    int i = 0;
	    int j;
		int l;
		
		while(bufStr != null && bufStr.Length > 0 && bufStr[0] != '[')
		{
			if(bufStr[0] == '%') {bufStr = tr.ReadLine();continue;}
		
	        i = 0;
	        while (i < bufStr.Length)
		    {
				if(bufStr[i] == ' ') {for(; i < bufStr.Length && bufStr[i] == ' ';i++){}}
				
	            // ';' drops the rest of the line. Tokens starting with a digit, '$' or '*' are
	            // skipped up to a space or '.', which removes move numbers, codes and results like
	            // "1-0".
	            if(i < bufStr.Length && bufStr[i] == ';') {bufStr = tr.ReadLine();i = 0;continue;}
	           
	            // eat junk
	            if(i < bufStr.Length && ((bufStr[i] >= '0' && bufStr[i] <= '9') 
					                  || bufStr[i] == '$' || bufStr[i] == '*')) {for(; i < bufStr.Length && bufStr[i] != ' ' && bufStr[i] != '.'; i++){}continue;}
	          
	            if(i < bufStr.Length && bufStr[i] == '{')
		        {
	                while(bufStr[i++] != '}')
		            {
						if(i >= bufStr.Length) {bufStr = tr.ReadLine();i = 0;}
					}
	                continue;
		        }
	          
	            // Nested variations are skipped by depth until the outer ')'.
	            if(i < bufStr.Length && bufStr[i] == '(')
		        {
	                int level = 1;
	                while(level != 0)
		            {
						if((++i) >= bufStr.Length) {bufStr = tr.ReadLine();i = 0;}
	                    if(bufStr[i] == '(') {level++;} else if(bufStr[i] == ')') {level--;}	                    
	                }
	                ++i;
	                continue;
		        }
	             
	            // eat move numbers
	            if(i < bufStr.Length)
		        {
		            // After dots and spaces the move runs to the next space: on "1. e4 e5" the
		            // number stops at '.', then "e4" and "e5" are taken.
		            for(;(bufStr[i] == '.' || bufStr[i] == ' '); ++i){}	             
	                
	                j = i;
		            for(;(++i < bufStr.Length && bufStr[i] != ' ');){}
	                		                           
		            l = i;
		            // Up to two trailing '!' or '?' are dropped, so "Nf3!?" becomes "Nf3".
		            if(bufStr[l-1] == '!' || bufStr[l-1] == '?') {l--;}
		            if(bufStr[l-1] == '!' || bufStr[l-1] == '?') {l--;}
		            
		            pL.Add(bufStr.Substring(j, l - j));
		        }
			}
			
			bufStr = tr.ReadLine();
		}
		
		tr.Close();
		playlist = pL.ToArray();
	}
	
	/// <summary>
	/// File names without folder or ".pgn", usable as fileName in the other methods. Returns null,
	/// not an empty array, when the folder had to be created.
	/// </summary>
	public static string[] GetGameList()
	{
		string path = string.Empty;
		if(Application.platform==RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(Application.platform==RuntimePlatform.IPhonePlayer){
				path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Documents") + "/ChessGames";
			}
			if(Application.platform == RuntimePlatform.Android){
				path = Application.persistentDataPath + "/ChessGames";
			}
		}
		else{
			path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Chess/Game States";
		}
		
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
			return null;
		}
		
		string[] res = System.IO.Directory.GetFiles(path, "*.pgn");
		
		for (int i = 0; i < res.Length; i++)
		{
			// Backslashes are turned into '/' first, so "dir\Game1.pgn" becomes "Game1".
			res[i] = res[i].Replace('\\', '/');
			res[i] = res[i].Substring(res[i].LastIndexOf('/') + 1);
			res[i] = res[i].Remove(res[i].IndexOf(".pgn"));
		}
		
		return res;
	}
}
