// Stand-in for the analytics service: prints the scene and event it would log.
using System;
using System.Collections;

public class Analytiks
{
	static public IEnumerator LogEvent(string level, string action)
	{
		Console.WriteLine("Analytics: " + level + " - " + action);
		yield break;
	}
}
