/*
 * Draws an about and subscription screen with Unity's immediate-mode GUI and runs an SMS-based
 * subscription flow on Android. OnGUI picks which panel to draw from the shared static state in
 * GUIAbout (unlocked, koins, expiration) and from messageString. The NewSubscription and
 * CancelPurchase coroutines set showConfirmation and then wait frame by frame until an OnGUI
 * button clears it. They then read the answer "YES" or "NO" back out of messageString. SMS replies
 * arrive through AndroidSMSReceived and AndroidMessage, which set messageString and showOK so that
 * OnGUI offers an OK button that reloads the About scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public partial class GUIAbout3DM : MonoBehaviour {
	
	public GUIStyle CustomText;
	public GUIStyle TitleText;
	
	private string theabouttext;
	private int textposition=0;
	
	private string theresult=string.Empty;
	
	public GUISkin skinrest;
	
	/// <summary>
	/// Logical GUI width and height, recomputed every OnGUI call; when the GUI is scaled the width
	/// becomes GUISettingss.widthLimit.
	/// </summary>
	private int maxwidth=0;
	private int maxheight=0;
	
	[System.NonSerialized]
	public static string messageString=string.Empty;
	
	/// <summary>
	/// True while a coroutine is waiting on the Si/No buttons drawn in OnGUI.
	/// </summary>
	private bool showConfirmation = false;
	private bool smsError = false;
	/// <summary>
	/// When true, OnGUI draws an OK button under the current message.
	/// </summary>
	private bool showOK = false;
	
	[System.NonSerialized]
	public static string AsciiChars = @"                                 ! #$%&'()*+,-./0123456789:;<=>?"
		                            + @"@ABCDEFGHIJKLMNOPQRSTUVWXYZ[ ]^_`"
		                            + @"abcdefghijklmnopqrstuvwxyz{|}~ " ;
	
	[System.NonSerialized]
	public static string gameName = "Chess";
	[System.NonSerialized]
	public static string gameNameURL = "Chess";
	[System.NonSerialized]
	public static string gameKeyword = "CHESS";
	
	// Use this for initialization
	public virtual void Start () {
		// Disabling the component stops Update and OnGUI from running; otherwise any message left
		// over from an earlier load of the scene is cleared.
		if (GUIAbout.appStore!=AppStore.TresDm) enabled=false;
		else {
			messageString=string.Empty;
		}
		showOK = false;
	}
	
	public virtual void Update () {
		// Cmd+L resets the unlock, token count and expiration in memory only; PlayerPrefs are not
		// touched here.
		if (Input.GetKeyDown("l")) if (Input.GetKey("left cmd") || Input.GetKey("right cmd")) {
			GUIAbout.unlocked=false;
			GUIAbout.koins=0;
			GUIAbout.expiration=string.Empty;
		}
	}

	
	public virtual void AndroidSMSReceived(string message) {
		Debug.Log("SMS Received");
		// Expected layout is sender|key|expiration|mail, e.g. "37787|k|Expired|m" gives four
		// fields; a message without '|' still yields one element, so list[0] exists.
		string[] list = message.Split("|"[0]);	
		string starter = list[0];
		if (starter!="37787") Debug.Log("Message does not come from 3DM");
		else {
			// INVALID is checked before the length test, so a short reply of that kind still shows
			// its message.
			if (message.Contains("INVALID")) {
				messageString="Aún no tienes tu ticket activo.\nAsegúrate de tener saldo en tu cuenta\ne intenta validar nuevamente";
				showOK = true;
			} else if (list.Length<4) Debug.Log("This is not a validation message");
			else {
				string key1=list[1];
				string exp1=list[2];
				string mail1=list[3];
				// The expected key is derived from mail plus gameName through generatePassword,
				// then MD5-summed with a fixed suffix; it must equal field 1 exactly.
				string resultkey = generatePassword(mail1+gameName,"Subscription");
				string finalcode1=Md5.Md5Sum(resultkey+"SALT_PLACEHOLDER");
				if (key1==finalcode1) {
					if (exp1=="Expired") {
						messageString="Esta suscripción ya expiró.\nAsegúrate de tener saldo en tu cuenta\ny suscríbete nuevamente.";
						showOK = true;
					}
					else {
						// The derived key and the email are saved only after the key matched and
						// the expiration is not "Expired".
						PlayerPrefs.SetString("Email", mail1+gameName);
						PlayerPrefs.SetString("KeyCode", resultkey);
						PlayerPrefs.Save();
						GUIAbout.unlocked=true;
						GUIAbout.expiration=exp1;
						Debug.Log("SMS UNLOCKED!");
						messageString="Tu ticket ha sido validado.\nOprime la pestaña de JUEGO para jugar.";
						showOK = true;
					}
				} else {
					Debug.Log("SMS WRONG KEY!");
					messageString="Hubo un problema con la validación de la suscripción.\nPor favor intenta nuevamente.";
					showOK = true;
				}
			}
		}
	}
	
	public virtual void AndroidMessage(string result) {
		Debug.Log("SMS result: "+result);
		// Only results containing "Error" reach the user; every other result is only logged.
		if (result.Contains("Error")) {
			messageString="Hubo un error durante el envío del mensaje de compra.\n"+result;
			smsError = true;
			showOK = true;
		}
	}
	
	
	public virtual void OnGUI () {
		maxwidth=Screen.width;
		maxheight=Screen.height;
		// On narrow screens or web players the GUI is scaled by Screen.width/widthLimit. For
		// example, with widthLimit 1024 on an 800x600 screen the scale is 0.78, maxwidth becomes
		// 1024 and maxheight becomes 1024*600/800 = 768.
		if (Screen.width<GUISettingss.widthLimit || Application.platform==RuntimePlatform.WindowsWebPlayer || Application.platform==RuntimePlatform.OSXWebPlayer) {
			GUI.matrix= Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0,new Vector3(0,1,0)), new Vector3(1.0f*Screen.width/GUISettingss.widthLimit, 1.0f*Screen.width/GUISettingss.widthLimit, 1));
			maxwidth=GUISettingss.widthLimit;
			maxheight=GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		GUI.skin = skinrest;
		
		// Title and version appear only with no expiration and no tokens; the aspect checks hide
		// them on very wide screens.
		if (GUIAbout.expiration==string.Empty && GUIAbout.koins<1) {
			if (Camera.main.aspect<2.8f) GUI.Label (new Rect (maxwidth/2-100, 80, 200, 40), gameName, TitleText);
			if (Camera.main.aspect<2.2f) {
				CustomText.alignment=TextAnchor.UpperCenter;
				if (!GUIAbout.unlocked) GUI.Label (new Rect (maxwidth/2-200, 110, 400, 40), LanguageManager.GetText("Trial Version")+" "+PlayIntroSound.gameversion, CustomText);
				else GUI.Label (new Rect (maxwidth/2-200, 110, 400, 40), LanguageManager.GetText("Version")+" "+PlayIntroSound.gameversion, CustomText);
				// CustomText is a shared style, so its alignment is restored after the centred
				// label.
				CustomText.alignment=TextAnchor.UpperLeft;
			}
		}
		
		//		About Text
		if (GUIAbout.unlocked || GUIAbout.koins>0) {
			textposition=10;
			if (GUIAbout.koins>0) GUI.Label (new Rect (maxwidth/2-200, 80, 400, 50), GUIAbout.koins+" "+LanguageManager.GetText("Tokens"), TitleText);
			
			if (GUIAbout.koins==0 && GUIAbout.unlocked && GUIAbout.expiration!=string.Empty) {
				GUI.Label (new Rect (maxwidth/2-300, 80, 600, 50), LanguageManager.GetText("Subscription expires on")+" "+GUIAbout.expiration, TitleText);
			}
		}
		
		if (LanguageManager.langNames[LanguageManager.loadedLang]=="Arabic") CustomText.alignment=TextAnchor.UpperRight;
		
		if (GUIAbout.unlocked || GUIAbout.koins>0) {
			if (messageString==string.Empty) GUI.Label (new Rect (maxwidth/2-250,maxheight/2-10,460,300),LanguageManager.GetText("AboutThankYou"), CustomText);
		}
			
		if (messageString!=string.Empty) {
			GUI.Label (new Rect (maxwidth/2-400, maxheight/2+60, 800,60), messageString, TitleText);

			if (showConfirmation)
			{
				// Each button clears showConfirmation, which lets the waiting coroutine continue
				// on its next frame and read the answer from messageString.
				if (GUI.Button (new Rect (maxwidth/2-130, maxheight/2+180, 120,60),LanguageManager.GetText("Si"))) 
				{
					showConfirmation=false;
					messageString="YES";
				}
				if (GUI.Button (new Rect (maxwidth/2+10, maxheight/2+180, 120,60),LanguageManager.GetText("No"))) 
				{
					showConfirmation=false;
					messageString="NO";
				}
			}
			
			if (showOK)
			{
				if (GUI.Button (new Rect (maxwidth/2-60, maxheight/2+240, 120,60),LanguageManager.GetText("OK"))) 
				{
					// Reloading the scene runs Start again, which clears messageString.
					Application.LoadLevel("About");
				}
			}
			
		} else {
			// Locked with no tokens shows the validate and subscribe offers; otherwise the
			// contact, website and cancel options are shown.
			if (!GUIAbout.unlocked && GUIAbout.koins==0) {
				GUI.Label (new Rect (maxwidth/2-250,maxheight/2+60,380,80), LanguageManager.GetText("AboutSubscribe1")+" "+gameName+LanguageManager.GetText("AboutSubscribe2"), CustomText);
				if (GUI.Button (new Rect (maxwidth/2+120, maxheight/2+60, 120,80), LanguageManager.GetText("Validate"))) {
					StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName,"Validate Subscription"));
					ValidateSubscription();
				}
				
				GUI.Label (new Rect (maxwidth/2-250,maxheight/2+160,380,80), LanguageManager.GetText("AboutNew1")+" "+gameName+LanguageManager.GetText("AboutNew2"), CustomText);
				if (GUI.Button (new Rect (maxwidth/2+120, maxheight/2+160, 120,80), LanguageManager.GetText("Subscribe"))) {
					StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName,"New Subscription"));
					StartCoroutine(NewSubscription());
				}
			} else {
				GUI.Label (new Rect (maxwidth/2-250,maxheight/2+60,360,80), LanguageManager.GetText("AboutSendEmail")+" info@gamestudio.example.", CustomText);
				if (GUI.Button (new Rect (maxwidth/2+120, maxheight/2+40, 120,60), LanguageManager.GetText("Email"))) 
					if (Application.platform==RuntimePlatform.LinuxPlayer) Boo.Lang.Builtins.shell("xdg-open","mailto:info@gamestudio.example?subject="+gameNameURL+"-"+GUIAbout.theplatform);
					else Application.OpenURL("mailto:info@gamestudio.example?subject="+gameNameURL+"-"+GUIAbout.theplatform);
				
				GUI.Label (new Rect (maxwidth/2-250,maxheight/2+130,360,80), LanguageManager.GetText("AboutMoreGames")+" www.gamestudio.example.", CustomText);
				if (GUI.Button (new Rect (maxwidth/2+120, maxheight/2+110, 120,60), LanguageManager.GetText("Website")))
					if (Application.platform==RuntimePlatform.LinuxPlayer) Boo.Lang.Builtins.shell("xdg-open","http://www.gamestudio.example/");
					else Application.OpenURL("http://www.gamestudio.example/");
				
				GUI.Label (new Rect (maxwidth/2-250,maxheight/2+200,360,60), "Cancela tu suscripción", CustomText);
				if (GUI.Button (new Rect (maxwidth/2+120, maxheight/2+180, 120,60),"Cancelar")) 
				{
					StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName,"Cancel Subscription"));
					StartCoroutine(CancelPurchase());
				}
			}
			CustomText.alignment=TextAnchor.UpperLeft;
		}
	}
	
	/// <summary>
	/// Asks for confirmation, then on YES drops the local unlock and stored keys and, on Android,
	/// sends the cancel SMS.
	/// </summary>
	public virtual IEnumerator CancelPurchase()
	{
		showConfirmation=true;
		messageString="Estas seguro que deseas cancelar la suscripción diaria a "+gameName+"?";
		while (showConfirmation) yield return null;
		if (messageString=="YES") {
			messageString=string.Empty;
			GUIAbout.koins=0;
			GUIAbout.unlocked=false;
			PlayerPrefs.SetString("Email", string.Empty);
			PlayerPrefs.SetString("KeyCode", string.Empty);
			PlayerPrefs.Save();
			// Off Android only the local state and PlayerPrefs are cleared.
			if (Application.platform==RuntimePlatform.Android) SMSPlugin.SendSMS("37787","SALIR "+gameKeyword);
		} else messageString=string.Empty;
	}
	
	/// <summary>
	/// Sends the device identifier by SMS; the outcome comes back through AndroidSMSReceived. Until
	/// then messageString stays set and no OK button is shown.
	/// </summary>
	public virtual void ValidateSubscription() {
		messageString="En pocos segundos, tu suscripción será validada. \nPor favor no cambies de pantalla ni salgas del juego.";
		if (Application.platform==RuntimePlatform.Android) SMSPlugin.SendSMS("37787",gameKeyword+" VALIDATE "+SystemInfo.deviceUniqueIdentifier);
	}
	
	/// <summary>
	/// Same confirmation pattern as CancelPurchase; on YES it sends the subscribe SMS and leaves a
	/// waiting message up.
	/// </summary>
	public virtual IEnumerator NewSubscription()
	{
		showConfirmation=true;
		messageString="Deseas suscribirte a "+gameName+" para jugar de forma ilimitada?";
		while (showConfirmation) yield return null;
		if (messageString=="YES") {
			// The message stays up without an OK button until AndroidMessage or AndroidSMSReceived
			// replaces it.
			messageString="En pocos segundos, tu suscripción será procesada. \nPor favor no cambies de pantalla ni salgas del juego.";
			if (Application.platform==RuntimePlatform.Android) SMSPlugin.SendSMS("37787",gameKeyword+" "+SystemInfo.deviceUniqueIdentifier);
		} else messageString=string.Empty;
	}

}
