// Stand-in of the Unity engine's scripting runtime: Boo.Lang and UnityScript.Lang.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static public bool ToBool(object value)
		{
			return value is bool ? (bool)value : value != null;
		}
	}
}

namespace Boo.Lang
{
	public static class Builtins
	{
		// Runs the program and returns its output.
		static public string shell(string filename, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(filename, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}
	}
}

namespace UnityScript.Lang
{
	/// <summary>
	/// Unity's Array also has members such as Add and Pop; this stub offers only construction,
	/// length, indexing, Push and Clear.
	/// </summary>
	public class Array
	{
		private List<object> items;

		public Array()
		{
			items = new List<object>();
		}

		public Array(IEnumerable values)
		{
			items = new List<object>();
			foreach (object value in values) items.Add(value);
		}

		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public void Clear()
		{
			items.Clear();
		}
	}
}
