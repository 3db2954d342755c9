using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7-10 of JOBS.md (battle) through the player's scene table: the demo battle, its cut scene,
/// and the new account's opening (cartoon, demo battle, role naming).
/// </summary>
public class BattleJobTests : EngineTest, IDisposable
{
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
	}

	static string Label(string path)
	{
		GameObject go = Host.Find(path);
		UILabel label = go == null ? null : go.GetComponent<UILabel>();
		return label == null ? null : label.text;
	}

	static void Tap(string path)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path);
		UICamera.Tap(go);
		Host.Frames(2);
	}

	static bool NameBoxOpen()
	{
		return CreatePlayerNamePrefab.instance != null && CreatePlayerNamePrefab.instance.transform.localPosition.x == 0;
	}

	/// <summary>
	/// Job 7 (and the cut scene of job 9): the battle scene opened without a signed-in player plays
	/// the demo battle: its opening cut scene brings the heroes and the rebels on the field, they
	/// talk, Liu Bei casts his big skill, and at the end the role-name box opens.
	/// </summary>
	[Fact]
	public void Job7_DemoBattleWithoutLoginPlaysToTheRoleNaming()
	{
		// The device has the game data (downloaded at a first start); the game starts again with the
		// battle scene and no player signed in.
		Launch("job7-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		string device = EngineHost.PersistentDataPath;
		NetConnectThreadManager.disconnect();
		EngineHost.Reset();
		FreshStatics.Restore();
		EngineHost.PersistentDataPath = device;
		Assert.Null(SanguoPlayer.instance);
		Scenes.Register();
		Application.LoadLevel("sanguofx");
		HashSet<string> lines = new HashSet<string>();
		for (int i = 0; i < 600 && !NameBoxOpen(); i++)
		{
			EngineHost.RunFrame(0.1f);
			foreach (string line in Host.Screen()) lines.Add(line);
		}
		Assert.True(NameBoxOpen(), "the demo battle did not end; exceptions: " + string.Join("\n", System.Linq.Enumerable.Take(EngineHost.Exceptions, 2)));
		Assert.Equal(BattleInfo.BattleType.BT_演示战斗, Field.battleInfo.battleType);
		Assert.Contains("Field/dialogPanel/dialogPrefab(Clone)/contentLabel: Brothers, we fight for the people!", lines);
		Assert.Contains("Field/dialogPanel/dialogPrefab(Clone)/contentLabel: The rebels are beaten. Now tell us your name!", lines);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Job 9 and the new-account path with the guide on (the default): after login a new account
	/// sees the opening cartoon, then the demo battle, names its role at the battle's end and
	/// reaches the main city.
	/// </summary>
	[Fact]
	public void Job9_NewAccountWithGuideOnSeesCartoonAndDemoBattleThenNamesItsRole()
	{
		string user = "job9-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Launch(user);
		Assert.True(GuideManage.isOpenGuide);
		Tap("LoginPanel/loginButton");

		// The cartoon shows its pictures one after another; a tap on the last goes on.
		Until(() => Application.loadedLevelName == "TitlesCartoonScene", 900);
		Until(() =>
		{
			if (Application.loadedLevelName == "TitlesCartoonScene" && Host.Find("TitlesCartoonPanel") != null) UICamera.Tap(Host.Find("TitlesCartoonPanel"));
			return Application.loadedLevelName == "sanguofx";
		}, 900);
		Assert.Equal(BattleInfo.BattleType.BT_演示战斗, Field.battleInfo.battleType);

		Until(NameBoxOpen, 2400);
		Assert.Null(server.Accounts[user].Role);
		Host.Find("CreatePlayerNamePrefab/nameInput").GetComponent<UIInput>().value = "Guan Yu";
		Tap("CreatePlayerNamePrefab/confirmButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topLeftWidget/nameLabel") == "Guan Yu", 900);
		Assert.Equal("Guan Yu", server.Accounts[user].Role.Nickname);
	}

	/// <summary>A fresh device and account: the data download confirmed, up to the login screen.</summary>
	static void Launch(string user)
	{
		EngineHost.SdkAccount = user + ";token";
		typeof(DataFileDownloader).GetField("isinited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scenes.PointAt(server.BaseUrl);
		Scenes.Register();
		Application.LoadLevel(Scenes.First);
		Host.Frames(2);
		Until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null, 900);
		Tap("ResUpdateManager/dataUpdateWidget/confirmButton");
		Until(() => Label("LoginPanel/serverNameUI") == server.ServerName, 900);
	}

	static void Until(Func<bool> done, int maxFrames)
	{
		Assert.True(Host.RunUntil(done, maxFrames), "timed out; exceptions: " + string.Join("\n", System.Linq.Enumerable.Take(EngineHost.Exceptions, 2)));
	}
}
