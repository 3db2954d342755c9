using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
