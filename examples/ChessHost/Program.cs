using System;
using System.Globalization;
using UnityEngine;

// The start: does Unity's part. It loads the first scene, runs the player loop and takes typed
// commands, one a line, from standard input.
public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Settings";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]);
			else if (args[i] == "--screen")
			{
				string[] size = args[++i].Split('x');
				Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
			}
			else scene = args[i];
		}
		Console.WriteLine("Scene " + scene + ". Commands: frames N, wait SECONDS, click TEXT, click X Y, type TEXT, key NAME[,NAME], scene NAME, send OBJECT METHOD ARG, show, objects, quit");
		PlayerLoop.sceneBuilder = Scenes.Build;
		PlayerLoop.LoadScene(scene);
		PlayerLoop.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(line.Trim());
		// The engine's search threads end with the program.
		Environment.Exit(0);
	}

	public static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "frames":
				Frames(int.Parse(rest), 0);
				break;
			case "wait":
				Frames((int)(float.Parse(rest, CultureInfo.InvariantCulture) / Time.deltaTime), (int)(Time.deltaTime * 1000));
				break;
			case "click":
				Click(rest);
				break;
			case "type":
				PlayerLoop.Type(rest);
				Frames(2, 0);
				break;
			case "key":
				PlayerLoop.Press(rest.Split(','));
				Frames(2, 0);
				break;
			case "scene":
				Application.LoadLevel(rest);
				Frames(2, 0);
				break;
			case "send":
				Send(rest.Split(new char[] { ' ' }, 3));
				break;
			case "show":
				foreach (GUI.Control control in PlayerLoop.controls) Console.WriteLine(control);
				break;
			case "objects":
				Objects();
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	// Frames go on in game time; waiting lets real time pass too, for the network. An input is
	// followed by one more frame, which draws what it changed.
	private static void Frames(int count, int sleep)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(sleep);
		}
	}

	// At a point, or on the control or grid cell that showed the text in the last frame.
	private static void Click(string target)
	{
		string[] point = target.Split(' ');
		float x, y;
		if (point.Length == 2 && float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) PlayerLoop.Click(x, y);
		else
		{
			GUI.Control control = PlayerLoop.controls.Find(c => c.text == target && c.kind != "Label" && c.kind != "Box" && c.kind != "Texture");
			if (control == null)
			{
				Console.WriteLine("nothing to click shows \"" + target + "\"");
				return;
			}
			PlayerLoop.Click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
		}
		Frames(2, 0);
	}

	// Unity's SendMessage, as Android plugins call the game.
	private static void Send(string[] words)
	{
		GameObject target = PlayerLoop.objects.Find(o => o.name == words[0]);
		if (target == null || words.Length < 2) Console.WriteLine("no object " + words[0] + " with a method to call");
		else target.SendMessage(words[1], words.Length > 2 ? words[2] : null);
		Frames(2, 0);
	}

	private static void Objects()
	{
		foreach (GameObject obj in PlayerLoop.objects)
		{
			GameObject square = PlayerLoop.objects.Find(s => s != obj && s.transform.parent != null && Math.Abs(s.transform.position.x - obj.transform.position.x) < 0.01f && Math.Abs(s.transform.position.z - obj.transform.position.z) < 0.01f);
			Console.WriteLine(obj.name + " " + obj.transform.position + (square == null || obj.transform.parent != null ? string.Empty : " on " + square.name));
		}
	}
}
