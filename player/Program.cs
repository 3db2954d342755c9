// The player: starts the game server stand-in (unless told not to), points the client at it,
// loads the first scene and runs frames while it reads commands from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string url = null;
		bool serve = true;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--no-server") serve = false;
			else if (args[i] == "--server" && i + 1 < args.Length) url = args[++i];
			else
			{
				Console.Error.WriteLine("usage: Player [--no-server] [--server URL]");
				return 2;
			}
		}
		GameServer.Server server = null;
		if (serve && url == null)
		{
			server = new GameServer.Server();
			server.Start(0, 0);
			url = server.BaseUrl;
		}
		if (url == null)
		{
			Console.Error.WriteLine("--no-server needs --server URL");
			return 2;
		}
		if (!url.EndsWith("/")) url += "/";
		Console.Error.WriteLine("server " + url);

		// A player's frames run at their real pace, so that `wait` lets that much real time pass too.
		Host.FrameSleepMs = (int)(Host.FrameTime * 1000);
		Scenes.PointAt(url);
		Scenes.Register();
		Application.LoadLevel(Scenes.First);
		Host.Frames(5);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Host.Command(line, Console.Out)) break;
		}
		if (server != null) server.Stop();
		return 0;
	}
}
