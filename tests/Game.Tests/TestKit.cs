using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Test-side tools: a wire writer in the client's layout (big-endian, ByteKit length header), a TCP
// peer standing for the game server, and frame pumping.
public class WireBytes
{
	readonly MemoryStream ms = new MemoryStream();

	public WireBytes Byte(int v) { ms.WriteByte((byte)v); return this; }
	public WireBytes Bool(bool v) { return Byte(v ? 1 : 0); }
	public WireBytes Short(int v) { ms.WriteByte((byte)(v >> 8)); ms.WriteByte((byte)v); return this; }
	public WireBytes Int(int v) { for (int s = 24; s >= 0; s -= 8) ms.WriteByte((byte)(v >> s)); return this; }
	public WireBytes Long(long v) { for (int s = 56; s >= 0; s -= 8) ms.WriteByte((byte)(v >> s)); return this; }

	public WireBytes Str(string v)
	{
		byte[] b = Encoding.UTF8.GetBytes(v);
		Short(b.Length);
		ms.Write(b, 0, b.Length);
		return this;
	}

	public byte[] Body { get { return ms.ToArray(); } }

	/// <summary>The body behind ByteKit's length header (1, 2 or 4 bytes).</summary>
	public byte[] Framed()
	{
		byte[] body = Body;
		int n = body.Length;
		MemoryStream f = new MemoryStream();
		if (n < 0x80) f.WriteByte((byte)n);
		else if (n < 0x4000) { f.WriteByte((byte)(0x80 | (n >> 8))); f.WriteByte((byte)n); }
		else { f.WriteByte((byte)(0xC0 | (n >> 24))); f.WriteByte((byte)(n >> 16)); f.WriteByte((byte)(n >> 8)); f.WriteByte((byte)n); }
		f.Write(body, 0, n);
		return f.ToArray();
	}

	/// <summary>A reply frame: port, count, result, then the payload.</summary>
	public static WireBytes Reply(int port, int result = 0)
	{
		return new WireBytes().Short(port).Int(-1).Short(result);
	}
}

/// <summary>
/// Stands for the game server: the client's server IP and port point at it.
/// </summary>
public class ServerPeer : IDisposable
{
	readonly TcpListener listener;
	Socket socket;

	public ServerPeer()
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		BaseFPort.serverIP = "127.0.0.1";
		BaseFPort.serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		// What NetConnectThreadManager.connect does before the first connection.
		ConnectManager.manager().init(NetConnectThreadManager.Instance.gameObject);
		DataAccess.getInstance().removeAllReciveFuns();
		// The connection is open before the first request, as LoginPanel opens it before signing in.
		// (A request that opens it itself races the connect: ConnectFactory.GetNetConnect sets
		// openFunction only after the connect has started, and on 127.0.0.1 it can finish first.)
		NetConnect connect = ConnectManager.factory.GetNetConnect(BaseFPort.serverIP, BaseFPort.serverPort, null);
		DateTime end = DateTime.UtcNow.AddSeconds(5);
		while (!connect.isActieve && DateTime.UtcNow < end)
		{
			Thread.Sleep(1);
		}
		BaseFPort.isNoConnected = false;
	}

	/// <summary>One whole request frame as sent (header included).</summary>
	public byte[] ReadRequest()
	{
		if (socket == null)
		{
			Assert.True(listener.Server.Poll(5000000, SelectMode.SelectRead), "the client did not connect");
			socket = listener.AcceptSocket();
			socket.ReceiveTimeout = 5000;
		}
		byte first = ReadExactly(1)[0];
		int size = (first & 0x80) == 0 ? 1 : (first & 0x40) == 0 ? 2 : 4;
		byte[] rest = ReadExactly(size - 1);
		int len = first & (size == 1 ? 0x7F : 0x3F);
		foreach (byte b in rest) len = (len << 8) | b;
		byte[] body = ReadExactly(len);
		byte[] all = new byte[size + len];
		all[0] = first;
		Array.Copy(rest, 0, all, 1, rest.Length);
		Array.Copy(body, 0, all, size, len);
		return all;
	}

	byte[] ReadExactly(int n)
	{
		byte[] data = new byte[n];
		int got = 0;
		while (got < n)
		{
			int r = socket.Receive(data, got, n - got, SocketFlags.None);
			if (r <= 0) throw new EndOfStreamException();
			got += r;
		}
		return data;
	}

	public void Send(byte[] data)
	{
		socket.Send(data);
	}

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		if (socket != null) socket.Close();
		listener.Stop();
	}
}

public static class Loop
{
	/// <summary>Runs frames until the condition holds (false after the time is up).</summary>
	public static bool Until(Func<bool> done, int ms = 5000)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
		while (!done())
		{
			if (DateTime.UtcNow > end) return false;
			EngineHost.RunFrame(0.02f);
			Thread.Sleep(2);
		}
		return true;
	}

	public static void Run(int count, float dt = 0.02f)
	{
		for (int i = 0; i < count; i++) EngineHost.RunFrame(dt);
	}

	/// <summary>Builds a scene the way the player does (objects in it are placeholders) and loads it.</summary>
	public static void LoadScene(string name, Action build)
	{
		EngineHost.RegisterScene(name, build);
		Application.LoadLevel(name);
		EngineHost.RunFrame(0.02f);
	}
}

