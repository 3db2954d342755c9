// The player's frame loop and its typed commands: frames of fixed game time, with a short real
// pause each so that network replies (HTTP and the game port) can arrive.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30f;

	/// <summary>Real milliseconds each frame waits (network threads run meanwhile).</summary>
	public static int FrameSleepMs = 2;

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
		{
			EngineHost.RunFrame(FrameTime);
			if (FrameSleepMs > 0) Thread.Sleep(FrameSleepMs);
		}
	}

	public static void Wait(float seconds)
	{
		Frames(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime)));
	}

	/// <summary>Real milliseconds RunUntil goes on for at least, however many frames that takes: on a
	/// slow or busy machine replies from the network arrive later in frames.</summary>
	public static int MinWaitMs = 3000;

	/// <summary>Runs frames until the condition holds; false when maxFrames ran out first (and at
	/// least MinWaitMs passed).</summary>
	public static bool RunUntil(Func<bool> done, int maxFrames)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < MinWaitMs; i++)
		{
			if (done()) return true;
			Frames(1);
		}
		return done();
	}

	/// <summary>The full path of an object from its root, "Root/child/grandchild".</summary>
	public static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>The active object at that full path from a root (the last such root wins).</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
		GameObject[] roots = EngineHost.RootObjects();
		for (int i = roots.Length - 1; i >= 0; i--)
		{
			GameObject r = roots[i];
			if (r.name != parts[0] || !r.activeInHierarchy) continue;
			if (parts.Length == 1) return r;
			GameObject found = Below(r.transform, parts[1]);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>An active descendant by path; names may hold '/' only as separators. A name ending in
	/// "[N]" takes the N-th (from 0) of the active siblings so named: "mineCell(Clone)[1]".</summary>
	static GameObject Below(Transform t, string rest)
	{
		string[] parts = rest.Split(new[] { '/' }, 2);
		string name = parts[0];
		int index = -1;
		System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(name, @"^(.*)\[(\d+)\]$");
		if (m.Success)
		{
			name = m.Groups[1].Value;
			index = int.Parse(m.Groups[2].Value);
		}
		foreach (Transform c in t)
		{
			if (c.name != name || !c.gameObject.activeInHierarchy) continue;
			if (index > 0)
			{
				index--;
				continue;
			}
			if (parts.Length == 1) return c.gameObject;
			GameObject found = Below(c, parts[1]);
			if (found != null || index == 0) return found;
		}
		return null;
	}

	/// <summary>"path: text" of every active label with text, in tree order.</summary>
	public static List<string> Screen()
	{
		List<string> lines = new List<string>();
		foreach (GameObject r in EngineHost.RootObjects())
		{
			if (!r.activeInHierarchy) continue;
			foreach (UILabel l in r.GetComponentsInChildren<UILabel>())
			{
				if (l.enabled && l.text.Length > 0) lines.Add(PathOf(l.gameObject) + ": " + l.text.Replace("\n", "\\n"));
			}
		}
		return lines;
	}

	/// <summary>Runs one command line; false for quit. Replies go to output.</summary>
	public static bool Command(string line, System.IO.TextWriter output)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "quit":
				return false;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) output.WriteLine("wait <seconds>");
				else Wait(seconds);
				return true;
			case "screen":
				foreach (string l in Screen()) output.WriteLine(l);
				return true;
			case "tap":
			{
				GameObject go = Find(arg);
				if (go == null) output.WriteLine("no active object " + arg);
				else UICamera.Tap(go);
				break;
			}
			case "type":
			{
				string[] p = arg.Split(new[] { ' ' }, 2);
				GameObject go = Find(p[0]);
				UIInput input = go == null ? null : go.GetComponent<UIInput>();
				if (input == null) output.WriteLine("no active input " + p[0]);
				else input.value = p.Length > 1 ? p[1] : string.Empty;
				break;
			}
			default:
				output.WriteLine("commands: tap <path>, type <path> <text>, wait <seconds>, screen, quit");
				return true;
		}
		Frames(5);
		return true;
	}
}
