using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 26-35 of JOBS.md (guild, arena, trials, world boss, maze, invasion) through the player's
/// scene table and the server stand-in on loopback: each opens from the main city as the player
/// does and checks what the server's reply put on the screen.
/// </summary>
public class TrialJobTests : EngineTest, IDisposable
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
		string user = "trial-" + Guid.NewGuid().ToString("N").Substring(0, 8);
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
		Host.Wait(1);
		return role;
	}

	static void Until(Func<bool> done)
	{
		Assert.True(Host.RunUntil(done, MaxFrames), "timed out; exceptions: " + string.Join("\n", EngineHost.Exceptions));
	}

	static void Tap(string path)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path + "; exceptions: " + string.Join("\n", EngineHost.Exceptions));
		UICamera.Tap(go);
		Host.Frames(2);
	}

	static void Type(string path, string text)
	{
		GameObject go = Host.Find(path);
		Assert.True(go != null, "no active " + path);
		go.GetComponent<UIInput>().value = text;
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
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("TrialScenes")).ToArray();
	}

	static bool OnScreen(string path)
	{
		GameObject go = Host.Find(path);
		return go != null && go.transform.localPosition.x == 0;
	}

	/// <summary>From the city: the guild screen, a new guild named after the role, its main screen.</summary>
	static void FoundGuild(PlayerState role)
	{
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Guild " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Guild " + role.Id);
	}

	[Fact]
	public void Job27_BuildTheGuildForGoldThenBuyInItsShopWithTheContribution()
	{
		PlayerState role = InCity("Lu Su", r => r.Gold = 50000);
		int stones = SanguoPlayer.instance.getItemTotalOnSid(105);
		FoundGuild(role);

		Tap("UiGuildMainUiWidget/levelButton");
		Until(() => OnScreen("UIGuildLevelWidget"));
		Assert.Equal("0/1000", Label("UIGuildLevelWidget/LabelLevelExpPercent"));
		Tap("UIGuildLevelWidget/BtnSimpleBuild");
		Assert.Equal("Spend 20000 gold on a simple build?", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("UIGuildLevelWidget/LabelLevelExpPercent") == "100/1000");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "30,000");
		Assert.Equal(30000, role.Gold);
		Assert.True(SanguoPlayer.instance.isGuildLevelBuildedSimple);
		Tap("UIGuildLevelWidget/btnClose");
		Until(() => OnScreen("UiGuildMainUiWidget") && Label("UiGuildMainUiWidget/LabelContributionMU") == "10");

		Tap("UiGuildMainUiWidget/storeButton");
		Until(() => OnScreen("UIGuildStoreWidget") && Host.Find("UIGuildStoreWidget/rootNode/guildShopCell(Clone)") != null);
		Assert.Equal("Enchant Stone", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		Assert.Equal("10", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/moneyValue"));
		Tap("UIGuildStoreWidget/rootNode/guildShopCell(Clone)");
		Until(() => Label("ArenaShopPopup/nameLabel") == "Enchant Stone");
		Tap("ArenaShopPopup/buyButton");
		Until(() => SanguoPlayer.instance.getItemTotalOnSid(105) == stones + 5);
		Until(() => Label("UiGuildMainUiWidget/LabelContributionMU") == "0");
		Assert.Equal("Sold Out", Label("UIGuildStoreWidget/rootNode/guildShopCell(Clone)/nameLabel"));
		Assert.Equal(stones + 5, role.Items.Find(i => i.Sid == 105).Num);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job26_FoundAGuildSeeItsMembersAndLogThenLeave()
	{
		PlayerState role = InCity("Sun Quan");
		Tap("SanguoHome/guildButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Tap("UiGuildObjJoinOrCreat/creatButton");
		Type("UiGuildObjJoinOrCreat/ObjCreat/InputGuildName", "Wu " + role.Id);
		Tap("UiGuildObjJoinOrCreat/ObjCreat/sureButton");
		Until(() => Label("UiGuildMainUiWidget/LabelGuildNameMU") == "Wu " + role.Id);
		Assert.Equal("Members  1/20", Label("UiGuildMainUiWidget/LabelGuildPlayerNumMU"));
		Assert.NotEqual(0, role.GuildId);
		Assert.Equal(role.GuildId, SanguoPlayer.instance.guildID);

		Tap("UiGuildMainUiWidget/memberButton");
		Until(() => OnScreen("UIGuildPlayerListWidget") && Host.Find("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)") != null);
		Assert.Equal("Sun Quan", Label("UIGuildPlayerListWidget/PlayerGridRoot/PlayerGridItem(Clone)/LabelPlayerName"));

		UIGuildPlayerListWidget.instance.transform.localPosition = new Vector3(5000, 5000, 0);
		UiGuildMainUiWidget.instance.initWidget(false);
		Tap("UiGuildMainUiWidget/logButton");
		Until(() => OnScreen("UIGuildLogListWidget") && Host.Find("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)") != null);
		Assert.Contains("Sun Quan", Label("UIGuildLogListWidget/LogGridRoot/LogGridItem(Clone)/LabelLogDes"));

		UiGuildMainUiWidget.instance.initWidget(false);
		Tap("UiGuildMainUiWidget/exitButton");
		Until(() => OnScreen("UiGuildObjJoinOrCreat"));
		Assert.Equal(0, role.GuildId);
		Assert.Empty(Exceptions());
	}
}
