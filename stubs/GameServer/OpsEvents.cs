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
		};

		/// <summary>
		/// The growth plan: its diamond price and its tiers (level reached, prize sid).
		/// </summary>
		const int GrowthPrice = 1000;
		static readonly int[] GrowthTiers = { 1, 707, 10, 708 };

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
					role.OnlineStart = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
					int hour = System.DateTime.Now.Hour;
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
				// RunActivityPanel's lists: the activities this stand-in does not run answer closed or empty.
				case 202100: // getAcitvityHideTime: sub, carnival close time
					w.Byte(sub).Str("2000-01-01 00:00:00");
					return OK;
				case 202142: // getPartActivityList: sub, no timed activities
					w.Byte(sub).Short(0);
					return OK;
				case 202120: // getContinueLoginList: sub, rewards, taken
					w.Byte(sub).Byte(0).Byte(0);
					return OK;
				case 202123: // getZhongZhiList
				case 202129: // requestGetSevenDayList
				case 202126: // getRacingList
				case 202125: // getRankingAwardList
				case 202133: // requestGetZCJBInfo
				case 202140: // getCGList
				case 202138: // getZXList
				case 202147: // getTodayCZ
				case 202149: // getAllCZ
				case 202151: // getAllXF
					w.Byte(sub).Bool(false);
					return OK;
				case 202153: // getCarnivalInfoList: sub, day, goals
					w.Byte(sub).Byte(0).Short(0);
					return OK;
				case 202143: // getFacebookGzAwardSID: sub, prize sid (0: off)
					w.Byte(sub).Int(0);
					return OK;
				case 202145: // getFacebookShareList: sub, shares, tiers, taken
					w.Byte(sub).Int(0).Byte(0).Byte(0);
					return OK;
			}
			return null;
		}

		/// <summary>
		/// Seconds left of the running online step; its clock starts at the first listing.
		/// </summary>
		static int OnlineLeft(PlayerState p)
		{
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
		/// counts the heroes led; the others are done once reported done (requestDoneAch).
		/// </summary>
		List<int[]> Achievements(PlayerState role)
		{
			List<int[]> list = new List<int[]>();
			foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows("AchievementTemplate"))
			{
				int count = server.Data.Int(kv.Value, "count", 0);
				bool heroes = server.Data.Int(kv.Value, "eventType", 0) == 700;
				int num = heroes ? role.Heroes.Count : role.DoneAchievements.Contains(kv.Key) ? count : 0;
				bool done = heroes ? num >= count : role.DoneAchievements.Contains(kv.Key);
				list.Add(new int[] { kv.Key, num, role.AchievementsClaimed.Contains(kv.Key) ? 2 : done ? 1 : 0 });
			}
			return list;
		}

		/// <summary>
		/// Gives a PrizeTemplate's gold (money) and diamonds (gold) to the role, writes them as the
		/// reply's reward and pushes the new numbers.
		/// </summary>
		void GivePrize(PlayerState role, int prizeSid, MsgWriter w)
		{
			JsonElement row;
			int gold = 0, diamond = 0;
			if (server.Data.Rows("PrizeTemplate").TryGetValue(prizeSid, out row))
			{
				gold = server.Data.Int(row, "money", 0);
				diamond = server.Data.Int(row, "gold", 0);
			}
			role.Gold += gold;
			role.Diamond += diamond;
			PlayerState.WriteReward(w, gold, diamond);
			PushEventNumbers(role);
		}

		/// <summary>
		/// The day's cell of this month's sign-in calendar (SigninTemplate whose time is in the
		/// month): type, sid, amount, vip; null past its end.
		/// </summary>
		int[] SigninAward(int day)
		{
			System.DateTime now = System.DateTime.Now;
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
