using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 36-43 of JOBS.md (quests and talk, daily missions and achievements, sign-in and online
/// rewards, recharge, the activity panel's events) through the player's scene table and the
/// server stand-in on loopback: each opens from the main city as the player does and checks what
/// the server's reply put on the screen.
/// </summary>
public class EventJobTests : EngineTest, IDisposable
{
	const int MaxFrames = 900;

	static readonly Lazy<Server> shared = new Lazy<Server>(() =>
	{
		Server s = new Server();
		s.Start(0, 0);
		return s;
	});

	static Server server { get { return shared.Value; } }

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		GuideManage.isOpenGuide = true;
	}

	/// <summary>A fresh device whose account already has this role, logged in to the main city (guide off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		string user = "event-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		server.Accounts[user] = new Account { User = user, Role = role };
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineHost.SdkAccount = user + ";token";
		typeof(DataFileDownloader).GetField("isinited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scenes.PointAt(server.BaseUrl);
		Scenes.Register();
		Application.LoadLevel(Scenes.First);
		Host.Frames(2);
		Until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null);
		Tap("ResUpdateManager/dataUpdateWidget/confirmButton");
		Until(() => Label("LoginPanel/serverNameUI") == server.ServerName);
		GuideManage.isOpenGuide = false;
		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == name);
		return role;
	}

	static void Until(Func<bool> done)
	{
		Assert.True(Host.RunUntil(done, MaxFrames), "timed out; exceptions: " + string.Join("\n", Exceptions()));
	}

	static void Tap(string path)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path + "; exceptions: " + string.Join("\n", Exceptions()));
		UICamera.Tap(go);
		Host.Frames(2);
	}

	static string Label(string path)
	{
		GameObject go = Host.Find(path);
		UILabel label = go == null ? null : go.GetComponent<UILabel>();
		return label == null ? null : label.text;
	}

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("EventScenes")).ToArray();
	}

	/// <summary>The talk box's line on the given side once it is fully typed out.</summary>
	static void UntilTalk(string side, string text)
	{
		Until(() => Label("SanguoHome/taskWidget/talkPanel/tasktalk" + side + "/detailsLabel") == "[FFF3D6]" + text + "[-]");
	}

	[Fact]
	public void Job36_FirstQuestIsTakenTalkedThroughFinishedAndTheNextOneTaken()
	{
		PlayerState role = InCity("Liu Bei");

		// The first quest is taken on entry and its talk opens; its lines follow each other.
		UntilTalk("L", "The town needs help, Liu Bei.");
		Assert.Equal("Hear out the welcome talk.", Label("SanguoHome/taskWidget/rootNode/taskBar/descLabel"));
		UntilTalk("R", "Speak with me and I will show you around.");
		Host.Wait(3);
		Tap("SanguoHome/taskWidget/talkPanel");

		// Its condition is a talk with nobody: it finishes itself, with the finishing talk.
		UntilTalk("R", "Well done. Take this for your trouble.");
		Host.Wait(3);
		Tap("SanguoHome/taskWidget/talkPanel");

		// The quest it opened is taken: its talk, then its row sends the player to the tavern.
		UntilTalk("R", "Come and see me at the tavern.");
		Host.Wait(3);
		Tap("SanguoHome/taskWidget/talkPanel");
		Until(() => !TalkPanel.isShow && Label("SanguoHome/taskWidget/rootNode/taskBar/descLabel") == "Visit Ma Chao at the tavern.");
		Assert.Equal(new[] { 2 }, role.Tasks.Select(t => t[0]).ToArray());
		Assert.Empty(role.WaitingTasks);
		Assert.Empty(Exceptions());
	}
}
