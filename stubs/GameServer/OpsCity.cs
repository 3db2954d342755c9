// Stand-in game server: the requests of the main city, feature unlocks, profile, gold and stamina, campaign stages, settings. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		/// <summary>
		/// Status codes of the city's refusals.
		/// </summary>
		public const int ERR_CITY_DIAMOND = 30;
		public const int ERR_CITY_STAGE = 31;
		public const int ERR_CITY_STAMINA = 32;

		int? City(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200410: // SanguoNetShop.requestBuyGold -> UiGoldAdd.retunBuyGold: sub, gold, crit multiple
				{
					int cost = DoublingCost(20, role.GoldBuys);
					if (role.Diamond < cost) return ERR_CITY_DIAMOND;
					int gold = role.Level * 312 + 31200;
					role.Diamond -= cost;
					role.Gold += gold;
					role.GoldBuys++;
					PushCityNumbers(role);
					w.Byte(sub).Int(gold).Byte(1);
					return OK;
				}
				case 200406: // requestBuyTili -> UiTiliAdd.retunBuyTili: sub; 50 stamina
				{
					int cost = DoublingCost(50, role.TiliBuys);
					if (role.Diamond < cost) return ERR_CITY_DIAMOND;
					role.Diamond -= cost;
					role.Stamina += 50;
					role.TiliBuys++;
					PushCityNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 201803: // SanguoNetAchievement.requestDoneAch(short sid): status only
				{
					int sid = r.Short();
					if (!role.DoneAchievements.Contains(sid)) role.DoneAchievements.Add(sid);
					return OK;
				}
				case 200502: // SanguoNetStage.getZhandou (first try 2, retry/next 4): sid, helper, team
				case 200504: // -> StageDetail/HaoyouPopup.readBattleMessage: sub, the invasion flag (WriteStageInvasion), the reward; retry/next
				             // -> BattleUIRoot.retryReturn: sub, the reward (no invasion flag)
				{
					int sid = r.Short();
					r.Long();
					r.Byte();
					StageState st = role.GetStage(sid);
					if (st == null) return ERR_CITY_STAGE;
					JsonElement row = StageRow(sid);
					if (role.Stamina < server.Data.Int(row, "decrForce", 0)) return ERR_CITY_STAMINA;
					w.Byte(sub);
					if (sub == 2 && WriteStageInvasion(role, w)) return OK;
					w.Bool(true);
					PlayerState.WriteReward(w, StageGold(row), 0);
					return OK;
				}
				case 200505: // getHelperList -> StageDetail.helperreturn: sub, byte n, n ReadHelper
				{
					List<PlayerState> helpers = Helpers(role);
					w.Byte(sub).Byte(helpers.Count);
					foreach (PlayerState p in helpers)
					{
						Hero captain = Captain(p);
						w.Long(p.Id).Str(p.Nickname).Int(captain.Sid).Int(captain.Level).Short(captain.Sid).Long(captain.Id).Short(p.Level);
					}
					return OK;
				}
				case 200815: // getHelperInfo(long player id) -> HaoyouPopup.helperinfoReturn: sub, the helper's hero
				{
					long id = r.Long();
					PlayerState helper = Helpers(role).Find(p => p.Id == id);
					if (helper == null) return ERR_CITY_STAGE;
					w.Byte(sub);
					PlayerState.WriteHero(w, Captain(helper));
					return OK;
				}
				case 200503: // getErgodic(sid, count, team) -> StageDetail.returnSaodang: sub, n runs with rewards, the invasion (WriteSweepInvasion)
				{
					int sid = r.Short();
					int count = r.Short();
					int team = r.Byte();
					StageState st = role.GetStage(sid);
					if (st == null || count <= 0 || Stars(st) < 3) return ERR_CITY_STAGE;
					JsonElement row = StageRow(sid);
					int force = server.Data.Int(row, "decrForce", 0);
					int max = server.Data.Int(row, "maxCount", -1);
					if (max >= 0 && st.Attacks + count > max) return ERR_CITY_STAGE;
					if (role.Stamina < force * count) return ERR_CITY_STAMINA;
					int gold = StageGold(row);
					role.Stamina -= force * count;
					role.Gold += gold * count;
					st.Attacks += count;
					List<int> drops = new List<int>();
					int exp = PayStage(role, row, team, count, drops);
					PushCityNumbers(role);
					w.Byte(sub).Byte(count);
					for (int i = 0; i < count; i++)
					{
						w.Bool(true);
						PlayerState.WriteReward(w, new int[] { gold, 0, exp }, drops);
					}
					WriteSweepInvasion(role, w);
					return OK;
				}
				case 200508: // getStageRank(sid) -> StageRankPanel.returnStageRank: sub, the stage with its ranks
				{
					int sid = r.Short();
					StageState st = role.GetStage(sid);
					if (st == null) return ERR_CITY_STAGE;
					w.Byte(sub);
					role.WriteRankedStage(w, st, server.Accounts.Values);
					return OK;
				}
				case 200509: // getStageReset(sid) -> StageDetail.returnBuy: sub; attacks cleared for diamonds
				{
					int sid = r.Short();
					StageState st = role.GetStage(sid);
					if (st == null) return ERR_CITY_STAGE;
					int cost = DoublingCost(50, st.Resets);
					if (role.Diamond < cost) return ERR_CITY_DIAMOND;
					role.Diamond -= cost;
					st.Resets++;
					st.Attacks = 0;
					PushCityNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 200507: // getBossGift(sid) -> Stage2DPrefab.returnBossGift: the chest of a cleared boss stage
				{
					int sid = r.Short();
					StageState st = role.GetStage(sid);
					JsonElement row = StageRow(sid);
					if (st == null || st.BossGift || Stars(st) == 0 || server.Data.Int(row, "bossGiftSid", 0) <= 0) return ERR_CITY_STAGE;
					st.BossGift = true;
					GivePrize(role, server.Data.Int(row, "bossGiftSid", 0), null);
					w.Byte(sub);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// The numbers push (4444 kind 1) after gold, diamonds or stamina changed.
		/// </summary>
		void PushCityNumbers(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		/// <summary>
		/// A price that doubles every two buys (SanguoPlayer.doublingCost).
		/// </summary>
		static int DoublingCost(int basePrice, int bought)
		{
			return basePrice * (1 << (bought / 2));
		}

		JsonElement StageRow(int sid)
		{
			JsonElement row;
			if (!server.Data.Rows("StageTemplate").TryGetValue(sid, out row)) row = JsonDocument.Parse("{}").RootElement;
			return row;
		}

		/// <summary>
		/// Gold a stage gives per run: 100 for each stamina it costs.
		/// </summary>
		int StageGold(JsonElement row)
		{
			return 100 * Math.Max(1, server.Data.Int(row, "decrForce", 1));
		}

		static int Stars(StageState st)
		{
			int n = 0;
			foreach (int star in st.Stars) n += star;
			return n;
		}

		static Hero Captain(PlayerState p)
		{
			return p.Heroes.Find(h => h.Id == p.CaptainId) ?? p.Heroes[0];
		}

		/// <summary>
		/// The helpers offered before a stage: up to five other roles with heroes.
		/// </summary>
		List<PlayerState> Helpers(PlayerState role)
		{
			List<PlayerState> list = new List<PlayerState>();
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role != role && a.Role.Heroes.Count > 0 && list.Count < 5) list.Add(a.Role);
			}
			list.Sort((a, b) => a.Id.CompareTo(b.Id));
			return list;
		}
	}
}
