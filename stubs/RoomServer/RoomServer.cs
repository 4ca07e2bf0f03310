// Stand-in of the online chat-room server that the game plays through. login.php logs users in
// against an accounts file (a line "name:password" each); aroom.php keeps the room's messages and
// lists the users who poll, answering lastID^messages^users as ChessManager.Beam reads it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class RoomServer
{
	private class User
	{
		public int id;
		public string name;
		public string password;
		public bool online;
		public DateTime lastSeen;
	}

	private HttpListener listener = new HttpListener();
	private List<User> users = new List<User>();
	private List<string> messages = new List<string>();
	private TimeSpan dropAfter;

	// Users drop out of the list dropSeconds after their last poll.
	public RoomServer(int port, string accountsFile, double dropSeconds)
	{
		foreach (string line in File.ReadAllLines(accountsFile))
		{
			int at = line.IndexOf(':');
			if (at > 0) users.Add(new User { id = users.Count + 1, name = line.Substring(0, at), password = line.Substring(at + 1) });
		}
		dropAfter = TimeSpan.FromSeconds(dropSeconds);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public static void Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: RoomServer.exe PORT ACCOUNTS_FILE [DROP_SECONDS]");
			return;
		}
		new RoomServer(int.Parse(args[0]), args[1], args.Length > 2 ? double.Parse(args[2]) : 10).Start();
		Console.WriteLine("Room server at http://127.0.0.1:" + args[0] + "/ChessRoom/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			NameValueCollection fields = HttpUtility.ParseQueryString(context.Request.Url.Query);
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
			}
			string path = context.Request.Url.AbsolutePath;
			string answer = null;
			lock (users)
			{
				if (path.EndsWith("/login.php")) answer = Login(fields["blab_name"], fields["blab_pass"]);
				else if (path.EndsWith("/aroom.php")) answer = Room(fields);
			}
			if (answer == null) context.Response.StatusCode = 404;
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not Found");
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	// With a password: logs in and answers the user id. A name alone logs that user out.
	private string Login(string name, string password)
	{
		User user = users.Find(u => u.name == name);
		if (password == null)
		{
			if (user != null) user.online = false;
			return "OK";
		}
		if (user == null || user.password != password) return "Wrong username or password";
		user.online = true;
		user.lastSeen = DateTime.Now;
		return user.id.ToString();
	}

	// A logged-in user's poll keeps them listed, and ajx_line adds a message. Messages are
	// time*userid#name*text; users userid#name*status.
	private string Room(NameValueCollection fields)
	{
		int id, last;
		int.TryParse(fields["ajx_user"], out id);
		int.TryParse(fields["ajx_last"], out last);
		User user = users.Find(u => u.online && u.id == id);
		if (user != null)
		{
			user.lastSeen = DateTime.Now;
			string line = fields["ajx_line"];
			if (!string.IsNullOrEmpty(line)) messages.Add(DateTime.Now.ToString("HH:mm") + "*" + user.id + "#" + user.name + "*" + line.Replace('|', ' ').Replace('^', ' '));
		}
		List<string> online = new List<string>();
		foreach (User u in users)
		{
			if (u.online && DateTime.Now - u.lastSeen > dropAfter) u.online = false;
			if (u.online) online.Add(u.id + "#" + u.name + "*Online");
		}
		int from = Math.Min(Math.Max(last, 0), messages.Count);
		List<string> since = messages.GetRange(from, messages.Count - from);
		return messages.Count + "^" + string.Join("|", since.ToArray()) + "^" + string.Join("|", online.ToArray());
	}
}
