using System;
using System.Linq;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// Jobs 20-25 of JOBS.md through the player's scene table and the server stand-in on loopback:
/// each starts in the main city as the player does, opens the screen with the city's button and
/// checks what the server's replies and pushes put on the screen.
/// </summary>
public class SocialJobTests : ServerTest
{
	/// <summary>A fresh device whose account already has this role, logged in to the main city
	/// with the guide switched off.</summary>
	PlayerState InCity(string name, Action<PlayerState> setUp = null)
	{
		PlayerState role = PlayerState.Create(name, server.Data, null);
		if (setUp != null) setUp(role);
		SceneKit.InCity(server, "social-", role, name, false, Until, Tap);
		return role;
	}

	static string Failure() { return string.Join("\n", Exceptions()); }
	static void Until(Func<bool> done) { SceneKit.Until(done, Failure); }
	static void Tap(string path) { SceneKit.Tap(path, Failure); }

	static bool Shown(string text)
	{
		return Host.Screen().Any(l => l.Contains(text));
	}

	/// <summary>The exceptions of the run, but those of the other areas' city screens being built.</summary>
	static string[] Exceptions()
	{
		return EngineHost.Exceptions.Select(e => e.ToString())
			.Where(e => !e.Contains("Scenes.BuildHome") || e.Contains("SocialScenes")).ToArray();
	}

