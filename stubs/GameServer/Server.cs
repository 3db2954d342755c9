// Stand-in for the game's servers: the update/login HTTP server (version, server list, welcome
// notice, Certify sign-in check, data.zip and hot.zip) and the TCP game server, as one process
// part on 127.0.0.1. The client's update server URL (ResUpdateManager.getServerURL) and data CDN
// (DataFileDownloader.baseURL) are pointed at BaseUrl; the server list it serves points at its
// own TCP port and HTTP port (Certify).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public int HttpPort { get; private set; }
		public int TcpPort { get; private set; }

		/// <summary>
		/// http://127.0.0.1:HttpPort/ - every HTTP file is served by its last path part, so any
		/// prefix after this works too.
		/// </summary>
		public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }

		/// <summary>
		/// Folder of the game data (Assets/Resources/Data); found from the working folder when not
		/// set before Start.
		/// </summary>
		public string DataDir;

		/// <summary>
		/// Version the server announces. Newer than the package (ChannelSdkManager.packageVersion
		/// 1.0.5), so a first run downloads hot.zip once.
		/// </summary>
		public string Version = "1.0.6";
		/// <summary>
		/// Oldest version that may run without reinstalling the package.
		/// </summary>
		public string ForceVersion = "1.0.0";
		public int ServerId = 1;
		public string ServerName = "127.0.0.1";
		public string NoticeText = "Welcome to the Three Kingdoms, lord! New heroes join the tavern this week.";
		/// <summary>
		/// Server notices pushed after each sign-in: the marquee (4444 kind 9) and the drop-down (kind 10).
		/// </summary>
		public string[] Marquee = { "The arena season ends on Sunday night." };
		public string[] DropDown = { "Double gold in the gold mine today." };
		/// <summary>
		/// Hero sids a new role starts with; null: the first hero of HeroTemplate.
		/// </summary>
		public int[] StartHeroSids;

		/// <summary>
		/// Accounts by user name (the SDK user, whose name Certify gives back as the game token,
		/// or a registered name).
		/// </summary>
		public readonly ConcurrentDictionary<string, Account> Accounts = new ConcurrentDictionary<string, Account>();

		/// <summary>
		/// How far the server's clock is set from the real time (zero: the real time). Every time
		/// the server reads (today's date, the hour, cooldowns) or sends (the login reply's server
		/// time, the notice's sysTime) comes from Clock; the tests set a fixed date and hour.
		/// </summary>
		public static TimeSpan ClockOffset = TimeSpan.Zero;
		public static DateTimeOffset Clock { get { return DateTimeOffset.UtcNow + ClockOffset; } }
		/// <summary>The server's local time now.</summary>
		public static DateTime Now { get { return Clock.LocalDateTime; } }

		/// <summary>
		/// Sets the clock so that it reads the given local time now; it runs on from there.
		/// </summary>
		public static void SetClock(DateTime local)
		{
			ClockOffset = new DateTimeOffset(DateTime.SpecifyKind(local, DateTimeKind.Local)) - DateTimeOffset.UtcNow;
		}

		public byte[] DataZip { get; private set; }
		public uint DataCrc { get; private set; }
		public byte[] HotZip { get; private set; }
		public GameData Data { get; private set; }

		internal readonly object sync = new object();
		TcpListener httpListener;
		TcpListener tcpListener;
		readonly List<TcpClient> clients = new List<TcpClient>();
		volatile bool running;
		Ops ops;
		/// <summary>The game port's state beyond the accounts (guilds).</summary>
		public Ops Ops { get { return ops; } }

		/// <summary>
		/// Builds data.zip and hot.zip and opens both ports on 127.0.0.1 (0 picks a free port).
		/// </summary>
		public void Start(int httpPort, int tcpPort)
		{
			if (DataDir == null) DataDir = DataPack.FindDataDir();
			Data = new GameData(DataDir);
			DataZip = DataPack.Build(DataDir);
			DataCrc = Crc32.Compute(DataZip);
			HotZip = BuildHotZip();
			ops = new Ops(this);

			httpListener = new TcpListener(IPAddress.Loopback, httpPort);
			httpListener.Start();
			HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
			tcpListener = new TcpListener(IPAddress.Loopback, tcpPort);
			tcpListener.Start();
			TcpPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
			running = true;
			StartThread(() => AcceptLoop(httpListener, ServeHttp), "GameServer.http");
			StartThread(() => AcceptLoop(tcpListener, ServeTcp), "GameServer.tcp");
		}

		public void Stop()
		{
			running = false;
			try { httpListener?.Stop(); } catch (Exception) { }
			try { tcpListener?.Stop(); } catch (Exception) { }
			lock (clients)
			{
				foreach (TcpClient c in clients) c.Close();
				clients.Clear();
			}
		}

		/// <summary>
		/// Sends a push (port 4444) to every connection signed in as the given role.
		/// </summary>
		public void Broadcast(PlayerState role, byte[] payload)
		{
			ops.Push(role, Frame.Broadcast(payload));
		}

		static void StartThread(ThreadStart run, string name)
		{
			Thread t = new Thread(run);
			t.IsBackground = true;
			t.Name = name;
			t.Start();
		}

		void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
		{
			while (running)
			{
				TcpClient c;
				try
				{
					c = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (clients) clients.Add(c);
				StartThread(() =>
				{
					try { serve(c); }
					catch (Exception e) { if (running && !(e is IOException)) Console.Error.WriteLine("[GameServer] " + e); }
					finally
					{
						lock (clients) clients.Remove(c);
						c.Close();
					}
				}, "GameServer.client");
			}
		}

		void ServeTcp(TcpClient c)
		{
			c.NoDelay = true;
			NetworkStream s = c.GetStream();
			Ops.Session session = new Ops.Session(s);
			try
			{
				while (running)
				{
					byte[] body = Frame.Read(s);
					if (body == null) return;
					ops.Handle(session, body);
				}
			}
			finally
			{
				ops.Close(session);
			}
		}

		#region HTTP
		/// <summary>
		/// One HTTP/1.1 request per connection (GET or HEAD, with Range for the zip downloads).
		/// </summary>
		void ServeHttp(TcpClient c)
		{
			NetworkStream s = c.GetStream();
			string head = ReadHead(s);
			if (head == null) return;
			string[] lines = head.Split(new string[] { "\r\n" }, StringSplitOptions.None);
			string[] request = lines[0].Split(' ');
			if (request.Length < 2) return;
			string method = request[0].ToUpperInvariant();
			string target = request[1];
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				target = new Uri(target).PathAndQuery;
			}
			string path = target;
			Dictionary<string, string> query = new Dictionary<string, string>();
			int q = target.IndexOf('?');
			if (q >= 0)
			{
				path = target.Substring(0, q);
				foreach (string pair in target.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					string k = eq < 0 ? pair : pair.Substring(0, eq);
					string v = eq < 0 ? string.Empty : pair.Substring(eq + 1);
					query[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
				}
			}
			string name = path.TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);

			byte[] body;
			string type = "application/json; charset=utf-8";
			switch (name.ToLowerInvariant())
			{
				case "version": body = Utf8(VersionJson()); break;
				case "server": body = Utf8(ServerListJson()); break;
				case "welcomenotice": body = Utf8(NoticeJson()); break;
				case "certify": body = Utf8(CertifyJson(query)); break;
				case "data.zip": body = DataZip; type = "application/zip"; break;
				case "hot.zip": body = HotZip; type = "application/zip"; break;
				case "pay": body = Utf8(ops.PayNotice(query)); type = "text/plain"; break;
				default:
					Console.Error.WriteLine("[GameServer] HTTP 404 " + target);
					Respond(s, method, 404, "Not Found", "text/plain", Utf8("not found"), null);
					return;
			}
			string range;
			if (headers.TryGetValue("Range", out range) && range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
			{
				string[] ends = range.Substring(6).Split(',')[0].Split('-');
				long from = ends[0].Length > 0 ? long.Parse(ends[0], CultureInfo.InvariantCulture) : body.Length - long.Parse(ends[1], CultureInfo.InvariantCulture);
				long to = ends[0].Length > 0 && ends.Length > 1 && ends[1].Length > 0 ? Math.Min(long.Parse(ends[1], CultureInfo.InvariantCulture), body.Length - 1) : body.Length - 1;
				if (from < 0 || from > to)
				{
					Respond(s, method, 416, "Range Not Satisfiable", type, new byte[0], "Content-Range: bytes */" + body.Length);
					return;
				}
				byte[] part = new byte[to - from + 1];
				Array.Copy(body, from, part, 0, part.Length);
				Respond(s, method, 206, "Partial Content", type, part, "Content-Range: bytes " + from + "-" + to + "/" + body.Length);
				return;
			}
			Respond(s, method, 200, "OK", type, body, null);
		}

		static string ReadHead(Stream s)
		{
			MemoryStream ms = new MemoryStream();
			while (ms.Length < 65536)
			{
				int b = s.ReadByte();
				if (b < 0) return null;
				ms.WriteByte((byte)b);
				byte[] buf = ms.GetBuffer();
				int n = (int)ms.Length;
				if (n >= 4 && buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n')
				{
					return Encoding.ASCII.GetString(buf, 0, n - 4);
				}
			}
			return null;
		}

		static void Respond(Stream s, string method, int code, string reason, string type, byte[] body, string extra)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("HTTP/1.1 ").Append(code).Append(' ').Append(reason).Append("\r\n");
			sb.Append("Content-Type: ").Append(type).Append("\r\n");
			sb.Append("Content-Length: ").Append(body.Length).Append("\r\n");
			sb.Append("Accept-Ranges: bytes\r\n");
			if (extra != null) sb.Append(extra).Append("\r\n");
			sb.Append("Connection: close\r\n\r\n");
			byte[] h = Encoding.ASCII.GetBytes(sb.ToString());
			s.Write(h, 0, h.Length);
			if (method != "HEAD") s.Write(body, 0, body.Length);
			s.Flush();
		}

		static byte[] Utf8(string text) { return Encoding.UTF8.GetBytes(text); }

		static string J(string s)
		{
			return System.Text.Json.JsonSerializer.Serialize(s ?? string.Empty);
		}

		/// <summary>
		/// VersionManager.parseJsonInfo's fields, every value a string. The data CRCs are those of
		/// data.zip (the same file for the low- and high-memory paths); the hot resource of
		/// platform 8 (Android) is this server's hot.zip.
		/// </summary>
		public string VersionJson()
		{
			string crc = DataCrc.ToString(CultureInfo.InvariantCulture);
			return "{\"msg\":\"0\",\"qzgxbbh\":" + J(ForceVersion) + ",\"qzgxbbh_ios\":\"\",\"qzgxbbh_az\":\"\",\"version\":" + J(Version)
				+ ",\"content\":\"\",\"way\":\"0\",\"ios_data_crc\":\"" + crc + "\",\"ios_low_data_crc\":\"" + crc
				+ "\",\"android_data_crc\":\"" + crc + "\",\"android_low_data_crc\":\"" + crc
				+ "\",\"updateurls\":[{\"platform\":\"8\",\"updateurl\":" + J(BaseUrl + "hot.zip") + ",\"size\":\"0.1\"}]}";
		}

		/// <summary>
		/// LoginPanel.ParseServerJsonInfo wraps the reply in braces, so it is the "servers" member
		/// alone. address is ip:game port; serevrHttp is the port Certify is asked on.
		/// </summary>
		public string ServerListJson()
		{
			return "\"servers\":[{\"serverId\":\"" + ServerId + "\",\"name\":" + J(ServerName) + ",\"address\":\"127.0.0.1:" + TcpPort
				+ "\",\"serevrHttp\":\"" + HttpPort + "\",\"state\":\"1\",\"online\":\"1\",\"allowPackageVersion\":" + J(Version) + "}]";
		}

		/// <summary>
		/// The welcome notice with its showing window; shown when NoticeText is set.
		/// </summary>
		public string NoticeJson()
		{
			DateTime now = Now;
			string fmt = "yyyy-MM-dd HH:mm:ss";
			DateTime start = NoticeText.Length > 0 ? now.AddDays(-1) : now.AddDays(1);
			return "{\"starttime\":\"" + start.ToString(fmt, CultureInfo.InvariantCulture) + "\",\"endtime\":\"" + now.AddDays(2).ToString(fmt, CultureInfo.InvariantCulture)
				+ "\",\"content\":" + J(NoticeText) + ",\"sysTime\":\"" + now.ToString(fmt, CultureInfo.InvariantCulture) + "\"}";
		}

		/// <summary>
		/// The sign-in check of the SDK user: msg 0 and the game token (key), which is the user
		/// name; userLogin (1997) then sends it back.
		/// </summary>
		public string CertifyJson(Dictionary<string, string> query)
		{
			string user;
			query.TryGetValue("user", out user);
			user = user ?? string.Empty;
			Accounts.GetOrAdd(user, u => new Account { User = u });
			return "{\"msg\":\"0\",\"key\":" + J(user) + "}";
		}

		/// <summary>
		/// hot.zip holds only the hot resource folder: no interface packages to load.
		/// </summary>
		static byte[] BuildHotZip()
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				zip.CreateEntry("hotResource/").LastWriteTime = DataPack.FixedTime;
			}
			return ms.ToArray();
		}
		#endregion
	}
}
