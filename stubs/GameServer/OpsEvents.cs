// Stand-in game server: the requests of the tasks, daily missions, sign-in, online rewards, recharge and events. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_EVENT = 70;

		/// <summary>
		/// The store's offers: sid, product id, price, diamonds, extra diamonds.
		/// </summary>
		static readonly object[][] ChargeOffers =
		{
			new object[] { 1, "diamond_60", 6, 60, 0 },
			new object[] { 2, "diamond_300", 30, 300, 30 },
			new object[] { 3, "diamond_980", 98, 980, 120 },
			new object[] { MonthCardOffer, "month_card", 25, 300, 0 },
		};

		/// <summary>
		/// The month card's offer: once paid it runs 30 days from its buy time (daily state 9), with
		/// a daily gift (PrizeTemplate 93).
		/// </summary>
		const int MonthCardOffer = 4;

		/// <summary>
		/// The store's payment notice at the back URL that requestToCharge gave (HTTP "pay": product,
		/// player and payment id, as the paid store sends them). A waiting payment of the player is
		/// credited once: the offer's diamonds and extra; the diamonds charged (ChargeCount, daily
		/// states 1, 2 and today's 4) and the VIP level they reach (VipConfigTemplate DiamondNum); the
		/// month card starts now. The numbers and daily states are pushed; the heartbeat brings the
		/// charge count.
		/// </summary>
		public string PayNotice(Dictionary<string, string> query)
		{
			string product, player, payment;
			query.TryGetValue("product", out product);
			query.TryGetValue("player", out player);
			query.TryGetValue("payment", out payment);
			lock (server.sync)
			{
				PlayerState role = null;
				foreach (Account a in server.Accounts.Values)
				{
					if (a.Role != null && a.Role.Id.ToString() == player) role = a.Role;
				}
				object[] offer = System.Array.Find(ChargeOffers, o => (string)o[1] == product);
				if (role == null || offer == null || !role.Payments.Remove(payment)) return "rejected";
				int diamonds = (int)offer[3];
				role.Diamond += diamonds + (int)offer[4];
				role.ChargeCount += diamonds;
				role.Daily[1] = role.ChargeCount;
				foreach (int key in new int[] { 2, 4 })
				{
					int value;
					role.Daily.TryGetValue(key, out value);
					role.Daily[key] = value + diamonds;
				}
				if ((int)offer[0] == MonthCardOffer) role.Daily[9] = (int)Server.Clock.ToUnixTimeSeconds();
				VipUp(role);
				PushEventNumbers(role);
				PushDaily(role);
				return "ok";
			}
		}

		/// <summary>
		/// The growth plan: its diamond price and its tiers (level reached, prize sid).
		/// </summary>
		const int GrowthPrice = 5000;
		static readonly int[] GrowthTiers = { 1, 707, 10, 708 };

		/// <summary>
		/// The top-up and spending milestones by list request (47 today's top-up, 49 all top-ups,
		/// 51 all spending): tiers (amount, prize sid), the daily state holding the amount, names.
		/// </summary>
		static readonly Dictionary<int, int[]> Milestones = new Dictionary<int, int[]>
		{
			{ 47, new int[] { 60, 709, 300, 710 } },
			{ 49, new int[] { 100, 711, 1000, 712 } },
			{ 51, new int[] { 100, 713, 500, 714 } },
		};
		static readonly Dictionary<int, int> MilestoneStates = new Dictionary<int, int> { { 47, 4 }, { 49, 2 }, { 51, 3 } };
		static readonly Dictionary<int, string> MilestoneNames = new Dictionary<int, string>
		{
			{ 47, "Today's Top-up" }, { 49, "Top-up Milestones" }, { 51, "Spending Milestones" },
		};
		static readonly Dictionary<int, string> MilestoneTexts = new Dictionary<int, string>
		{
			{ 47, "Top up today to claim these gifts." },
			{ 49, "Every top-up during the event counts." },
			{ 51, "Every diamond spent during the event counts." },
		};

		static List<int> MilestonesTaken(PlayerState role, int sub)
		{
			List<int> taken;
			if (!role.MilestonesTaken.TryGetValue(sub, out taken)) role.MilestonesTaken[sub] = taken = new List<int>();
			return taken;
		}

		/// <summary>
		/// A timed activity (NetMessageModel.ReadDoubleXSActivityInfo): running since yesterday for a week.
		/// </summary>
		static void WriteActivity(MsgWriter w, int id, string name, string des, int type, string param = "")
		{
			System.DateTime today = Server.Now.Date;
			const string f = "yyyy-MM-dd HH:mm:ss";
			w.Int(id).Str(name).Str(des).Byte(1).Str(today.AddDays(-1).ToString(f)).Str(today.AddDays(6).ToString(f))
				.Str(today.AddDays(7).ToString(f)).Str(param).Int(type);
		}

		/// <summary>
		/// The login streak rewards (days logged in a row, prize sid) and the seven-day gifts (prize
		/// sid of each day since the role was made).
		/// </summary>
		static readonly int[] StreakTiers = { 1, 715, 3, 716, 7, 717 };
		static readonly int[] SevenDayPrizes = { 718, 719, 718, 719, 718, 719, 720 };

		/// <summary>
		/// Stage progress gifts (stage sid cleared, prize sid) and star collection gifts (stars, prize sid).
		/// </summary>
		static readonly int[] StageGiftTiers = { 1, 721, 2, 722, 3, 723 };
		static readonly int[] StarGiftTiers = { 3, 724, 9, 725 };

		static int StarsGathered(PlayerState role)
		{
			int stars = 0;
			foreach (StageState st in role.Stages)
			{
				foreach (int star in st.Stars) stars += star;
			}
			return stars;
		}

		/// <summary>
		/// The racing stage, the prizes of the first three places (racing and level ranking), and
		/// the lucky spin: the cost and the diamonds won of each spin of the day, the realm's log.
		/// </summary>
		const int RacingStage = 1;
		static readonly int[] PlacePrizes = { 726, 727, 728 };
		static readonly int[] SpinCosts = { 20, 50, 100 };
		static readonly int[] SpinWins = { 40, 80, 150 };
		static readonly List<string> SpinLog = new List<string>();

		/// <summary>
		/// The spin state: spins made, spins allowed, next cost, the most each spin can win, the log.
		/// </summary>
		static void WriteSpin(PlayerState role, MsgWriter w)
		{
			w.Byte(role.Spins).Byte(SpinCosts.Length).Short(role.Spins < SpinCosts.Length ? SpinCosts[role.Spins] : 0);
			w.Byte(SpinWins.Length);
			foreach (int win in SpinWins) w.Int(win);
			w.Byte(SpinLog.Count);
			foreach (string line in SpinLog) w.Str(line);
		}

		/// <summary>
		/// The realm's count for a shared goal: type 1, the roles at level targetValue2 or above.
		/// </summary>
		int SharedCount(JsonElement goal)
		{
			int level = server.Data.Int(goal, "targetValue2", 0);
			int count = 0;
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role.Level >= level) count++;
			}
			return count;
		}

		/// <summary>
		/// An event's start, end and hide times (running since yesterday for a week).
		/// </summary>
		static void WriteEventTimes(MsgWriter w)
		{
			System.DateTime today = Server.Now.Date;
			const string f = "yyyy-MM-dd HH:mm:ss";
			w.Str(today.AddDays(-1).ToString(f)).Str(today.AddDays(6).ToString(f)).Str(today.AddDays(7).ToString(f));
		}

		/// <summary>
		/// The month packs (activity 18: most buys, then item sid and diamond price of each pack) and
		/// the limited gift (activity 19: item sid, price).
		/// </summary>
		const string MonthPacks = "3,105,60,107,120";
		const string TimedPack = "311,100";

		/// <summary>
		/// The newcomer carnival: its day (1 to 4) since the role was made, and its close a week after.
		/// </summary>
		static int CarnivalDay(PlayerState role)
		{
			System.DateTime created = System.DateTimeOffset.FromUnixTimeSeconds(role.CreateTime).LocalDateTime.Date;
			return System.Math.Min(4, (int)(Server.Now.Date - created).TotalDays + 1);
		}

		static System.DateTime CarnivalEnd(PlayerState role)
		{
			return System.DateTimeOffset.FromUnixTimeSeconds(role.CreateTime).LocalDateTime.Date.AddDays(7);
		}

		/// <summary>
		/// Gift codes (upper case) and their prize sids; the follow gift; the share gifts (shares
		/// made, prize sid).
		/// </summary>
		static readonly Dictionary<string, int> GiftCodes = new Dictionary<string, int> { { "WELCOME700", 730 }, { "HEROES700", 732 } };
		const int FollowPrize = 731;
		static readonly int[] ShareTiers = { 1, 733, 3, 734 };

		int? Events(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200910: // SanguoNetTask.getDalyMissionList -> SanguoHome.returnDalyMissionList
				{
					w.Byte(sub).Byte(Missions(role).Count);
					foreach (int[] m in role.DailyMissions) w.Short(m[0]).Int(m[1]).Byte(m[2]);
					w.Byte(role.ChestsTaken.Count);
					foreach (int key in role.ChestsTaken) w.Int(key);
					return OK;
				}
				case 200911: // getDalyMissionAward(short sid) -> RenwuChengjiuPanel.HandleMsgOfGetdalyAward: sub, reward
				{
					int sid = r.Short();
					int[] m = Missions(role).Find(x => x[0] == sid);
					JsonElement row;
					if (m == null || m[2] != 1 || !server.Data.Rows("DayTask").TryGetValue(sid, out row)) return ERR_EVENT;
					m[2] = 2;
					role.ActivityValue += server.Data.Int(row, "ActiveValue", 0);
					server.Broadcast(role, new MsgWriter().Short(12).Int(role.ActivityValue).ToArray()); // before the reply, which redraws the chests
					w.Byte(sub);
					GivePrize(role, server.Data.Int(row, "prizeSid", 0), w);
					return OK;
				}
				case 200906: // getActivityReward(byte chest index from 1) -> RenwuChengjiuPanel.HandleActivityRMsg: sub, reward
				{
					int index = r.Byte();
					JsonElement row;
					if (!server.Data.Rows("AcRewardTemplate").TryGetValue(3001, out row)) return ERR_EVENT;
					string[] keys = Text(row, "AcValue").Split(',');
					string[] prizes = Text(row, "award").Split(',');
					if (index < 1 || index > keys.Length || index > prizes.Length) return ERR_EVENT;
					int key = int.Parse(keys[index - 1]);
					if (role.ActivityValue < key || role.ChestsTaken.Contains(key)) return ERR_EVENT;
					role.ChestsTaken.Add(key);
					w.Byte(sub);
					GivePrize(role, int.Parse(prizes[index - 1]), w);
					return OK;
				}
				case 201801: // SanguoNetAchievement.getAchievementList -> SanguoHome.returnAchievementList
				{
					List<int[]> list = Achievements(role);
					w.Byte(sub).Short(list.Count);
					foreach (int[] a in list) w.Short(a[0]).Long(a[1]).Byte(a[2]);
					return OK;
				}
				case 201802: // getAchievementAward(short sid) -> RenwuChengjiuPanel.HandMsgOfAchievementAward: sub, reward
				{
					int sid = r.Short();
					int[] a = Achievements(role).Find(x => x[0] == sid);
					if (a == null || a[2] != 1) return ERR_EVENT;
					role.AchievementsClaimed.Add(sid);
					w.Byte(sub);
					GivePrize(role, server.Data.Int(server.Data.Rows("AchievementTemplate")[sid], "prizeSid", 0), w);
					return OK;
				}
				case 200602: // SanguoNetOnline.getOnlineGet -> HomeLineWidget.returnOnlineGet: the step's reward, then returnOnlineInit's layout
				{
					if (role.OnlineIndex >= role.Online.Count || OnlineLeft(role) > 0) return ERR_EVENT;
					OnlineStep step = role.Online[role.OnlineIndex];
					role.Gold += step.Gold;
					role.Diamond += step.Diamond;
					role.OnlineIndex++;
					role.OnlineStart = Server.Clock.ToUnixTimeSeconds();
					PushEventNumbers(role);
					WriteOnline(role, sub, w);
					return OK;
				}
				case 200807: // SanguoNetFormations.setOpenSignIN -> ActivitySigninWidget.HandMegAfterOpenActivity: sub; today's calendar reward is given
				{
					if (role.TodaySignin) return ERR_EVENT;
					role.SigninCount++;
					role.TodaySignin = true;
					int[] award = SigninAward(role.SigninCount - 1);
					if (award != null) GiveCurrency(role, award[1], award[2]);
					PushEventNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 200816: // getGiftSignin -> ActivitySigninWidget.CallGetGift: sub, reward of the next cumulative sign-in gift
				{
					// PlayerTemplate 3003: pairs of sign-ins needed and prize sid; daily state 5 holds the last taken.
					int[] pairs = Ints(Text(server.Data.Rows("PlayerTemplate")[3003], "levelUpExps"));
					int taken;
					role.Daily.TryGetValue(5, out taken);
					int i = 0;
					if (taken > 0)
					{
						while (i < pairs.Length && pairs[i] != taken) i += 2;
						i += 2;
					}
					if (i + 1 >= pairs.Length || role.SigninCount < pairs[i]) return ERR_EVENT;
					role.Daily[5] = pairs[i];
					w.Byte(sub);
					GivePrize(role, pairs[i + 1], w);
					PushDaily(role);
					return OK;
				}
				case 200603: // SanguoNetOnline.getLQtili -> ActivityQMZJWidget.returnLQtili: sub; 50 stamina, the hour taken (daily state 6)
				{
					int hour = Server.Now.Hour;
					int taken;
					role.Daily.TryGetValue(6, out taken);
					if (hour <= taken || role.Stamina >= role.TiliMaxMax) return ERR_EVENT;
					role.Stamina = System.Math.Min(role.TiliMaxMax, role.Stamina + 50);
					role.Daily[6] = hour;
					PushEventNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 201301: // SanguoNetCharge.getChargeList(int platform) -> ChongZhiPanel.returnChargeList: the store's offers
				{
					r.Int();
					w.Byte(ChargeOffers.Length);
					foreach (object[] o in ChargeOffers) w.Int((int)o[0]).Str((string)o[1]).Int((int)o[2]).Int((int)o[3]).Int((int)o[4]);
					return OK;
				}
				case 201302: // requestToCharge(int sid) -> ChongZhiPanel.returnCharge: payment id, callback address; the store is paid or not, the server waits
				{
					int sid = r.Int();
					if (System.Array.Find(ChargeOffers, o => (int)o[0] == sid) == null) return ERR_EVENT;
					string id = "pay-" + role.Id + "-" + (role.Payments.Count + 1);
					role.Payments.Add(id);
					w.Str(id).Str(server.BaseUrl + "pay");
					return OK;
				}
				case 202112: // getFCaward -> ActivityTopupWidget.HandleFCawardMsg: sub, the first-charge gift (PrizeTemplate 220)
				{
					if (role.ChargeCount <= 0 || role.FirstChargeAward) return ERR_EVENT;
					role.FirstChargeAward = true;
					w.Byte(sub);
					GivePrize(role, 220, w);
					return OK;
				}
				case 202117: // getGrowthPlanInfo -> RunActivityPanel.returnGrowthPlan: sub, bought, price, tiers (level, prize), levels taken
				{
					w.Byte(sub).Bool(role.GrowthBought).Int(GrowthPrice).Byte(GrowthTiers.Length / 2);
					for (int i = 0; i < GrowthTiers.Length; i += 2) w.Int(GrowthTiers[i]).Int(GrowthTiers[i + 1]);
					w.Byte(role.GrowthTaken.Count);
					foreach (int level in role.GrowthTaken) w.Int(level);
					return OK;
				}
				case 202118: // buyGrowthPlan -> ActivityGrowupWidget.returnBuyGrowthPlan: sub (VIP 2 and the diamonds)
				{
					if (role.GrowthBought || role.Vip < 2 || role.Diamond < GrowthPrice) return ERR_EVENT;
					role.GrowthBought = true;
					role.Diamond -= GrowthPrice;
					PushEventNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202119: // getGrowthPlanReward(byte tier) -> GrowthItemStatue.retunRequretGetGrowthPlanReward: sub, the tier's prize
				{
					int index = r.Byte();
					if (!role.GrowthBought || index * 2 + 1 >= GrowthTiers.Length) return ERR_EVENT;
					int level = GrowthTiers[index * 2];
					if (role.Level < level || role.GrowthTaken.Contains(level)) return ERR_EVENT;
					role.GrowthTaken.Add(level);
					w.Byte(sub);
					GivePrize(role, GrowthTiers[index * 2 + 1], w);
					return OK;
				}
				case 202156: // SanguoNetFormations.getYueKaAward -> UiYueKa.HandleMsgGetAward: sub, the month card's gift (PrizeTemplate 93), once a day for 30 days from the buy
				{
					int bought;
					role.Daily.TryGetValue(9, out bought);
					if (bought <= 0 || role.YuekaAward || Server.Clock.ToUnixTimeSeconds() - bought >= 30 * 86400) return ERR_EVENT;
					role.YuekaAward = true;
					w.Byte(sub);
					GivePrize(role, 93, w);
					return OK;
				}
				case 202147: // getTodayCZ -> RunActivityPanel.returnTodayCZ: sub, open, the activity, tiers (amount, prize), tiers taken
				case 202149: // getAllCZ -> returnAllCZ
				case 202151: // getAllXF -> returnAllXF
				{
					int[] tiers = Milestones[sub];
					w.Byte(sub).Bool(true);
					WriteActivity(w, 700 + sub, MilestoneNames[sub], MilestoneTexts[sub], 0);
					w.Byte(tiers.Length / 2);
					for (int i = 0; i < tiers.Length; i += 2) w.Int(tiers[i]).Int(tiers[i + 1]);
					List<int> taken = MilestonesTaken(role, sub);
					w.Byte(taken.Count);
					foreach (int i in taken) w.Byte(i);
					return OK;
				}
				case 202148: // getTodayCZGift(byte tier) -> ActivityTodayCZPrefab.HandleNetMsg: sub; the tier's prize is given
				case 202150: // getAllCZGift -> ActivityAllCZPrefab.HandleNetMsg
				case 202152: // getAllXFGift -> ActivityAllXFPrefab.HandleNetMsg
				{
					int index = r.Byte();
					int[] tiers = Milestones[sub - 1];
					int value;
					role.Daily.TryGetValue(MilestoneStates[sub - 1], out value);
					List<int> taken = MilestonesTaken(role, sub - 1);
					if (index * 2 + 1 >= tiers.Length || value < tiers[index * 2] || taken.Contains(index)) return ERR_EVENT;
					taken.Add(index);
					GivePrize(role, tiers[index * 2 + 1], null);
					w.Byte(sub);
					return OK;
				}
				case 202120: // getContinueLoginList -> RunActivityPanel.returnContinueLogin: sub, rewards (days, prize), days taken
				{
					w.Byte(sub).Byte(StreakTiers.Length / 2);
					for (int i = 0; i < StreakTiers.Length; i += 2) w.Short(StreakTiers[i]).Short(StreakTiers[i + 1]);
					w.Byte(role.StreakTaken.Count);
					foreach (int days in role.StreakTaken) w.Short(days);
					return OK;
				}
				case 202121: // getContinueLoginReward(byte index) -> ContinueItemStatue.HandleRewardMsg: the index, the reward
				{
					int index = r.Byte();
					if (index * 2 + 1 >= StreakTiers.Length) return ERR_EVENT;
					int days = StreakTiers[index * 2];
					if (role.ContinueLoginDays < days || role.StreakTaken.Contains(days)) return ERR_EVENT;
					role.StreakTaken.Add(days);
					w.Byte(index);
					GivePrize(role, StreakTiers[index * 2 + 1], w);
					return OK;
				}
				case 202129: // requestGetSevenDayList -> RunActivityPanel.returnSevenDay: sub, open, times, today (from 0), prizes, days taken
				{
					System.DateTime created = System.DateTimeOffset.FromUnixTimeSeconds(role.CreateTime).LocalDateTime.Date;
					int day = (int)(Server.Now.Date - created).TotalDays;
					bool open = day < SevenDayPrizes.Length;
					w.Byte(sub).Bool(open);
					if (!open) return OK;
					const string f = "yyyy-MM-dd HH:mm:ss";
					w.Str(created.ToString(f)).Str(created.AddDays(7).ToString(f)).Str(created.AddDays(7).ToString(f)).Byte(day);
					w.Byte(SevenDayPrizes.Length);
					foreach (int prize in SevenDayPrizes) w.Short(prize);
					w.Byte(role.SevenDayTaken.Count);
					foreach (int taken in role.SevenDayTaken) w.Byte(taken);
					return OK;
				}
				case 202130: // requestGetSevenDayAward(byte day) -> SevenDayItemStatue.HandleNetMsg: sub, the day's reward
				{
					int index = r.Byte();
					System.DateTime created = System.DateTimeOffset.FromUnixTimeSeconds(role.CreateTime).LocalDateTime.Date;
					int day = (int)(Server.Now.Date - created).TotalDays;
					if (index >= SevenDayPrizes.Length || index > day || role.SevenDayTaken.Contains(index)) return ERR_EVENT;
					role.SevenDayTaken.Add(index);
					w.Byte(sub);
					GivePrize(role, SevenDayPrizes[index], w);
					return OK;
				}
				case 202140: // getCGList -> RunActivityPanel.returnStageCG: sub, open, times, tiers (stage sid, prize), tiers taken
				case 202138: // getZXList -> returnStageZX: sub, open, times, stars gathered, tiers (stars, prize), tiers taken
				{
					bool stages = sub == 40;
					int[] tiers = stages ? StageGiftTiers : StarGiftTiers;
					List<int> taken = stages ? role.StageGiftsTaken : role.StarGiftsTaken;
					System.DateTime today = Server.Now.Date;
					const string f = "yyyy-MM-dd HH:mm:ss";
					w.Byte(sub).Bool(true).Str(today.AddDays(-1).ToString(f)).Str(today.AddDays(6).ToString(f)).Str(today.AddDays(7).ToString(f));
					if (!stages) w.Int(StarsGathered(role));
					w.Byte(tiers.Length / 2);
					for (int i = 0; i < tiers.Length; i += 2) w.Int(tiers[i]).Int(tiers[i + 1]);
					w.Byte(taken.Count);
					foreach (int i in taken) w.Byte(i);
					return OK;
				}
				case 202141: // getCGGift(byte tier) -> ActivityStageProgressPrefab.HandleNetMsg: sub; the prize is given
				case 202139: // getZXGift(byte tier) -> ActivityStageStar's row HandleNetMsg: sub; the prize is given
				{
					int index = r.Byte();
					bool stages = sub == 41;
					int[] tiers = stages ? StageGiftTiers : StarGiftTiers;
					List<int> taken = stages ? role.StageGiftsTaken : role.StarGiftsTaken;
					if (index * 2 + 1 >= tiers.Length || taken.Contains(index)) return ERR_EVENT;
					StageState st = role.GetStage(tiers[index * 2]);
					bool reached = stages ? st != null && System.Array.IndexOf(st.Stars, 1) >= 0 : StarsGathered(role) >= tiers[index * 2];
					if (!reached) return ERR_EVENT;
					taken.Add(index);
					GivePrize(role, tiers[index * 2 + 1], null);
					w.Byte(sub);
					return OK;
				}
				case 202123: // getZhongZhiList -> RunActivityPanel.returnZhongZhi: sub, open, times, goals (sid, the realm's count), goals taken
				{
					SortedDictionary<int, JsonElement> goals = server.Data.Rows("ZhongZhiTemplate");
					w.Byte(sub).Bool(goals.Count > 0);
					if (goals.Count == 0) return OK;
					WriteEventTimes(w);
					w.Short(goals.Count);
					foreach (KeyValuePair<int, JsonElement> kv in goals) w.Short(kv.Key).Long(SharedCount(kv.Value));
					w.Short(role.SharedGoalsTaken.Count);
					foreach (int sid in role.SharedGoalsTaken) w.Short(sid);
					return OK;
				}
				case 202124: // getZhongZhiAward(short sid) -> ZhongZhiItem.returnRequestGetZhongZhhiAward: sub, the goal's reward
				{
					int sid = r.Short();
					JsonElement goal;
					if (!server.Data.Rows("ZhongZhiTemplate").TryGetValue(sid, out goal) || role.SharedGoalsTaken.Contains(sid)
						|| SharedCount(goal) < server.Data.Int(goal, "targetValue1", 0)) return ERR_EVENT;
					role.SharedGoalsTaken.Add(sid);
					w.Byte(sub);
					GivePrize(role, server.Data.Int(goal, "award", 0), w);
					return OK;
				}
				case 202126: // getRacingList -> RunActivityPanel.returnRacing: sub, open, times, the stage raced, place prizes, the players who cleared it
				case 202125: // getRankingAwardList -> returnRankingAward: sub, open, times, place prizes, the top players by level
				{
					List<PlayerState> players = new List<PlayerState>();
					foreach (Account a in server.Accounts.Values)
					{
						if (a.Role == null) continue;
						StageState st = a.Role.GetStage(RacingStage);
						if (sub == 25 || (st != null && System.Array.IndexOf(st.Stars, 1) >= 0)) players.Add(a.Role);
					}
					players.Sort((x, y) => y.Level != x.Level ? y.Level - x.Level : x.Id.CompareTo(y.Id));
					w.Byte(sub).Bool(true);
					WriteEventTimes(w);
					if (sub == 26) w.Short(RacingStage);
					w.Byte(PlacePrizes.Length);
					foreach (int prize in PlacePrizes) w.Short(prize);
					int count = System.Math.Min(players.Count, PlacePrizes.Length);
					w.Byte(count);
					for (int i = 0; i < count; i++)
					{
						PlayerState p = players[i];
						Hero captain = p.Heroes.Find(h => h.Id == p.CaptainId) ?? p.Heroes[0];
						w.Str(p.Nickname).Short(captain.Sid).Int(p.Level);
					}
					return OK;
				}
				case 202133: // requestGetZCJBInfo -> RunActivityPanel.returnZCJB: sub, open, the spin state
					w.Byte(sub).Bool(true);
					WriteSpin(role, w);
					return OK;
				case 202134: // requestDoZcJb -> ActivityZCJBWidget.HandleGetAwardBack: sub, diamonds won, the spin state
				{
					if (role.Spins >= SpinCosts.Length || role.Diamond < SpinCosts[role.Spins]) return ERR_EVENT;
					int cost = SpinCosts[role.Spins];
					int won = SpinWins[role.Spins];
					role.Spins++;
					role.Diamond -= cost;
					role.Diamond += won;
					SpinLog.Insert(0, "[u*" + System.Text.RegularExpressions.Regex.Replace(role.Nickname, @"\W", string.Empty) + "*1*]: spent [n*" + cost + "*] won [n*" + won + "*] diamonds");
					if (SpinLog.Count > 5) SpinLog.RemoveAt(5);
					PushEventNumbers(role);
					w.Byte(sub).Int(won);
					WriteSpin(role, w);
					return OK;
				}
				case 202155: // SanguoNetFormations.getCodeAward(string code) -> ActivityAwardCodeWidget.HandleMsgGetAward: sub, the code's reward (each code once)
				{
					string code = r.Str().Trim().ToUpperInvariant();
					int prize;
					if (!GiftCodes.TryGetValue(code, out prize) || role.CodesUsed.Contains(code)) return ERR_EVENT;
					role.CodesUsed.Add(code);
					w.Byte(sub);
					GivePrize(role, prize, w);
					return OK;
				}
				case 202143: // getFacebookGzAwardSID -> RunActivityPanel.returnFBGZ: sub, the follow gift's prize sid
					w.Byte(sub).Int(FollowPrize);
					return OK;
				case 202144: // getFacebookGzAward -> ActivityFaceBookGZ.returnGetCGList: sub; the follow gift is given once followed (daily state 11 at 1)
				{
					int followed;
					role.Daily.TryGetValue(11, out followed);
					if (followed != 1) return ERR_EVENT;
					role.Daily[11] = 2;
					GivePrize(role, FollowPrize, null);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 202145: // getFacebookShareList -> RunActivityPanel.returnFBShare: sub, shares made (daily state 12), tiers (shares, prize), tiers taken
				{
					int shares;
					role.Daily.TryGetValue(12, out shares);
					w.Byte(sub).Int(shares).Byte(ShareTiers.Length / 2);
					for (int i = 0; i < ShareTiers.Length; i += 2) w.Short(ShareTiers[i]).Short(ShareTiers[i + 1]);
					w.Byte(role.ShareTaken.Count);
					foreach (int i in role.ShareTaken) w.Byte(i);
					return OK;
				}
				case 202146: // getFacebookShareAward(byte tier) -> FaceBookShareItem.returnCall: sub; the tier's prize is given
				{
					int index = r.Byte();
					int shares;
					role.Daily.TryGetValue(12, out shares);
					if (index * 2 + 1 >= ShareTiers.Length || shares < ShareTiers[index * 2] || role.ShareTaken.Contains(index)) return ERR_EVENT;
					role.ShareTaken.Add(index);
					GivePrize(role, ShareTiers[index * 2 + 1], null);
					w.Byte(sub);
					return OK;
				}
				case 200814: // SanguoNetFormations.setAcFacebookValue(int key, int value) -> sub: the follow (11) and share (12, 13) states only, never back (the claim has set 11 to the 2 the game writes after it)
				{
					int key = r.Int();
					int value = r.Int();
					int now;
					role.Daily.TryGetValue(key, out now);
					int today;
					role.Daily.TryGetValue(13, out today);
					bool ok = (key == 11 && value >= now && value <= 2) || (key == 12 && value == now + 1 && today == 0) || (key == 13 && value == 1);
					if (!ok) return ERR_EVENT;
					role.Daily[key] = value;
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 202100: // getAcitvityHideTime -> RunActivityPanel.returnHideTime: sub, the carnival's close time
					w.Byte(sub).Str(CarnivalEnd(role).ToString("yyyy-MM-dd HH:mm:ss"));
					return OK;
				case 202142: // getPartActivityList -> returnPartActivityList: sub, the timed activities: the month packs (18), the limited gift (19)
					w.Byte(sub).Short(2);
					WriteActivity(w, 718, string.Empty, string.Empty, 18, MonthPacks);
					WriteActivity(w, 719, string.Empty, string.Empty, 19, TimedPack);
					return OK;
				case 202157: // getXGBuyA(byte pack) -> LimitMonthBuyActivityScript.returnBuy: sub; the pack's item for its diamonds (daily state 8 counts the buys)
				case 202158: // getXSBuyA -> LimitTimeBuyActivityScript.returnBuy: sub; the gift's item, once (daily state 7)
				{
					bool month = sub == 57;
					string[] p = (month ? MonthPacks : TimedPack).Split(',');
					int at = month ? 1 + r.Byte() * 2 : 0;
					int key = month ? 8 : 7;
					int bought;
					role.Daily.TryGetValue(key, out bought);
					if (at + 1 >= p.Length || bought >= (month ? int.Parse(p[0]) : 1) || role.Diamond < int.Parse(p[at + 1])) return ERR_EVENT;
					role.Diamond -= int.Parse(p[at + 1]);
					role.Daily[key] = bought + 1;
					PushItems(role, new Item[] { Give(role, int.Parse(p[at]), 1, 1) });
					PushEventNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 202153: // getCarnivalInfoList -> RunActivityPanel.returnCarnival: sub, the carnival's day (from 1), its goals as achievements
				{
					List<int[]> goals = Achievements(role, true);
					w.Byte(sub).Byte(CarnivalDay(role)).Short(goals.Count);
					foreach (int[] a in goals) w.Short(a[0]).Long(a[1]).Byte(a[2]);
					return OK;
				}
				case 202159: // getCarnivalReward(short sid) -> CarnivalItemStatue.HandleRewardMsg: sub, the goal's reward (a goal of a day reached)
				{
					int sid = r.Short();
					int[] a = Achievements(role, true).Find(x => x[0] == sid);
					if (a == null || a[2] != 1) return ERR_EVENT;
					JsonElement row = server.Data.Rows("AchievementTemplate")[sid];
					if (server.Data.Int(row, "carnival", 0) > CarnivalDay(role)) return ERR_EVENT;
					role.AchievementsClaimed.Add(sid);
					w.Byte(sub);
					GivePrize(role, server.Data.Int(row, "prizeSid", 0), w);
					return OK;
				}
				case 202160: // BuyCarnivalNew -> ActivityCarnival.HandleMsgOfBuyLb: sub; the newcomer pack (PlayerTemplate 3009: prize, price), once, VIP 1; daily state 10 its end
				{
					int[] pack = Ints(Text(server.Data.Rows("PlayerTemplate")[3009], "levelUpExps"));
					int bought;
					role.Daily.TryGetValue(10, out bought);
					if (bought != 0 || role.Vip < 1 || role.Diamond < pack[1]) return ERR_EVENT;
					role.Diamond -= pack[1];
					role.Daily[10] = (int)new System.DateTimeOffset(CarnivalEnd(role)).ToUnixTimeSeconds();
					GivePrize(role, pack[0], null);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// Seconds left of the running online step; its clock starts at the first listing.
		/// </summary>
		static int OnlineLeft(PlayerState p)
		{
			long now = Server.Clock.ToUnixTimeSeconds();
			if (p.OnlineStart == 0) p.OnlineStart = now;
			return (int)System.Math.Max(0, p.Online[p.OnlineIndex].Time - (now - p.OnlineStart));
		}

		/// <summary>
		/// The numbers push (4444 kind 1) after gold, diamonds or stamina changed.
		/// </summary>
		void PushEventNumbers(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		/// <summary>
		/// Today's daily missions (DayTask): logging in (type 701) is done on the first listing,
		/// the others start at 0.
		/// </summary>
		List<int[]> Missions(PlayerState role)
		{
			if (role.DailyMissions == null)
			{
				role.DailyMissions = new List<int[]>();
				foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("DayTask"))
				{
					int count = server.Data.Int(kv.Value, "count", 0);
					int done = server.Data.Int(kv.Value, "type", 0) == 701 ? count : 0;
					role.DailyMissions.Add(new int[] { kv.Key, done, done >= count ? 1 : 0 });
				}
			}
			return role.DailyMissions;
		}

		/// <summary>
		/// The achievements with progress and state (0 running, 1 done, 2 claimed): event type 700
		/// counts the heroes led; the others are done once reported done (requestDoneAch). The
		/// carnival's goals (carnival 1-4) are listed apart.
		/// </summary>
		List<int[]> Achievements(PlayerState role, bool carnival = false)
		{
			List<int[]> list = new List<int[]>();
			foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("AchievementTemplate"))
			{
				if ((server.Data.Int(kv.Value, "carnival", 0) != 0) != carnival) continue;
				int count = server.Data.Int(kv.Value, "count", 0);
				bool heroes = server.Data.Int(kv.Value, "eventType", 0) == 700;
				int num = heroes ? role.Heroes.Count : role.DoneAchievements.Contains(kv.Key) ? count : 0;
				bool done = heroes ? num >= count : role.DoneAchievements.Contains(kv.Key);
				list.Add(new int[] { kv.Key, num, role.AchievementsClaimed.Contains(kv.Key) ? 2 : done ? 1 : 0 });
			}
			return list;
		}

		/// <summary>
		/// Gives every amount of a PrizeTemplate row to the role, as SanguoPlayer.getPrizeTemplateToReward reads it (money is
		/// gold, gold diamonds, then exp, stamina, honour, fragments, friendship points, guild contribution, VIP exp, the pets
		/// and the props "sid,count;..."), writes them as the reply's reward (unless w is null) and pushes what changed.
		/// </summary>
		void GivePrize(PlayerState role, int prizeSid, MsgWriter w)
		{
			JsonElement row;
			if (!server.Data.Rows("PrizeTemplate").TryGetValue(prizeSid, out row)) row = JsonDocument.Parse("{}").RootElement;
			string[] fields = { "money", "gold", "exp", "force", "honor", "", "jewelryPieces", "friendPoints", "contribute", "vipExp" };
			int[] a = System.Array.ConvertAll(fields, f => server.Data.Int(row, f, 0));
			role.Gold += a[0];
			role.Diamond += a[1];
			AddExp(ref role.Level, ref role.Exp, LevelExps(1), a[2], int.MaxValue);
			role.Stamina += a[3];
			role.Honor += a[4];
			role.Fragment += a[6];
			role.FriendshipDot += a[7];
			GuildMember member = MemberOf(role);
			if (member != null) member.Contribution += a[8];
			role.ChargeCount += a[9];
			VipUp(role);
			List<int> props = new List<int>(Ints(Text(row, "props"))), pets = new List<int>(Ints(Text(row, "pets")));
			List<Item> given = new List<Item>();
			for (int i = 0; i + 1 < props.Count; i += 2) given.Add(Give(role, props[i], ItemKind(props[i]), props[i + 1]));
			Hero[] heroes = pets.ConvertAll(HeroNew).ToArray();
			role.Heroes.AddRange(heroes);
			if (w != null) PlayerState.WriteReward(w, a, props, pets);
			PushEventNumbers(role);
			PushItems(role, given);
			if (heroes.Length > 0) HeroPushHeroes(role, heroes);
		}

		/// <summary>
		/// The VIP level the role's charged diamonds and VIP exp reach (VipConfigTemplate DiamondNum).
		/// </summary>
		void VipUp(PlayerState role)
		{
			foreach (JsonElement row in server.Data.Rows("VipConfigTemplate").Values)
			{
				if (server.Data.Int(row, "DiamondNum", 0) <= role.ChargeCount) role.Vip = System.Math.Max(role.Vip, server.Data.Int(row, "level", 0));
			}
		}

		/// <summary>
		/// The day's cell of this month's sign-in calendar (SigninTemplate whose time is in the
		/// month): type, sid, amount, vip; null past its end.
		/// </summary>
		int[] SigninAward(int day)
		{
			System.DateTime now = Server.Now;
			foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("SigninTemplate"))
			{
				System.DateTime month = System.Convert.ToDateTime(Text(kv.Value, "time"));
				if (month.Year != now.Year || month.Month != now.Month) continue;
				string[] cells = Text(kv.Value, "awards").Split(';');
				return day < cells.Length ? Ints(cells[day]) : null;
			}
			return null;
		}

		/// <summary>
		/// A currency (1 gold, 3 diamonds; getFlaseSanguoItem type 1) given to the role.
		/// </summary>
		static void GiveCurrency(PlayerState role, int sid, int amount)
		{
			if (sid == 1) role.Gold += amount;
			else if (sid == 3) role.Diamond += amount;
		}

		/// <summary>
		/// The daily states push (4444 kind 5).
		/// </summary>
		void PushDaily(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(5).Byte(role.Daily.Count);
			foreach (KeyValuePair<int, int> kv in role.Daily) p.Short(kv.Key).Int(kv.Value);
			server.Broadcast(role, p.ToArray());
		}

		static int[] Ints(string text)
		{
			if (text.Length == 0) return new int[0];
			return System.Array.ConvertAll(text.Split(',', ';'), int.Parse);
		}

		static string Text(JsonElement row, string field)
		{
			JsonElement e;
			if (!row.TryGetProperty(field, out e)) return string.Empty;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}
	}
}