/// <summary>The server stand-in for one test: its accounts and server-wide lists (helpers, boards,
/// chat) begin empty, so no test sees another's roles. Stop it when the test ends.</summary>
public static class TestServer
{
	public static GameServer.Server Start()
	{
		GameServer.Server s = new GameServer.Server();
		s.Start(0, 0);
		return s;
	}
}

/// <summary>
/// The server stand-in's clock in every test (and so the client's, which the login reply syncs):
/// a fixed date and hour that the shipped data covers (the sign-in calendar of March 2027, the
/// stamina hand-out's 12:00-24:00 window, the hourly shop restock an hour away), running on from
/// when the tests start, so that each test gives the same result at any real time.
/// </summary>
public static class TestClock
{
	public static readonly DateTime Start = new DateTime(2027, 3, 10, 14, 0, 0);

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		GameServer.Server.SetClock(Start);
	}
}

/// <summary>One server stand-in per test class that shares it, started at its first use.</summary>
public static class SharedServer<T>
{
	static readonly Lazy<GameServer.Server> shared = new Lazy<GameServer.Server>(TestServer.Start);

	public static GameServer.Server Value { get { return shared.Value; } }
}

/// <summary>An area test with its own server stand-in; Dispose closes the game connection, turns the
/// guide back on (the game's defaults) and stops the server.</summary>
public abstract class ServerTest : EngineTest, IDisposable
{
	protected readonly GameServer.Server server = TestServer.Start();

	public virtual void Dispose()
	{
		NetConnectThreadManager.disconnect();
		GuideManage.isOpenGuide = true;
		SanguoPlayer.isAllFunOpen = false;
		server.Stop();
	}
}

/// <summary>
/// The area tests' way through the player's screens (import with <c>using static SceneKit;</c>).
/// A failed wait or tap tells what <c>failure</c> gives (the run's exceptions as the test file sees them).
/// </summary>
public static class SceneKit
{
	public const int MaxFrames = 900;

	public static void Until(Func<bool> done, Func<string> failure, int maxFrames = MaxFrames)
	{
		Assert.True(Host.RunUntil(done, maxFrames), "timed out; exceptions: " + failure());
	}

	public static void Tap(string path, Func<string> failure = null)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, failure == null ? "no active " + path : "no active " + path + "; exceptions: " + failure());
		UICamera.Tap(go);
		Host.Frames(2);
	}

	public static void Type(string path, string text)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path);
		go.GetComponent<UIInput>().value = text;
	}

	public static string Label(string path)
	{
		GameObject go = Host.Find(path);
		UILabel label = go == null ? null : go.GetComponent<UILabel>();
		return label == null ? null : label.text;
	}

	/// <summary>The game started on the device (its persistent folder as set) with this SDK account, at the update screen.</summary>
	public static void Launch(GameServer.Server server, string account)
	{
		EngineHost.SdkAccount = account + ";token";
		// A new process would init the downloader again for the new folder.
		typeof(DataFileDownloader).GetField("isinited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scenes.PointAt(server.BaseUrl);
		Scenes.Register();
		Application.LoadLevel(Scenes.First);
		Host.Frames(2);
	}

	/// <summary>The data download confirmed as a player would, up to the login screen.</summary>
	public static void UpdateData(GameServer.Server server, Action<Func<bool>> until, Action<string> tap)
	{
		until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null);
		tap("ResUpdateManager/dataUpdateWidget/confirmButton");
		until(() => Label("LoginPanel/serverNameUI") == server.ServerName);
	}

	/// <summary>A fresh device whose new account (user name: the prefix and a random part) has this role,
	/// logged in to the main city with the guide as given; then (settle) a second of frames.</summary>
	public static void InCity(GameServer.Server server, string prefix, GameServer.PlayerState role, string name, bool guide,
		Action<Func<bool>> until, Action<string> tap, bool settle = true)
	{
		string user = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		server.Accounts[user] = new GameServer.Account { User = user, Role = role };
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Launch(server, user);
		UpdateData(server, until, tap);
		GuideManage.isOpenGuide = guide;
		SanguoPlayer.isAllFunOpen = !guide; // as the login screen's guide switch sets them
		tap("LoginPanel/loginButton");
		until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == name);
		if (settle) Host.Wait(1);
	}

	/// <summary>Logout from the settings and the same account's login again on its device.</summary>
	public static void Relogin(GameServer.PlayerState role, Action<Func<bool>> until, Action<string> tap)
	{
		tap("SanguoHome/settingButton");
		tap("SystemSetPanel/OutGameButtonSprite");
		until(() => Host.Find("LoginPanel/loginButton") != null);
		tap("LoginPanel/loginButton");
		until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == role.Nickname);
		Host.Wait(1);
	}
}
