/*
 * Static store state with no koins and no expiration at first; theplatform holds the name of
 * Application.platform as read when the class initializes.
 */
using UnityEngine;
using System.Collections;

public enum AppStore {
	TresDm
}

public class GUIAbout {

	// The game starts locked, as a trial.
	static public bool unlocked = false;
	static public int koins = 0;
	static public string expiration = string.Empty;

	static public AppStore appStore = AppStore.TresDm;
	static public string theplatform = Application.platform.ToString();
	static public bool unibill = false;
}
