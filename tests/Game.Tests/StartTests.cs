using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 1-3 of JOBS.md through the player's scene table and the server stand-in on loopback:
/// launch and data update, login with server pick, register and role naming, the main city.
/// </summary>
public class StartTests : ServerTest
{
	/// <summary>A fresh device (own persistent folder, own SDK account) at the update screen.</summary>
	void Launch(string account)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EngineHost.PersistentDataPath = dir;
		SceneKit.Launch(server, account);
	}

	/// <summary>Job 1 up to the login screen: the data download is confirmed as a player would.</summary>
	void UpdateData()
	{
		Until(() => Host.Find("ResUpdateManager/dataUpdateWidget/confirmButton") != null);
		Assert.Equal("Game data needs to be downloaded. Download now?", Label("ResUpdateManager/dataUpdateWidget/contentLabel"));
		Tap("ResUpdateManager/dataUpdateWidget/confirmButton");
		Until(() => Label("LoginPanel/serverNameUI") == server.ServerName);
	}

	static void Until(Func<bool> done) { SceneKit.Until(done, () => string.Join("\n", EngineHost.Exceptions)); }

	[Fact]
	public void Job1_LaunchDownloadsDataAndOpensLogin()
	{
		Launch("job1");
		UpdateData();
		Assert.Equal("gameouter", Application.loadedLevelName);
		string data = Path.Combine(EngineHost.PersistentDataPath, "data");
		Assert.True(File.Exists(Path.Combine(data, "HeroTemplate.txt")));
		Assert.True(Directory.Exists(Path.Combine(EngineHost.PersistentDataPath, "hotResource")));
		Assert.Equal(server.DataCrc.ToString(), PlayerPrefs.GetString("zipdata_crc", "0"));
		Assert.Equal(server.Version, Label("LoginPanel/LabelGameVersion"));
		Assert.Equal(4, HeroTemplate.manager.Count);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void Job2_RegisterPickServerNameNewRoleAndLogOut()
	{
		string user = "job2-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		Launch(user);
		UpdateData();

		Type("LoginPanel/nameUI", user + "-reg");
		Type("LoginPanel/passUI", "secret");
		Tap("LoginPanel/newUserButton");
		Until(() => server.Accounts.ContainsKey(user + "-reg") && SanguoPlayer.instance.gameToken == user + "-reg");

		Tap("LoginPanel/changeButton");
		Until(() => Host.Find("LoginPanel/serverPre/RootNode/cell(Clone)") != null);
		Tap("LoginPanel/serverPre/RootNode/cell(Clone)");
		Assert.Equal(server.TcpPort, BaseFPort.serverPort);

		// The opening battle is skipped: the hidden keypad shows the guide switch, which turns it off.
		foreach (char d in "200220") Tap("LoginPanel/VirtualWidget/VirtualButton" + d);
		if (GuideManage.isOpenGuide) Tap("LoginPanel/guideLabel");
		Assert.False(GuideManage.isOpenGuide);

		Tap("LoginPanel/loginButton");
		Until(() => Host.Find("CreatePlayerNamePrefab/confirmButton") != null && CreatePlayerNamePrefab.instance.transform.localPosition.x == 0);
		Type("CreatePlayerNamePrefab/nameInput", "Zhao Yun");
		Tap("CreatePlayerNamePrefab/confirmButton");
		Until(() => Application.loadedLevelName == "sanguohome");
		Assert.Equal("Zhao Yun", server.Accounts[user].Role.Nickname);
		Assert.Equal("Zhao Yun", SanguoPlayer.instance.nickname);

		// Logout from the settings returns to the login screen.
		Tap("SanguoHome/settingButton");
		Tap("SystemSetPanel/OutGameButtonSprite");
		Until(() => Application.loadedLevelName == "gameouter" && Label("LoginPanel/serverNameUI") == server.ServerName);
	}

	[Fact]
	public void Job3_MainCityShowsNameLevelGoldAndDiamonds()
	{
		string user = "job3-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		PlayerState role = PlayerState.Create("Cao Cao", server.Data, null);
		role.Level = 3;
		role.Gold = 12345;
		role.Diamond = 678;
		// The guide's two fights won and its first guide done, so the guide keeps the role in the city.
		foreach (int sid in new[] { 102, 103 }) role.GetStage(sid).Stars[0] = 3;
		role.Guide[GuideManage.stepOneGuideSid] = 1;
		server.Accounts[user] = new Account { User = user, Role = role };
		Launch(user);
		UpdateData();
		// The server's welcome notice shows over the login screen.
		Assert.Equal(Vector3.zero, Host.Find("ObjWelcome").transform.localPosition);
		Assert.Equal(server.NoticeText, Label("ObjWelcome/LabelWIner"));

		Tap("LoginPanel/loginButton");
		Until(() => Application.loadedLevelName == "sanguohome" && Label("SanguoHome/topMiddleWidget/jinbiLabel") == "12,345");
		Host.Wait(1);
		Assert.Equal("Cao Cao", Label("SanguoHome/topLeftWidget/nameLabel"));
		Assert.Equal("3", Label("SanguoHome/topLeftWidget/lvlLabel"));
		Assert.Equal("678", Label("SanguoHome/topMiddleWidget/zhuanshiLabel"));
		Assert.Contains("SanguoHome/topLeftWidget/nameLabel: Cao Cao", Host.Screen());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LanguagePickedInSettingsLoadsItsFileNowAndAtTheNextStart()
	{
		// The resources with an English file (type 2) that tells itself apart.
		string root = Path.Combine(Path.GetTempPath(), "game-tests-res", Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(EngineHost.ResourcesRoot, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(root, Path.GetRelativePath(EngineHost.ResourcesRoot, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		File.AppendAllText(Path.Combine(root, "Localization", "lang2.txt"), "40233\tSettings (2)\n40347\tLogin (2)\n");
		EngineHost.ResourcesRoot = root;
		try
		{
			SceneKit.InCity(server, "lang-", PlayerState.Create("Xun Yu", server.Data, null), "Xun Yu", false, Until, p => Tap(p));
			Tap("SanguoHome/settingButton");
			Tap("SystemSetPanel/LanguageButtonSprite");
			Tap("SystemLanguagePanel/RootNode/LanguagePrefab(Clone)[1]");
			Tap(Host.PathOf(PopupLayer.instance.button2));
			Assert.True(EngineHost.QuitRequested);
			Assert.Equal("Settings (2)", LocalizationLoader.getNS(40233));

			// The next start on this device, as a new process.
			string device = EngineHost.PersistentDataPath;
			NetConnectThreadManager.disconnect();
			EngineHost.Reset();
			FreshStatics.Restore();
			EngineHost.PersistentDataPath = device;
			SceneKit.Launch(server, "lang-next");
			Until(() => Label("LoginPanel/dengluLabel") == "Login (2)");
		}
		finally
		{
			EngineHost.ResourcesRoot = null;
			Directory.Delete(root, true);
		}
	}
}
