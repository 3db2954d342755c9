using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 3 (server notices), 4, 5, 6 and 44 of JOBS.md through the player's scene table and the
/// server stand-in on loopback: each starts in the main city as the player does and checks what
/// the server's replies and pushes put on the screen.
/// </summary>
public class CityJobTests : ServerTest
{
	/// <summary>A fresh device whose account already has this role, logged in to the main city
	/// (the guide switched off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		// A new process counts today's purchases from 0.
		UiGoldAdd.BuyCount = 0;
		UiTiliAdd.BuyCount = 0;
		SceneKit.InCity(server, "city-", role, name, false, Until, Tap);
		return role;
	}

	static string Failure() { return string.Join("\n", Exceptions()); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	static bool Shown(string text)
	{
		return Host.Screen().Any(l => l.EndsWith(": " + text));
	}

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("CityScenes")).ToArray();
	}

	[Fact]
	public void Job3_ServerNoticesScrollInTheMarqueeAndDropDown()
	{
		InCity("Sima Yi");
		Until(() => Shown(server.Marquee[0]));
		Assert.Equal("Notice", Label("SanguoHome/UI_camera/UImarquee(Clone)/LabelTitle"));
		Until(() => Label("SanguoHome/UI_camera/UIxiala(Clone)/labelTitle") == server.DropDown[0]);
		Assert.Empty(Exceptions());
	}

	/// <summary>Job 4, the red dots (the unlocks are in GuideJobTests): a new mail lights the mail's.</summary>
	[Fact]
	public void Job4_RedDotFollowsMail()
	{
		PlayerState role = InCity("Xun Yu");
		MsgWriter mail = new MsgWriter().Short(6).Long(77).Int(1).Byte(0).Str("System").Str(role.Nickname).Int(0)
			.Str("Welcome").Str("Welcome to the city.").Bool(false);
		server.Broadcast(role, mail.ToArray());
		Until(() => SanguoPlayer.instance.mailArray.Cast<SanguoMail>().Any(m => m.id == 77));
		Assert.NotNull(Host.Find("SanguoHome/DownLeftWidget/mailHint"));
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job5_ProfileTeamPowerAndBuyingGoldAndStamina()
	{
		PlayerState role = InCity("Cao Ren", r => { r.Gold = 1000; r.Diamond = 100; });
		Tap("SanguoHome/topLeftWidget/heroButton");
		Assert.Equal("Cao Ren", Label("PlayerDetailsPanel/NameLabel"));
		Assert.Equal(role.Id.ToString(), Label("PlayerDetailsPanel/IDNumberLabel"));
		Assert.Equal("1000", Label("PlayerDetailsPanel/JinbiNumberLabel"));
		Assert.Equal("Team 1", Label("PlayerDetailsPanel/Duiwu1Name"));
		Tap("PlayerDetailsPanel/BackButton");
		Tap("SanguoHome/topLeftWidget/powerLabel");
		Assert.Equal("Team Power", Label("SanguoHome/UI_camera/UITeamPowerDesc(Clone)/Label01"));
		Tap("SanguoHome/UI_camera/UITeamPowerDesc(Clone)/btnClose");

		int gold = role.Level * 312 + 31200;
		Tap("SanguoHome/topMiddleWidget/jinbiObj/addButton");
		Assert.Equal("20", Label("SanguoHome/UI_camera/UiGoldAdd(Clone)/labelDiamondCast"));
		Tap("SanguoHome/UI_camera/UiGoldAdd(Clone)/btnZhaoCai");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == SanguoPlayer.getLocalNumberToString(1000 + gold));
		Assert.Equal("80", Label("SanguoHome/topMiddleWidget/zhuanshiLabel"));
		Assert.Equal(1000 + gold, role.Gold);
		Tap("SanguoHome/UI_camera/UiGoldAdd(Clone)/btnCloseUi");

		Tap("SanguoHome/topMiddleWidget/tiliObj/addButton");
		Tap("SanguoHome/UI_camera/UiTiliAdd(Clone)/btnBuyTili");
		Until(() => Label("SanguoHome/topMiddleWidget/tiliLabel") == "110/60");
		Assert.Equal("30", Label("SanguoHome/topMiddleWidget/zhuanshiLabel"));
		Assert.Equal(30, role.Diamond);
		Assert.Empty(Exceptions());
	}

	/// <summary>
	/// The gold price doubles every two buys: what the dialog shows is what the server charges.
	/// </summary>
	[Fact]
	public void Job5_GoldPriceShownIsThePriceChargedAsItDoubles()
	{
		PlayerState role = InCity("Cao Hong", r => r.Diamond = 100);
		Tap("SanguoHome/topMiddleWidget/jinbiObj/addButton");
		int[] diamondsAfter = { 80, 60, 20 };
		for (int i = 0; i < diamondsAfter.Length; i++)
		{
			int before = role.Diamond;
			string shown = Label("SanguoHome/UI_camera/UiGoldAdd(Clone)/labelDiamondCast");
			Tap("SanguoHome/UI_camera/UiGoldAdd(Clone)/btnZhaoCai");
			Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == diamondsAfter[i].ToString());
			Assert.Equal((before - diamondsAfter[i]).ToString(), shown);
		}
		Assert.Equal("40", Label("SanguoHome/UI_camera/UiGoldAdd(Clone)/labelDiamondCast"));
	}

	[Fact]
	public void Job6_StageMapSweepRanksEliteResetAndStartWithAHelper()
	{
		PlayerState helper = PlayerState.Create("Zhou Yu", server.Data, null);
		server.Accounts["city-helper-" + Guid.NewGuid().ToString("N")] = new Account { User = "helper", Role = helper };
		PlayerState role = InCity("Lu Meng", r =>
		{
			r.Stages[0].Played = true;
			r.Stages[0].Stars = new int[] { 1, 1, 1 };
			r.Stages[0].Combo = 42;
			r.Stages.Add(new StageState { Sid = 100, Played = true, Attacks = 3, Stars = new int[] { 1, 0, 0 } });
			r.Stages.Add(new StageState { Sid = 101, Played = true, Stars = new int[] { 1, 1, 0 } });
		});
		Tap("SanguoHome/main_stage_open");
		Until(() => Label("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/nameLabel") == "Chapter 1: The Oath");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Assert.Equal("Village Gate", Label("SanguoHome/SanguoStageSelect/stageRoot/checkpoint2/nameLabel1"));
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		Until(() => Label("SanguoHome/StageDetail/guankeNameLabel") == "Yellow Turban Camp");
		Assert.Equal("[FFFFFF]Yellow Turban Rebel[-]", Label("SanguoHome/StageDetail/direnPoint/cellObject(Clone)/nameLabel"));
		Assert.Null(Label("SanguoHome/StageDetail/direnPoint/cellObject(Clone)/DuizhangLabel")); // no captain's label on an enemy's box
		Assert.Equal("Lu Meng", Label("SanguoHome/StageDetail/comboChampName")); // the holders came with the stage list

		// Ranks: the server's list of those who played the stage.
		Tap("SanguoHome/StageDetail/HitRankButton");
		Until(() => SanguoPlayer.instance.stageList[1].stageRankHit.Count == 1);
		Assert.Equal("Lu Meng", SanguoPlayer.instance.stageList[1].stageRankHit[0].name);
		Assert.Equal(42, SanguoPlayer.instance.stageList[1].stageRankHit[0].value);

		// A 3-star stage sweeps: stamina spent, gold won.
		Tap("SanguoHome/StageDetail/saodang1Button");
		Until(() => Label("SanguoHome/topMiddleWidget/tiliLabel") == "54/60");
		Assert.Equal(10000 + 600, role.Gold);

		// The elite chapter's stage has no attempts left: a reset buys them back.
		Tap("SanguoHome/StageDetail/BackButton");
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/EliteStageButton");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_100");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint100");
		Until(() => Label("SanguoHome/StageDetail/battleCountLabel") == "0/3");
		Tap("SanguoHome/StageDetail/StageResetButton");
		Assert.Equal("Reset the attempts for 50 diamonds? Resets left today: 1", PopupLayer.instance.contentLabel.text);
		Tap(Host.PathOf(PopupLayer.instance.button2));
		Until(() => Label("SanguoHome/StageDetail/battleCountLabel") == "3/3");
		Assert.Equal(50, role.Diamond);
		Assert.Equal(0, role.GetStage(100).Attacks);

		// The cleared boss stage of the chapter holds its chest: a tap takes it.
		Tap("SanguoHome/StageDetail/BackButton");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint101");
		Until(() => role.GetStage(101).BossGift && Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,100");
		Assert.True(SanguoPlayer.instance.stageList[101].isLQBossGift);
		Tap("AwardPopupPanel");

		// Start with a helper: the battle scene loads with the stage and the helper's hero.
		Tap("SanguoHome/main_stage_open");
		Tap("SanguoHome/WorldPanel/NormalStageButton");
		Tap("SanguoHome/WorldPanel/rootNode/cellObject(Clone)/guide_map_1");
		Tap("SanguoHome/SanguoStageSelect/stageRoot/checkpoint1");
		Tap("SanguoHome/StageDetail/ChuangguanButton");
		Until(() => Label("SanguoHome/StageDetail/haoyouPopupPanel/rootNode/friendCell(Clone)/nameLabel") != null);
		GameObject cell = Host.Find("SanguoHome/StageDetail/haoyouPopupPanel/rootNode").transform.Cast<Transform>()
			.Select(t => t.gameObject).First(g => g.activeInHierarchy && g.GetComponent<FriendCell>().nameLabel.text == "Zhou Yu");
		Assert.True(Exceptions().Length == 0, string.Join("\n", Exceptions()));
		UICamera.Tap(cell);
		Until(() => Application.loadedLevelName == "sanguofx");
		Assert.Equal(BattleInfo.BattleType.BT_推图, Field.battleInfo.battleType);
		Assert.Equal(1, Field.battleInfo.stageSID);
		Assert.Equal(helper.Id, Field.battleInfo.helperPlayerID);
		Assert.Equal(helper.Heroes[0].Sid, Field.battleInfo.helper.sid);
	}

	[Fact]
	public void Job44_SettingsSwitchMusicAndSoundAndListLanguages()
	{
		InCity("Guo Jia");
		Tap("SanguoHome/settingButton");
		Assert.Equal("Settings", Label("SystemSetPanel/SetTitleLabel"));
		Assert.Equal("Music", Label("SystemSetPanel/MusicLabel"));
		Assert.Equal("Log Out", Label("SystemSetPanel/OutGameLabel"));
		Assert.Equal("Chinese", Label("SystemSetPanel/LanguageButtonLabel"));
		AudioSource music = Host.Find("SanguoHome/bgMusic").GetComponent<AudioSource>();
		Assert.False(music.mute);
		Tap("SystemSetPanel/MusicButtonSprite");
		Assert.True(music.mute);
		Assert.False(SystemSetData.PlayerIsYinyue);
		Tap("SystemSetPanel/SoundButtonSprite");
		Assert.True(AudioSourcePrefab.instance.audio[12].mute);
		Tap("SystemSetPanel/LanguageButtonSprite");
		Assert.True(Shown("English") && Shown("Thai"));
		Tap("SystemLanguagePanel/BackButton");
		Tap("SystemSetPanel/MusicButtonSprite");
		Assert.False(music.mute);
		Tap("SystemSetPanel/PlayerButtonSprite");
		Assert.False(SanguoHome.instance.PlayerButtonSpriteDia.activeSelf);
		Tap("SystemSetPanel/BackButton");
		Assert.Null(Host.Find("SystemSetPanel/SetTitleLabel"));
		Assert.Empty(Exceptions());
	}
}
