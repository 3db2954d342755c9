/*
 * Builds the world map, chat, charge and activity panels in test scenes and checks what they show
 * and send. Static template tables and panel statics are replaced or cleared around each test, and
 * ServerPeer plays the server so the bytes each panel sends can be checked and answered.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PanelTests : EngineTest
{
	/// <summary>
	/// postProcess parses the stage list and the "stars,gift;..." star-gift string, so the chapter
	/// is usable as if it had been loaded.
	/// </summary>
	static WorldsTemplate Chapter(int sid, int citytype, string stages, string gifts)
	{
		WorldsTemplate w = new WorldsTemplate { sid = sid, citytype = citytype, checkpoints = stages, starGifts = gifts, chapterName = "1", name = "1" };
		w.postProcess();
		return w;
	}

	static SanguoStage Stage(int sid, params int[] stars)
	{
		return new SanguoStage { sid = sid, stars = stars };
	}

	/// <summary>
	/// mapGiftData, keyed by chapter sid, has type 1 when a star gift is ready to claim and 0
	/// otherwise; a chapter is listed only once one of its stages is in the player's stage list.
	/// </summary>
	[Fact]
	public void WorldMapListsOpenChaptersOfItsTypeAndMarksReadyStarGifts()
	{
		Dictionary<int, BaseTemplate> saved = WorldsTemplate.manager;
		WorldsTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			WorldsTemplate.manager[1] = Chapter(1, 1, "101,102", "3,9001;6,9002");
			WorldsTemplate.manager[2] = Chapter(2, 1, "201,202", "3,9003");
			WorldsTemplate.manager[3] = Chapter(3, 2, "1101", "3,9004");
			SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
			player.stageList[101] = Stage(101, 1, 1, 1);
			player.stageList[102] = Stage(102, 1, 1, 0);
			player.stageList[1101] = Stage(1101, 1, 1, 1);
			SanguoMapAward claimed = new SanguoMapAward();
			claimed.getStarAward.Add(3);
			player.mapAwardList[1] = claimed;

			WorldPanel panel = null;
			Loop.LoadScene("world", () => panel = new GameObject("world").AddComponent<WorldPanel>());
			panel.initWidget();
			Assert.Equal(1, panel.rootNode.transform.childCount); // chapter 2 has no stage opened yet
			// Chapter 1 has 3 + 2 = 5 stars. Its 3-star gift is already claimed and 6 stars are
			// not reached, so type is 0.
			Assert.Equal(0, panel.mapGiftData[1].type);           // 5 stars: the 3-star gift is claimed, 6 not reached
			// Chapter 3 is elite (citytype 2); stage 1101's 3 stars make its unclaimed 3-star gift
			// ready.
			Assert.Equal(1, panel.mapGiftData[3].type);

			player.stageList[102] = Stage(102, 1, 1, 1);
			player.stageList[201] = Stage(201, 0, 0, 0);
			// The tab tap rebuilds the list from the changed stage list: chapter 1 now has 6
			// stars, and chapter 2 is opened with none.
			UICamera.Tap(panel.NormalStageButton);
			Loop.Run(1);
			Assert.Equal(1, panel.mapGiftData[1].type);
			Assert.Equal(0, panel.mapGiftData[2].type);
			Assert.Equal(2, panel.rootNode.transform.childCount);
			UICamera.Tap(panel.EliteStageButton);
			Loop.Run(1);
			Assert.Empty(EngineHost.Exceptions);
			// The elite tab lists only chapter 3, and the highlight moves from the normal tab to
			// the elite tab.
			Assert.Equal(1, panel.rootNode.transform.childCount);
			Assert.True(panel.eliteHiSprite.activeSelf);
			Assert.False(panel.normalHiSprite.activeSelf);
		}
		finally
		{
			WorldsTemplate.manager = saved;
		}
	}

	/// <summary>
	/// A chat line is sent only on a page it can go to and only when it is not blank. It is
	/// trimmed, and it shows in the list after the server's reply with code 0.
	/// </summary>
	[Fact]
	public void ChatLineGoesOutOnPort2017AndShowsOnceTheServerTakesIt()
	{
		SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
		player.heroList[501] = new SanguoHero { id = 501, sid = 11 };
		player.duizhangId = 501; // a line of the player's own shows the captain
		SystemChatPanel panel = null;
		Loop.LoadScene("chat", () =>
		{
			panel = new GameObject("chat").AddComponent<SystemChatPanel>();
			panel.pageHiSprites = new GameObject[0]; // prefab data
		});
		using (ServerPeer peer = new ServerPeer())
		{
			panel.initWidget(0, string.Empty, SystemChatPanel.SystemChatPageType.SCPT_Juntuan);
			panel.chatInput.value = "hello";
			panel.OnSendClicked(); // no guild: nothing is sent
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);

			panel.initWidget(555, "Cao Cao", SystemChatPanel.SystemChatPageType.SCPT_Shiliao);
			// Whitespace alone counts as empty.
			panel.chatInput.value = "  ";
			panel.OnSendClicked(); // empty: nothing is sent
			Assert.False(LoginInterceptPanel.instance.maskObj.activeSelf);
			panel.chatInput.value = " hi ";
			panel.OnSendClicked();
			byte[] sent = peer.ReadRequest();
			// The body carries the trimmed "hi", the receiver's name and the receiver's id 555
			// from initWidget.
			byte[] body = new WireBytes().Byte(1).Short(4).Str("hi").Str("Cao Cao").Long(555).Body;
			Assert.Equal(new byte[] { 0x07, 0xE1 }, sent[1..3]);
			Assert.Equal(body, sent[9..]);
			// Nothing is shown before the server accepts the line.
			Assert.Equal(0, panel.rootNode.transform.childCount);

			peer.Send(WireBytes.Reply(2017).Int(0).Framed());
			// The cleared input marks that the accepted reply was handled, and the line then
			// appears.
			Assert.True(Loop.Until(() => panel.chatInput.value == string.Empty));
			Assert.Equal(1, panel.rootNode.transform.childCount);
		}
	}

	/// <summary>
	/// The offer list is asked for by kind 1 with the charge platform. Tapping an offer sends kind
	/// 2 with its id, and the reply's payment id is stored in a static field.
	/// </summary>
	[Fact]
	public void ChargeOfferAsksForAPaymentIdAndHandsItToTheStoreWhichAnswersUnpaid()
	{
		Dictionary<int, BaseTemplate> saved = VipConfigTemplate.manager;
		VipConfigTemplate.manager = new Dictionary<int, BaseTemplate>();
		try
		{
			VipConfigTemplate.manager[1] = new VipConfigTemplate { sid = 1, level = 1, DiamondNum = 200 };
			SanguoPlayer player = SanguoPlayer.instance = new SanguoPlayer();
			player.id = 1001;
			player.diamond = 10;
			player.chargeCount = 50;
			ChongZhiPanel panel = null;
			Loop.LoadScene("charge", () =>
			{
				panel = new GameObject("charge").AddComponent<ChongZhiPanel>();
			});
			using (ServerPeer peer = new ServerPeer())
			{
				panel.initWidget(false, false);
				// VIP level 1 needs 200 in DiamondNum, and the player has charged 50.
				Assert.Equal("50/200", panel.vipNextLabel.text);
				Assert.True(panel.chargePage.activeSelf);
				Assert.False(panel.vipPage.activeSelf);
				Assert.Equal(new WireBytes().Byte(1).Int(ChannelSdkManager.CurChargePlatForm).Body, peer.ReadRequest()[9..]);
				WireBytes offers = WireBytes.Reply(2013).Int(0).Byte(2);
				// Each offer is an id, a product name, two ints and an extra amount; the second
				// offer's extra of 30 shows as "+30".
				offers.Int(1).Str("gem_60").Int(6).Int(60).Int(0);
				offers.Int(2).Str("gem_300").Int(30).Int(300).Int(30);
				peer.Send(offers.Framed());
				Assert.True(Loop.Until(() => panel.rootNode.transform.childCount == 2));
				GameObject second = panel.rootNode.transform.GetChild(1).gameObject;
				Assert.Equal("+30", SanguoPlayer.getObjByName(second, "ExtraLabel").GetComponent<UILabel>().text);

				UICamera.Tap(second);
				// The request carries the id of the tapped offer, 2.
				Assert.Equal(new WireBytes().Byte(2).Int(2).Body, peer.ReadRequest()[9..]);
				peer.Send(WireBytes.Reply(2013).Int(0).Str("P-77").Str("http://cb").Framed());
				Assert.True(Loop.Until(() => ChongZhiPanel.m_curPaymentID == "P-77"));
				Loop.Run(5);
				Assert.Equal(10, player.diamond); // the store stand-in answers unpaid
			}
		}
		finally
		{
			VipConfigTemplate.manager = saved;
			// The payment id and callback URL are static, so they are cleared for later tests.
			ChongZhiPanel.m_curPaymentID = string.Empty;
			ChongZhiPanel.m_GsBackUrl = string.Empty;
		}
	}

	/// <summary>
	/// Shows an activity tab only while the server's times say its activity runs. Sign-in always
	/// shows, the carnival follows its hide time, and the double-reward tab follows a running
	/// type-3 activity.
	/// </summary>
	[Fact]
	public void ActivityTabShowsOnlyWhileItsActivityRuns()
	{
		Dictionary<int, BaseTemplate> savedPlayer = PlayerTemplate.manager;
		PlayerTemplate.manager = new Dictionary<int, BaseTemplate>();
		// The panel reads the PlayerTemplate row at sanguoLQTiliCondSid, so a one-row table stands
		// in for the real one.
		PlayerTemplate.manager[PlayerTemplate.sanguoLQTiliCondSid] = new PlayerTemplate { sid = PlayerTemplate.sanguoLQTiliCondSid, levelUpExps = "12:00,120,1" };
		try
		{
		SanguoPlayer.instance = new SanguoPlayer();
		RunActivityPanel panel = null;
		Loop.LoadScene("activity", () =>
		{
			SanguoHome home = new GameObject("home").AddComponent<SanguoHome>();
			home.enabled = false;
			panel = new GameObject("runActivity").AddComponent<RunActivityPanel>();
			foreach (System.Type widget in new[] { typeof(ActivitySigninWidget), typeof(ActivityQMZJWidget), typeof(ActivityTopupWidget),
				typeof(ActivityGrowupWidget), typeof(ContinuousLoginWidget), typeof(ZhongzhiWidget), typeof(ActivitySevenDayWidget),
				typeof(ActivityRacingWight), typeof(RankingRewardWidget), typeof(ActivityZCJBWidget), typeof(ActivityStageProgress),
				typeof(ActivityStageStar), typeof(ActivityTodayCZ), typeof(ActivityAllCZ), typeof(ActivityAllXF), typeof(ActivityCarnival),
				typeof(ActivityAwardCodeWidget), typeof(ActivityFaceBookGZ), typeof(ActivityFaceBookShare), typeof(ActivityShopWidget),
				typeof(ActivityDoubleDes), typeof(TopLeftWidget) })
			{
				// One object per widget type, so the panel finds every page component it looks up.
				new GameObject(widget.Name).AddComponent(widget);
			}
		});
		using (ServerPeer peer = new ServerPeer())
		{
			panel.initWidget();
			GameObject carnival = SanguoPlayer.getObjByName(panel.tagRoot, "RunActivityTag16");
			GameObject doubleReward = SanguoPlayer.getObjByName(panel.tagRoot, "RunActivityTag21");
			Assert.True(SanguoPlayer.getObjByName(panel.tagRoot, "RunActivityTag1").activeSelf); // sign-in always runs
			Assert.False(carnival.activeSelf);
			Assert.False(doubleReward.activeSelf);

			// The kind-0 reply gives the carnival a hide time far in the future.
			WireBytes hideTimes = WireBytes.Reply(2021).Int(0).Byte(0).Str("2099-01-01 00:00:00");
			WireBytes list = WireBytes.Reply(2021).Int(0).Byte(42).Short(2);
			// Activity 1 is type 3, with every time in the past; activity 2 is type 24 and runs
			// until the far future.
			list.Int(1).Str("").Str("").Byte(1).Str("2000-01-01 00:00:00").Str("2001-01-01 00:00:00").Str("2001-01-02 00:00:00").Str("2").Int(3);
			list.Int(2).Str("").Str("").Byte(1).Str("2000-01-01 00:00:00").Str("2099-01-01 00:00:00").Str("2099-01-02 00:00:00").Str("80").Int(24);
			// replies come in request order; the sign-in page's own request is refused
			byte[] request;
			do
			{
				request = peer.ReadRequest();
				int port = (request[1] << 8) | request[2];
				// Kind 0 and kind 42 on port 2021 get the prepared replies; every other request is
				// answered with result code 1, which refuses it.
				if (port == 2021 && request[9] == 0) peer.Send(hideTimes.Framed());
				else if (port == 2021 && request[9] == 42) peer.Send(list.Framed());
				else peer.Send(WireBytes.Reply(port, 0).Int(1).Framed());
			}
			while (!(request[1] == 0x07 && request[2] == 0xE5 && request[9] == 42));
			// The static list fills when the kind-42 reply is handled; both activities are kept,
			// whether or not they still run.
			Assert.True(Loop.Until(() => RunActivityPanel.m_DoubleXSAclist.Count == 2));
			Assert.True(carnival.activeSelf);       // the carnival runs till 2099
			Assert.False(doubleReward.activeSelf);  // the double reward (type 3) is over; type 24 is no double reward
		}
		}
		finally
		{
			PlayerTemplate.manager = savedPlayer;
			RunActivityPanel.m_DoubleXSAclist.Clear();
			RunActivityPanel.XSActivityDict.Clear();
			// The hide time is static and is reset to MinValue, so the carnival tab is hidden
			// again for later tests.
			RunActivityPanel.HideTime_Carnival = System.DateTime.MinValue;
		}
	}
}
