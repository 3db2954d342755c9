using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 36-43 of JOBS.md (quests and talk, daily missions and achievements, sign-in and online
/// rewards, recharge, the activity panel's events) through the player's scene table and the
/// server stand-in on loopback: each opens from the main city as the player does and checks what
/// the server's reply put on the screen.
/// </summary>
public class EventJobTests : EngineTest, IDisposable
{
	static Server server { get { return SharedServer<EventJobTests>.Value; } }

	public void Dispose()
	{
		NetConnectThreadManager.disconnect();
		GuideManage.isOpenGuide = true;
	}

	/// <summary>A fresh device whose account already has this role, logged in to the main city (guide off).</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		SceneKit.InCity(server, "event-", role, name, false, Until, Tap, false);
		return role;
	}

	static string Failure() { return string.Join("\n", Exceptions()); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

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
		int gold = role.Gold;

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

		// It pays (100 gold a level): the reward popup, closed with a tap.
		Until(() => Host.Screen().Contains("AwardPopupPanel/midNode/awardCellPrefab(Clone)/numberLabel: " + role.Level * 100));
		Assert.Equal(gold + role.Level * 100, role.Gold);
		Host.Wait(2);
		Tap("AwardPopupPanel");

		// The quest it opened is taken: its talk, then its row sends the player to the tavern.
		UntilTalk("R", "Come and see me at the tavern.");
		Host.Wait(3);
		Tap("SanguoHome/taskWidget/talkPanel");
		Until(() => !TalkPanel.isShow && Label("SanguoHome/taskWidget/rootNode/taskBar/descLabel") == "Visit Ma Chao at the tavern.");
		Assert.Equal(new[] { 2 }, role.Tasks.Select(t => t[0]).ToArray());
		Assert.Empty(role.WaitingTasks);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job37_DailyMissionChestAndAchievementAreClaimedForTheirRewards()
	{
		PlayerState role = InCity("Sun Quan");
		Tap("SanguoHome/RenwuChengjiuButton");
		Until(() => Label("RenwuChengjiuPanel/obj_renwu/scrollRoot/Item(Clone)/label_rwTitle") == "Log in today");
		Assert.Equal("0", Label("RenwuChengjiuPanel/LabelCurAcNum"));

		// The done mission (listed first) is claimed: its gold, and its activity points, pushed at once.
		Tap("RenwuChengjiuPanel/obj_renwu/scrollRoot/Item(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "10,500");
		Until(() => Label("SanguoHome/topMiddleWidget/youqingLabel") == "200"); // a friendship recruit's worth
		Assert.Equal(2, role.DailyMissions.Find(m => m[0] == 701)[2]);
		Assert.Equal(30, role.ActivityValue);
		Until(() => Label("RenwuChengjiuPanel/LabelCurAcNum") == "30");

		// The first chest (30 points, reached without a new login) gives its gold.
		Tap("RenwuChengjiuPanel/obj_renwu/BoxRoot/ObjACBtn(Clone)/box_ani/boxNode/btnNode/btnBox");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "12,500");
		Assert.Equal(new[] { 30 }, role.ChestsTaken.ToArray());

		// The achievements page: the hero led is done; claiming it gives diamonds.
		Tap("RenwuChengjiuPanel/btn_chengjiu");
		Assert.Equal("Lead your first hero", Label("RenwuChengjiuPanel/obj_chengjiu/scrollRoot2/Item2(Clone)/label_rwTitle"));
		Tap("RenwuChengjiuPanel/obj_chengjiu/scrollRoot2/Item2(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "120");
		Assert.Equal(new[] { 700 }, role.AchievementsClaimed.ToArray());
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job38_OnlineRewardSignInGiftAndStaminaAreTaken()
	{
		// Online for 400 s already (the first step needs 300); one sign-in made on an earlier day.
		PlayerState role = InCity("Zhuge Liang", r =>
		{
			r.OnlineStart = Server.Clock.ToUnixTimeSeconds() - 400;
			r.SigninCount = 1;
		});

		// The online reward list: the first step can be taken, for its gold.
		Until(() => Label("SanguoHome/homeLineWidget/timeLabel") == "Claim now");
		Tap("SanguoHome/homeLineWidget/onlinePre");
		Until(() => Host.Find("OnLinePanel/rootNode/cellObject(Clone)/getButton") != null);
		Tap("OnLinePanel/rootNode/cellObject(Clone)/getButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Assert.Equal(1, role.OnlineIndex);
		Until(() => Label("SanguoHome/homeLineWidget/timeLabel") == "00:09:59" || Label("SanguoHome/homeLineWidget/timeLabel") == "00:10:00");
		Tap("OnLinePanel/backButton");

		// The activity panel opens on the sign-in page, which signs today in: the second day's diamonds.
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("RunActivityPanel/ActivitySigninWidget/AllSigninNumberLabel") == "2/2");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "120");
		Assert.True(role.TodaySignin);

		// Two sign-ins reach the first cumulative gift.
		Tap("RunActivityPanel/ActivitySigninWidget/GetGiftButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "14,000");
		Assert.Equal(2, role.Daily[5]);

		// The stamina hand-out (open all day in this data): 50 stamina, then taken for the hour.
		Tap("RunActivityPanel/tagRoot/RunActivityTag2");
		Tap("RunActivityPanel/ActivityQMZJWidget/lqButton");
		Until(() => Label("SanguoHome/topMiddleWidget/tiliLabel") == "110/60");
		Until(() => Label("RunActivityPanel/ActivityQMZJWidget/lqLabel") == "Claimed");
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job39_RechargeStopsAtTheStoreFirstTopUpGiftAndGrowthPlan()
	{
		// A VIP 2 role that has topped up before (its first-top-up gift not yet taken).
		PlayerState role = InCity("Liu Biao", r =>
		{
			r.ChargeCount = 60;
			r.Vip = 2;
			r.Diamond = 5200;
		});

		// The recharge screen lists the store's offers; picking one gets a payment id and goes to
		// the store, which does not pay: no diamonds arrive.
		Tap("SanguoHome/RechargeButton");
		Until(() => Label("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell1/DiamondLabel") == "300");
		Assert.StartsWith("VIP 2: ", Label("SanguoHome/UI_camera/ChongZhiPanel(Clone)/vipDesLabel"));
		Tap("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell1");
		Until(() => ChongZhiPanel.m_curPaymentID != string.Empty);
		Assert.Equal(new[] { ChongZhiPanel.m_curPaymentID }, role.Payments.ToArray());
		Host.Wait(1);
		Assert.Equal(5200, role.Diamond);
		Assert.Equal("5200", Label("SanguoHome/topMiddleWidget/zhuanshiLabel"));

		// The first-top-up page gives its gift (PrizeTemplate 220). Opening the panel signs in (+1000 gold).
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Tap("RunActivityPanel/tagRoot/RunActivityTag3");
		Tap("RunActivityPanel/ActivityTopupWidget/btnGetAward");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "16,000" && Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "5300");
		Assert.True(role.FirstChargeAward);

		// The growth plan is bought for 5000 diamonds, then its level-1 tier gives 200 back.
		Tap("RunActivityPanel/tagRoot/RunActivityTag4");
		Until(() => Host.Find("RunActivityPanel/ActivityGrowupWidget/GrowScrollRoot/0/btn_lingqu") != null);
		Tap("RunActivityPanel/ActivityGrowupWidget/btnBuyGrowthPlan");
		Tap("SanguoHome/popupLayerCode/button2");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "300");
		Tap("RunActivityPanel/ActivityGrowupWidget/GrowScrollRoot/0/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "500");
		Assert.Equal(new[] { 1 }, role.GrowthTaken.ToArray());
		Assert.Empty(Exceptions());
	}

	/// <summary>
	/// The paid path (jobs 39, 40), with the store set paid by the test: the month card bought from
	/// its screen reaches the server as the store's payment notice, which credits diamonds, VIP and
	/// the charge count; then the card's daily gift, the first top-up gift, a top-up milestone and
	/// a second top-up.
	/// </summary>
	[Fact]
	public void Job39_PaidTopUpCreditsAndPaysMonthCardFirstGiftAndMilestone()
	{
		EngineHost.SetPaid(true);
		PlayerState role = InCity("Liu Zhang");
		Tap("SanguoHome/YueKaButton");
		Tap("SanguoHome/UI_camera/UiYueKa(Clone)/BtnBuyYueKa");
		Until(() => Host.Find("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell3") != null);
		Tap("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell3");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "400");
		Until(() => SanguoPlayer.instance.chargeCount == 300 && Label("SanguoHome/topLeftWidget/VIPLabel") == "2");
		Assert.Empty(role.Payments);
		Assert.True(SanguoPlayer.isBuyedYueKa());

		// The month card's gift, once a day.
		Tap("SanguoHome/YueKaButton");
		Tap("SanguoHome/UI_camera/UiYueKa(Clone)/BtnGetAward");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "500");
		Assert.True(role.YuekaAward);

		// The first top-up gift, then today's top-up milestone of 300.
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Tap("RunActivityPanel/tagRoot/RunActivityTag3");
		Tap("RunActivityPanel/ActivityTopupWidget/btnGetAward");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "600");
		Tap("RunActivityPanel/tagRoot/RunActivityTag13");
		Tap("RunActivityPanel/ActivityTodayCZ/ContinueScrollRoot/ContinueItem(Clone)[1]/btn_lingqu");
		Until(() => role.MilestonesTaken[47].Contains(1));

		// A second top-up (980 and 120 more) counts in the charges.
		Tap("SanguoHome/RechargeButton");
		Until(() => Host.Find("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell2") != null);
		Tap("SanguoHome/UI_camera/ChongZhiPanel(Clone)/rootNode/ChongZhiCell2");
		Until(() => role.Diamond >= 1000 && SanguoPlayer.instance.diamond == role.Diamond);
		Assert.Equal(1280, role.ChargeCount);
		Assert.Empty(Exceptions());
	}

	/// <summary>The month packs (activity 18) open from the city's top-left button once the activity
	/// panel listed the timed activities; a pack is bought for its diamonds.</summary>
	[Fact]
	public void Job39_MonthPackIsBoughtForDiamonds()
	{
		PlayerState role = InCity("Liu Yan");
		Assert.Null(Host.Find("SanguoHome/topLeftWidget/XGActivity"));
		Tap("SanguoHome/HuoDongButton");
		Until(() => Host.Find("SanguoHome/topLeftWidget/XGActivity/XGButtonSprite") != null);
		Tap("RunActivityPanel/backButton");
		Tap("SanguoHome/topLeftWidget/XGActivity/XGButtonSprite");
		Until(() => Label("SanguoHome/LimitMonthBuyActivityScript/RootNode/ViewCell(Clone)/NameLabel") == "[94E134]Enchant Stone[-]");
		Tap("SanguoHome/LimitMonthBuyActivityScript/RootNode/ViewCell(Clone)/BuyButton");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "40");
		Assert.Equal(11, role.Items.Find(i => i.Sid == 105).Num);
		Assert.Equal(1, role.Daily[DailyState.MONTH_LIMIT_GIFT_VALUE]);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job40_TopUpAndSpendingMilestonesGiveTheirTiers()
	{
		// 60 diamonds topped up today and 100 in all, 60 spent; a role with diamonds to spend.
		PlayerState role = InCity("Sun Ce", r =>
		{
			r.Daily[4] = 60;
			r.Daily[2] = 100;
			r.Daily[3] = 60;
			r.Diamond = 5200;
		});
		// Diamonds spent on stamina count as spending too; then the role is VIP 2 (for the growth plan).
		Tap("SanguoHome/topMiddleWidget/tiliObj/addButton");
		Tap("SanguoHome/UI_camera/UiTiliAdd(Clone)/btnBuyTili");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "5150");
		Assert.Equal(110, role.Daily[3]);
		role.Vip = 2;
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");

		// Today's top-up: the 60 tier is reached (its 300 tier is not).
		Until(() => Host.Find("RunActivityPanel/tagRoot/RunActivityTag15") != null);
		Tap("RunActivityPanel/tagRoot/RunActivityTag13");
		Assert.Equal("Today's Top-up", Label("RunActivityPanel/ActivityTodayCZ/LabelWTitle"));
		Tap("RunActivityPanel/ActivityTodayCZ/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "13,000");

		// All top-ups: the 100 tier.
		Tap("RunActivityPanel/tagRoot/RunActivityTag14");
		Tap("RunActivityPanel/ActivityAllCZ/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "18,000");
		Assert.Equal(new[] { 0 }, role.MilestonesTaken[47].ToArray());
		Assert.Equal(new[] { 0 }, role.MilestonesTaken[49].ToArray());

		// With 5000 diamonds more on the growth plan, both spending tiers are reached.
		Tap("RunActivityPanel/tagRoot/RunActivityTag4");
		Tap("RunActivityPanel/ActivityGrowupWidget/btnBuyGrowthPlan");
		Tap("SanguoHome/popupLayerCode/button2");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "150");
		Tap("RunActivityPanel/tagRoot/RunActivityTag15");
		Tap("RunActivityPanel/ActivityAllXF/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "21,000");
		Until(() => Host.Find("RunActivityPanel/ActivityAllXF/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu") != null);
		Tap("RunActivityPanel/ActivityAllXF/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "210");
		Assert.Equal(new[] { 0, 1 }, role.MilestonesTaken[51].ToArray());
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job41_LoginStreakSevenDayStageAndStarGiftsAreTaken()
	{
		// A role made today, logged in one day in a row, with three stars on its first stage.
		PlayerState role = InCity("Lu Bu", r => r.Stages[0].Stars = new[] { 1, 1, 1 });
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Until(() => Host.Find("RunActivityPanel/tagRoot/RunActivityTag12") != null);

		// Login streak: the one-day reward.
		Tap("RunActivityPanel/tagRoot/RunActivityTag5");
		Until(() => Host.Find("RunActivityPanel/ContinuousLoginWidget/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu") != null);
		Tap("RunActivityPanel/ContinuousLoginWidget/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "12,500");

		// Seven-day gifts: today is day 1.
		Tap("RunActivityPanel/tagRoot/RunActivityTag7");
		Until(() => Host.Find("RunActivityPanel/ActivitySevenDayWidget/SevenDayScrollRoot/SevenDayItem(Clone)/btn_lingqu") != null);
		Tap("RunActivityPanel/ActivitySevenDayWidget/SevenDayScrollRoot/SevenDayItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "13,500");

		// Stage rush: the first stage is cleared; star hunt: three stars gathered.
		Tap("RunActivityPanel/tagRoot/RunActivityTag11");
		Tap("RunActivityPanel/ActivityStageProgress/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "15,500");
		Tap("RunActivityPanel/tagRoot/RunActivityTag12");
		Tap("RunActivityPanel/ActivityStageStar/ContinueScrollRoot/ContinueItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "18,000");

		Assert.Equal(new[] { 1 }, role.StreakTaken.ToArray());
		Assert.Equal(new[] { 0 }, role.SevenDayTaken.ToArray());
		Assert.Equal(new[] { 0 }, role.StageGiftsTaken.ToArray());
		Assert.Equal(new[] { 0 }, role.StarGiftsTaken.ToArray());
		Assert.Empty(Exceptions());
	}

	/// <summary>The carnival of a role made today: day 1's goal (a hero led) pays, and the newcomer
	/// pack (VIP 1) is bought.</summary>
	[Fact]
	public void Job41_CarnivalGoalIsClaimedAndNewcomerPackBought()
	{
		PlayerState role = InCity("Yuan Shu", r => r.Vip = 1);
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Until(() => Host.Find("RunActivityPanel/tagRoot/RunActivityTag16") != null && ActivityCarnival.instance.m_achievementList.Count > 0);
		Tap("RunActivityPanel/tagRoot/RunActivityTag16");
		Until(() => Label("RunActivityPanel/ActivityCarnival/CarnivalScrollRoot/CarnivalItem(Clone)/label_rwTitle") == "Lead your first hero");
		Tap("RunActivityPanel/ActivityCarnival/CarnivalScrollRoot/CarnivalItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,500");
		Assert.Contains(801, role.AchievementsClaimed);

		Tap("RunActivityPanel/ActivityCarnival/BtnNewPlayerAward");
		Tap("RunActivityPanel/ActivityCarnival/obj_BuyLB/BtnBuyLb");
		Tap("SanguoHome/popupLayerCode/button2");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "150" && Label("SanguoHome/topMiddleWidget/jinbiLabel") == "13,500");
		Until(() => Host.Find("RunActivityPanel/ActivityCarnival/obj_BuyLB/LabelBuyed") != null);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job42_SharedGoalRankingAndLuckySpin()
	{
		// Another player of the realm, so that two players reach level 1 (the shared goal).
		string other = "event-other-" + Guid.NewGuid().ToString("N").Substring(0, 8);
		server.Accounts[other] = new Account { User = other, Role = PlayerState.Create("Yuan Shao", server.Data, null) };
		PlayerState role = InCity("Cao Pi", r => r.Level = 99);
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Until(() => Host.Find("RunActivityPanel/tagRoot/RunActivityTag10") != null);

		// The shared goal is reached by the realm: its gift.
		Tap("RunActivityPanel/tagRoot/RunActivityTag6");
		Until(() => Host.Find("RunActivityPanel/ZhongzhiWidget/ZhongZhiScrollRoot/700/btn_lingqu") != null);
		Tap("RunActivityPanel/ZhongzhiWidget/ZhongZhiScrollRoot/700/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "15,000");
		Assert.Equal(new[] { 700 }, role.SharedGoalsTaken.ToArray());

		// The level ranking leads with the role.
		Tap("RunActivityPanel/tagRoot/RunActivityTag9");
		Until(() => Label("RunActivityPanel/RankingRewardWidget/RankingRewardScrollRoot/0/label_rankPlayerName") == "Cao Pi");

		// The lucky spin: 20 diamonds in, 40 out; the realm's log names the role.
		Tap("RunActivityPanel/tagRoot/RunActivityTag10");
		Tap("RunActivityPanel/ActivityZCJBWidget/BtnToZC");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "120");
		Until(() => Label("RunActivityPanel/ActivityZCJBWidget/LabelRestNum") == "Spins left  2/3");
		Assert.Contains("CaoPi", Label("RunActivityPanel/ActivityZCJBWidget/ObjLogRoot/ZCLogItem(Clone)/LabelLogTitle"));
		Assert.Equal(1, role.Spins);
		Assert.Equal(20, role.Daily[3]); // the spin's cost is spending, whatever it won
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job43_GiftCodeFollowAndShareGifts()
	{
		// Followed the page and shared the game once before.
		PlayerState role = InCity("Ma Teng", r =>
		{
			r.Daily[11] = 1;
			r.Daily[12] = 1;
			r.Daily[13] = 1;
		});
		Tap("SanguoHome/HuoDongButton");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "11,000");
		Until(() => Host.Find("RunActivityPanel/tagRoot/RunActivityTag19") != null);

		// A gift code gives its reward once.
		Tap("RunActivityPanel/tagRoot/RunActivityTag17");
		Host.Find("RunActivityPanel/ActivityAwardCodeWidget/InputACode").GetComponent<UIInput>().value = "welcome700";
		Tap("RunActivityPanel/ActivityAwardCodeWidget/LQButton");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "150");
		Assert.Equal(new[] { "WELCOME700" }, role.CodesUsed.ToArray());

		// The follow gift, then the page shows it taken.
		Tap("RunActivityPanel/tagRoot/RunActivityTag18");
		Tap("RunActivityPanel/ActivityFaceBookGZ/BtnGetAward");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "13,000");
		Until(() => Label("RunActivityPanel/ActivityFaceBookGZ/BtnGetAward/Label") == "Claimed");
		Assert.Equal(2, role.Daily[11]);

		// One share made: the first share gift.
		Tap("RunActivityPanel/tagRoot/RunActivityTag19");
		Assert.Equal("Shares: 1", Label("RunActivityPanel/ActivityFaceBookShare/LabelDes02"));
		// The reached tier shows no progress.
		Assert.False(SanguoPlayer.getObjByName(Host.Find("RunActivityPanel/ActivityFaceBookShare/ObjAwardScroll/FbShareItem(Clone)[0]"), "label_left").activeInHierarchy);
		Assert.False(SanguoPlayer.getObjByName(Host.Find("RunActivityPanel/ActivityFaceBookShare/ObjAwardScroll/FbShareItem(Clone)[1]"), "LabelBtnLq").activeInHierarchy); // an unreached tier has no claim
		Tap("RunActivityPanel/ActivityFaceBookShare/ObjAwardScroll/FbShareItem(Clone)/btn_lingqu");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "160");
		Assert.Equal(new[] { 0 }, role.ShareTaken.ToArray());
		Assert.Empty(Exceptions());
	}

	/// <summary>
	/// The follow/share state write (2008/14) is the one daily state the client sets itself: it must
	/// not reach the top-up amounts the milestones pay on.
	/// </summary>
	[Fact]
	public void Job43_ClientStateWriteCannotRaiseTopUps()
	{
		PlayerState role = InCity("Zhang Lu");
		bool answered = false;
		new SanguoNetFormations().setAcFacebookValue(DailyState.CUMULATIVE_CHARGE_VALUE, 1000, m => answered = true);
		new SanguoNetFormations().setAcFacebookValue(DailyState.FACEBOOK_GZ, 1, m => answered = true);
		Until(() => answered);
		Assert.False(role.Daily.ContainsKey(DailyState.CUMULATIVE_CHARGE_VALUE));
		Assert.Equal(1, role.Daily[DailyState.FACEBOOK_GZ]);
		// The claim sets the state to 2; the 2 the game then writes itself is taken, not refused.
		answered = false;
		new SanguoNetGameActivity().getFacebookGzAward(m =>
			new SanguoNetFormations().setAcFacebookValue(DailyState.FACEBOOK_GZ, 2, w => answered = true));
		Until(() => answered);
	}
}