	[Fact]
	public void Job20_FreeGoldRecruitBringsANewHeroAndStartsTheWait()
	{
		PlayerState role = InCity("Liu Bei");
		int heroes = role.Heroes.Count;
		int books = role.Items.Where(i => i.Sid == 23000).Sum(i => i.Num);
		Tap("SanguoHome/tavernButton");
		Until(() => Label("TavrenLayer/PTTitleLabel") == "Gold Recruit");
		Tap("TavrenLayer/PTZhaomuBut1");
		Until(() => Label("TavrenLayer/RecruitShowPanel/RecruitShowHintLabel") == "[D6C7A5]Bonus: [FFFFFF]Small Exp Book[-] x1[-]");
		Until(() => SanguoPlayer.instance.heroList.Count == heroes + 1);
		Assert.Equal(heroes + 1, role.Heroes.Count);
		Assert.Contains(SanguoPlayer.instance.heroList.Values, h => h.sid == role.Heroes[heroes].Sid);
		Assert.Equal(1, SanguoPlayer.instance.freeBuyPTCount);
		Assert.Matches(@"^00:(10:00|09:[0-5][0-9])$", Label("TavrenLayer/PTFreeTimeLabel2"));
		Assert.Equal("10,000", Label("SanguoHome/topMiddleWidget/jinbiLabel"));
		Assert.Equal(books + 1, role.Items.Where(i => i.Sid == 23000).Sum(i => i.Num));
		// The new hero's window: a tap ends its show, a later one closes it.
		Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UIGetNewHero)).Length == 1);
		string window = Host.PathOf(((UIGetNewHero)UnityEngine.Object.FindObjectsOfType(typeof(UIGetNewHero))[0]).gameObject);
		Host.Wait(1);
		Tap(window + "/objMB");
		Host.Wait(1.5f);
		Tap(window + "/objMB");
		Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UIGetNewHero)).Length == 0);
		// Without friendship points the city's message box says so (the box PopupLayer.instance is too).
		Tap("TavrenLayer/YQZhaomuBut1");
		Assert.Equal("Not enough friendship points.", Label("SanguoHome/popupLayerCode/contentLabel"));
		Assert.Same(PopupLayer.instance, SanguoHome.instance.popupLayerCode);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job21_GiftPackBoughtForDiscountedDiamonds()
	{
		PlayerState role = InCity("Cao Pi");
		Tap("SanguoHome/shopButton");
		Until(() => Label("ShopLayer/RootNode/shopItem(Clone)/shopItemBox/name") == "[3FA9F5]Supply Pack[-]");
		Assert.Equal("80", Label("ShopLayer/RootNode/shopItem(Clone)/shopItemBox/moneyNumber"));
		Tap("ShopLayer/RootNode/shopItem(Clone)");
		Tap("ShopLayer/ShopPopupLayer(Clone)/buyButton");
		Until(() => Label("SanguoHome/topMiddleWidget/zhuanshiLabel") == "20");
		Assert.Contains(role.Items, i => i.Sid == 502 && i.RawType == 4);
		Until(() => SanguoPlayer.instance.getItemSidInNumber(502) == 1);
		Assert.True(SanguoPlayer.instance.gameShopGift.Single(g => g.sid == 502).isBuy);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job22_WelcomeMailRewardIsClaimedAndALetterIsRead()
	{
		PlayerState role = InCity("Sun Ce");
		Tap("SanguoHome/mailButton");
		Until(() => Label("MailSystemPanel/rootNode/MailCellButton_0/titleLabel") == "Welcome");
		Assert.Equal("2/50", Label("MailSystemPanel/numberLabel"));
		Tap("MailSystemPanel/rootNode/MailCellButton_0");
		Until(() => Label("SanguoHome/topMiddleWidget/jinbiLabel") == "15,000" && Label("MailSystemPanel/numberLabel") == "1/50");
		Assert.Equal("150", Label("SanguoHome/topMiddleWidget/zhuanshiLabel"));
		Assert.True(Shown("AwardPopupPanel/midNode/awardCellPrefab(Clone)/numberLabel: 5000"));
		Assert.Single(role.Social.Mails);
		// A mail without reward opens in the reading screen.
		Tap("MailSystemPanel/rootNode/MailCellButton_0");
		Until(() => Label("MailReadPanel/titleLabel") == "Guild news");
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job23_FriendsSendAndClaimStaminaAndTakeARequest()
	{
		// The server-held role is a friend since yesterday (so stamina may go to him); the other one's
		// request waits for the new role, with the friend button's red dot.
		PlayerState role = InCity("Zhou Yu");
		PlayerState bot = server.Accounts[Ops.SocialBotUser].Role;
		Until(() => Host.Find("SanguoHome/DownLeftWidget/friendHint") != null);
		Tap("SanguoHome/friendButton");
		Until(() => Label("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/nameLabel") == Ops.SocialBotName && Label("FriendSystemPanel/friendNumber") == "1/30");
		Tap("FriendSystemPanel/yijianzsObj");
		Until(() => bot.Social.GiftsReceived.ContainsKey(role.Id) && Host.Find("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/button1") == null);

		Assert.NotNull(Host.Find("FriendSystemPanel/page2Button/requestHint"));
		Tap("FriendSystemPanel/page2Button");
		Until(() => Label("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/nameLabel") == Ops.SocialAskerName);
		Tap("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/button1");
		Until(() => SanguoPlayer.instance.friendArray.Count == 2 && Label("FriendSystemPanel/friendNumber") == "0/30");
		Assert.Null(Host.Find("FriendSystemPanel/page2Button/requestHint"));
		Tap("FriendSystemPanel/TopComPrefab/TopComBack");

		// Reopened, the list comes from the server with the old friend's waiting gift.
		Tap("SanguoHome/friendButton");
		Until(() => Label("FriendSystemPanel/friendNumber") == "2/30" && Host.Find("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/button2") != null);
		Tap("FriendSystemPanel/nodeRoot/FriendPrefab(Clone)/button2");
		Until(() => Label("SanguoHome/topMiddleWidget/tiliLabel") == "62/60");
		Assert.Equal(62, role.Stamina);
		Assert.Equal(2, role.Social.Friends.Count);
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job24_WorldChatLinesOfBothPlayers()
	{
		PlayerState role = InCity("Lu Su");
		using (RawClient other = new RawClient(server, "Zhuge Liang"))
		{
			Tap("SanguoHome/chatButton");
			other.Say("The east wind rises.");
			Until(() => Shown("[World] Zhuge Liang: [D6C7A5]The east wind rises.[-]"));

			Host.Find("SystemChatPanel/chatInput").GetComponent<UIInput>().value = "Allies then.";
			Tap("SystemChatPanel/sendButton");
			Until(() => Shown("[World] Lu Su: [D6C7A5]Allies then.[-]"));
			Assert.Equal(string.Empty, Host.Find("SystemChatPanel/chatInput").GetComponent<UIInput>().value);
			Assert.Contains("Allies then.", other.ReadPush(11));
		}
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job25_LevelBoardListsRolesAndTakesALike()
	{
		PlayerState role = InCity("Ma Teng", r => r.Level = 40);
		Tap("SanguoHome/rankButton");
		Until(() => Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/nameLabel") == "Ma Teng");
		Assert.Equal("Level:40", Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/valueLabel"));
		Tap("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/zanBut");
		Until(() => Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/zanLanel") == "1");
		Assert.Equal(1, role.Social.Likes);
		Assert.True(AllRankPanel.instance.IsPraise);

		// Every other board lists rows from the server's state: each tab, then its sub-tabs.
		const string tab = "AllRankPanel/rootNodePage/AllRankPagePrefab(Clone)", row = "/AllRankPrefab(Clone)/";
		string[][] boards =
		{
			new[] { tab + "[0]", "Level", "valueLabel: Level:40" }, new[] { "AllRankPanel/rankPage2", "Power", "valueLabel: Power:" },
			new[] { tab + "[1]", "Player Likes", "valueLabel: Likes:1" }, new[] { "AllRankPanel/rankPage2", "Guild Likes", "nameLabel: " + Ops.SocialBotGuild },
			new[] { tab + "[2]", "Arena", "nameLabel: Ma Teng" }, new[] { "AllRankPanel/rankPage2", "Arena Power", "valueLabel: Power:" },
			new[] { tab + "[3]", "Stars", "valueLabel: Stars:" }, new[] { "AllRankPanel/rankPage2", "Progress", "valueLabel: Progress:" },
			new[] { "AllRankPanel/rankPage3", "Bandits", "valueLabel: Bandits:" },
			new[] { tab + "[4]", "Quiz", "valueLabel: Score:" }, new[] { "AllRankPanel/rankPage2", "World Boss", "valueLabel: Damage:" },
			new[] { tab + "[5]", "Guild Level", "valueLabel: Guild Level:" }, new[] { "AllRankPanel/rankPage2", "Contribution", "valueLabel: Today's Contribution:" },
		};
		foreach (string[] board in boards)
		{
			Tap(board[0]);
			Until(() => Label("AllRankPanel/rankNameLabel") == board[1] + " Ranking" && Shown(row + board[2]));
		}
		Assert.Empty(Exceptions());
	}

	[Fact]
	public void Job25_PowerBoardShowsTheGamesTeamStrengthAndAHeroTakesALike()
	{
		PlayerState role = InCity("Han Sui");
		Tap("SanguoHome/rankButton"); // after the heartbeat (212) that entering the city sends
		Tap("AllRankPanel/rankPage2");
		Until(() => Shown("/AllRankPrefab(Clone)/valueLabel: Power:" + ForceRegister.getForceForTeam(0)));
		// The hero board, chosen before the quiz board's reply comes, lists PlayerTemplate 3005's
		// heroes; a like on Guan Yu counts for him.
		UICamera.Tap(Host.Find("AllRankPanel/rootNodePage/AllRankPagePrefab(Clone)[4]"));
		Tap("AllRankPanel/rankPage3");
		Until(() => Label("AllRankPanel/rankNameLabel") == "Hero Likes Ranking" && Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)[1]/nameLabel") == "Guan Yu");
		Assert.Equal("Zhao Yun", Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)[3]/nameLabel"));
		Tap("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)[1]/zanBut");
		Until(() => Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/nameLabel") == "Guan Yu" && Label("AllRankPanel/rootNodeRank/AllRankPrefab(Clone)/zanLanel") == "1");
		Assert.Equal(0, role.Social.Likes);
		Assert.Empty(Exceptions());
	}

	/// <summary>A second player's connection in the client's wire format: signs in with its own
	/// role and says lines in the world chat.</summary>
	class RawClient : IDisposable
	{
		readonly TcpClient tcp;
		readonly NetworkStream stream;
		int num;

		public RawClient(Server server, string name)
		{
			string user = "social-raw-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			PlayerState role = PlayerState.Create(name, server.Data, null);
			role.Social.Welcomed = true;
			server.Accounts[user] = new Account { User = user, Role = role };
			tcp = new TcpClient("127.0.0.1", server.TcpPort);
			stream = tcp.GetStream();
			stream.ReadTimeout = 5000;
			Send(1997, new MsgWriter().Str(user));
			Assert.Equal(0, ReadReply(1997));
		}

		void Send(int port, MsgWriter values)
		{
			byte[] body = new MsgWriter().Short(port).Short(port).Int(++num).Bytes(values.ToArray()).ToArray();
			byte[] frame = Frame.Wrap(body);
			stream.Write(frame, 0, frame.Length);
		}

		/// <summary>The status of the reply on port (pushes before it are skipped).</summary>
		int ReadReply(int port)
		{
			while (true)
			{
				MsgReader r = new MsgReader(Frame.Read(stream));
				if (r.Short() != port) continue;
				r.Int();
				return r.Short();
			}
		}

		public void Say(string text)
		{
			Send(2017, new MsgWriter().Byte(1).Short(3).Str(text).Str(string.Empty).Long(0));
			Assert.Equal(0, ReadReply(2017));
		}

		/// <summary>The text of the next push of this kind.</summary>
		public string ReadPush(int kind)
		{
			while (true)
			{
				MsgReader r = new MsgReader(Frame.Read(stream));
				if (r.Short() != 4444 || r.Short() != kind) continue;
				r.Short();
				r.Str();
				r.Long();
				return r.Str();
			}
		}

		public void Dispose()
		{
			tcp.Close();
		}
	}
}
