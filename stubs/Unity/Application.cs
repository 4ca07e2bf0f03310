// Stand-in of the Unity engine: the application, screen, camera, preferences, log and device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public static class Application
	{
		// The host may set another platform.
		static public RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		static public string loadedLevelName { get; internal set; }

		static public string persistentDataPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/.config/unity3d/Chess"; }
		}

		// Replaces the scene after the current frame.
		static public void LoadLevel(string name)
		{
			PlayerLoop.pendingLevel = name;
		}

		static public void OpenURL(string url)
		{
			// Only prints the address, whereas Unity hands it to the system to open.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Screen
	{
		static public int width { get; private set; } = 1280;
		static public int height { get; private set; } = 800;

		static public void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen flag is ignored here, while Unity also switches fullscreen mode.
			Screen.width = width;
			Screen.height = height;
		}
	}

	public class Camera
	{
		static public Camera main = new Camera();

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}
	}

	// Kept in a small file under persistentDataPath.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values = new Dictionary<string, string>();

		static public void SetString(string key, string value)
		{
			values[key] = value;
		}

		static public void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(Application.persistentDataPath + "/PlayerPrefs.txt", lines.ToArray());
		}
	}

	public static class Debug
	{
		static public void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class SystemInfo
	{
		// Derived from the machine's name.
		static public string deviceUniqueIdentifier
		{
			get
			{
				using (MD5 md5 = MD5.Create())
				{
					return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLower();
				}
			}
		}
	}
}
