/*
 * Static game and online-chat flags shared across scenes; GUIQuabetix.Login polls the room only
 * while gameStarted is false.
 */
using UnityEngine;
using System.Collections;

public class GUINavegation {

	static public bool gameStarted = false;
	static public string gamestate = string.Empty;

	//Online game
	static public string chatLog = string.Empty;
	static public bool showchat = false;
	static public string winner = string.Empty;
	static public bool finished = false;
}
