// Stand-in of the Unity engine's WWW and WWWForm: real HTTP, GET or form POST, done in the
// background while frames go on.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's WWW, this stub has no Dispose, bytes or texture members; it offers only
	/// isDone, text and error.
	/// </summary>
	public class WWW
	{
		private string result = string.Empty;
		private string failure;
		private volatile bool done;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					using (WebClient client = new WebClient())
					{
						client.Proxy = null;
						client.Encoding = Encoding.UTF8;
						if (form == null) result = client.DownloadString(url);
						else
						{
							client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
							result = client.UploadString(url, form.Encoded());
						}
					}
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
				done = true;
			});
		}

		public bool isDone
		{
			get { return done; }
		}

		public string text
		{
			get { return result; }
		}

		// Null on success.
		public string error
		{
			get { return failure; }
		}
	}

	public class WWWForm
	{
		private List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		internal string Encoded()
		{
			return string.Join("&", fields.ToArray());
		}
	}
}
