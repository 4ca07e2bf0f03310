/*
 * Static version numbers and a mobile flag, false unless set; nothing here plays a sound.
 */
using UnityEngine;
using System.Collections;

public class PlayIntroSound {

	static public string gameversion = "1.0";
	static public int mayorversion = 1;
	static public int publmayorversion = 1;
	static public bool mobile = false;
}
