// Stand-in for the game's high-score web server (the one HSController talks to): a small HTTP server on
// 127.0.0.1 keeping players, best results, current rooms and money to receive in memory.
// Requests carry form fields (application/x-www-form-urlencoded body) or query parameters; answers are plain text:
//   POST register  name                                       -> the player's id (names ignore case; a known name keeps its id)
//   POST scores    name t100 t200 t500 maxSpeed win lose count -> "OK" (lowest non-zero times, top speed, latest counts)
//   POST room      id room                                    -> "OK"
//   GET  room?id=  id                                         -> the player's current room, "-" when none
//   POST money     id                                         -> the money held for the player, "0" when none; then cleared
// A missing or malformed field answers 400, an unknown path 404.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class HighScoreServer
{
	public class Scores
	{
		public float t100, t200, t500, maxSpeed;
		public int win, lose, count;
	}

	public string Url { get; private set; }

	HttpListener listener;
	Thread thread;
	readonly object sync = new object ();
	readonly Dictionary<string, int> players = new Dictionary<string, int> ();
	readonly Dictionary<string, Scores> scores = new Dictionary<string, Scores> ();
	readonly Dictionary<int, string> rooms = new Dictionary<int, string> ();
	readonly Dictionary<int, int> money = new Dictionary<int, int> ();

	// Starts a server on a free port of 127.0.0.1; Url is its address ("http://127.0.0.1:<port>/").
	public static HighScoreServer Start ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		HighScoreServer server = new HighScoreServer ();
		server.Url = "http://127.0.0.1:" + port + "/";
		server.listener = new HttpListener ();
		server.listener.Prefixes.Add (server.Url);
		server.listener.Start ();
		server.thread = new Thread (server.Serve);
		server.thread.IsBackground = true;
		server.thread.Start ();
		return server;
	}

	public void Stop ()
	{
		listener.Close ();
		thread.Join ();
	}

	// As another player's game would: money this player receives on his next check.
	public void AddMoney (int playerId, int amount)
	{
		lock (sync) {
			int held;
			money.TryGetValue (playerId, out held);
			money [playerId] = held + amount;
		}
	}

	// As another player's game would: the room that player is in now.
	public void SetRoom (int playerId, string room)
	{
		lock (sync)
			rooms [playerId] = room;
	}

	// The room a player is in, "-" when none.
	public string Room (int playerId)
	{
		lock (sync) {
			string room;
			return rooms.TryGetValue (playerId, out room) ? room : "-";
		}
	}

	// The id of a registered name, 0 when unknown.
	public int PlayerId (string name)
	{
		lock (sync) {
			int id;
			players.TryGetValue (name.Trim ().ToLowerInvariant (), out id);
			return id;
		}
	}

	// The results posted under a name, null when none.
	public Scores ScoresOf (string name)
	{
		lock (sync) {
			Scores s;
			scores.TryGetValue (name.Trim ().ToLowerInvariant (), out s);
			return s;
		}
	}

	void Serve ()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext ();
			} catch (Exception) {
				return; // stopped
			}
			int status = 200;
			string answer;
			try {
				NameValueCollection fields = new NameValueCollection (context.Request.QueryString);
				using (StreamReader reader = new StreamReader (context.Request.InputStream, Encoding.UTF8))
					fields.Add (HttpUtility.ParseQueryString (reader.ReadToEnd ()));
				answer = Handle (context.Request.Url.AbsolutePath.Trim ('/'), fields);
			} catch (FileNotFoundException) {
				status = 404;
				answer = "not found";
			} catch (Exception) {
				status = 400;
				answer = "bad request";
			}
			byte[] bytes = Encoding.UTF8.GetBytes (answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write (bytes, 0, bytes.Length);
			context.Response.Close ();
		}
	}

	string Handle (string path, NameValueCollection fields)
	{
		lock (sync) {
			if (path == "register") {
				string name = Field (fields, "name").Trim ().ToLowerInvariant ();
				if (name == "")
					throw new FormatException ();
				int id;
				if (!players.TryGetValue (name, out id)) {
					id = players.Count + 1;
					players [name] = id;
				}
				return id.ToString ();
			}
			if (path == "scores") {
				string name = Field (fields, "name").Trim ().ToLowerInvariant ();
				Scores s;
				if (!scores.TryGetValue (name, out s))
					s = new Scores ();
				s.t100 = Best (s.t100, Number (fields, "t100"));
				s.t200 = Best (s.t200, Number (fields, "t200"));
				s.t500 = Best (s.t500, Number (fields, "t500"));
				s.maxSpeed = Math.Max (s.maxSpeed, Number (fields, "maxSpeed"));
				s.win = int.Parse (Field (fields, "win"));
				s.lose = int.Parse (Field (fields, "lose"));
				s.count = int.Parse (Field (fields, "count"));
				scores [name] = s;
				return "OK";
			}
			if (path == "room") {
				int id = int.Parse (Field (fields, "id"));
				if (fields ["room"] == null) {
					string room;
					return rooms.TryGetValue (id, out room) ? room : "-";
				}
				rooms [id] = fields ["room"];
				return "OK";
			}
			if (path == "money") {
				int id = int.Parse (Field (fields, "id"));
				int held;
				money.TryGetValue (id, out held);
				money.Remove (id);
				return held.ToString ();
			}
		}
		throw new FileNotFoundException ();
	}

	static string Field (NameValueCollection fields, string key)
	{
		string value = fields [key];
		if (value == null)
			throw new FormatException ();
		return value;
	}

	static float Number (NameValueCollection fields, string key)
	{
		return float.Parse (Field (fields, key), CultureInfo.InvariantCulture);
	}

	// the lower of two times, 0 meaning none
	static float Best (float held, float posted)
	{
		if (posted > 0 && (held == 0 || posted < held))
			return posted;
		return held;
	}
}
