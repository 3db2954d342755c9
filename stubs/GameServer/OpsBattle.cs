// Stand-in game server: the requests of the battle ends (2011), chapter star gifts (2005/6), cut scenes, the guide. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_BATTLE_NO_STAGE = 71;

		int? Battle(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200502: // getZhandou starts a stage battle (answered by the city area): the stage the battle end reports on
				case 200504:
				{
					MsgReader q = r.Copy();
					role.BattleStage = q.Short();
					q.Long();
					role.BattleTeam = q.Byte();
					return null;
				}
				case 200506: // getStarGift(short chapter, byte stars) -> WorldPanel.OnStarGiftClicked: sub; the chapter's
				{            // gift for that many stars (WorldsTemplate.starGifts "stars,prize;..."), once
					int map = r.Short();
					int star = r.Byte();
					JsonElement world;
					if (!server.Data.Rows("WorldsTemplate").TryGetValue(map, out world)) return ERR_BATTLE_NO_STAGE;
					int prize = -1, gathered = 0;
					foreach (string gift in world.GetProperty("starGifts").ToString().Split(';'))
					{
						string[] kv = gift.Split(',');
						if (kv.Length == 2 && int.Parse(kv[0]) == star) prize = int.Parse(kv[1]);
					}
					foreach (string sid in world.GetProperty("checkpoints").ToString().Split(','))
					{
						StageState cp = role.GetStage(int.Parse(sid));
						if (cp != null) gathered += System.Array.FindAll(cp.Stars, x => x == 1).Length;
					}
					List<int> taken;
					if (!role.MapAwards.TryGetValue(map, out taken)) role.MapAwards[map] = taken = new List<int>();
					if (prize < 0 || gathered < star || taken.Contains(star)) return ERR_BATTLE_NO_STAGE;
					taken.Add(star);
					GivePrize(role, prize, null);
					w.Byte(sub);
					return OK;
				}
				case 201102 when ArenaFighting(role): // the arena's end has the hard stage's type: answered by the trials area
					return null;
				case 201101: // SanguoNetStage.battleEnd of a stage (type 1 normal, 2 hard): name, win, combo, seconds,
				case 201102: // byte n + n hp, aoyi, breaks -> Field.battleEndReturn: sub, win, [reward], the stage
				{
					r.Str();
					bool win = r.Bool();
					int combo = r.Int();
					int seconds = r.Int();
					int n = r.Byte();
					int fallen = 0;
					for (int i = 0; i < n; i++)
					{
						if (r.Int() < 0) fallen++;
					}
					StageState st = role.GetStage(role.BattleStage);
					if (st == null) return ERR_BATTLE_NO_STAGE;
					w.Byte(sub).Bool(win);
					if (win)
					{
						// The stage's gold (awarded through the win panel), stamina spent, stars by heroes kept.
						JsonElement row;
						server.Data.Rows("StageTemplate").TryGetValue(st.Sid, out row);
						int gold = row.ValueKind == JsonValueKind.Object ? 100 * server.Data.Int(row, "decrForce", 0) : 0;
						int force = row.ValueKind == JsonValueKind.Object ? server.Data.Int(row, "decrForce", 0) : 0;
						role.Gold += gold;
						role.Stamina = System.Math.Max(0, role.Stamina - force);
						List<int> drops = new List<int>();
						int exp = PayStage(role, StageRow(st.Sid), role.BattleTeam, 1, drops);
						PushCityNumbers(role); // the city shows the new gold, exp and stamina
						st.Played = true;
						st.Attacks++;
						// Stars are slots set to 1 (SanguoStage.getStageStar, BattleWinPanel), one per hero kept up to 3.
						int stars = System.Math.Max(1, 3 - fallen);
						for (int i = 0; i < stars; i++) st.Stars[i] = 1;
						if (st.Combo < combo) st.Combo = combo;
						if (st.Time == 0 || seconds < st.Time) st.Time = seconds;
						// A won stage opens the next one and its elite stage, as SanguoPlayer.updateStage does on the client.
						int next = row.ValueKind == JsonValueKind.Object ? server.Data.Int(row, "nextSid", -1) : -1;
						foreach (int open in new[] { next, EliteStage(st.Sid) })
						{
							if (open > 0 && role.GetStage(open) == null && server.Data.Rows("StageTemplate").ContainsKey(open)) role.Stages.Add(new StageState { Sid = open });
						}
						PlayerState.WriteReward(w, new int[] { gold, 0, exp }, drops);
					}
					role.WriteRankedStage(w, st, server.Accounts.Values);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// Pays a stage won times over: the role and each hero of the team 10 exp a run for each stamina the stage costs
		/// (levels along PlayerTemplate 1 and 2, a hero up to the role's level) and one of each item its showAward lists
		/// (type, sid pairs; type 1 sids up to 9 are currencies, not items) a run, put into the bag. Pushes the heroes and
		/// items; returns the exp of one run and fills drops with the items of one run (sid, count pairs).
		/// </summary>
		int PayStage(PlayerState role, JsonElement row, int team, int times, List<int> drops)
		{
			int exp = 10 * server.Data.Int(row, "decrForce", 0);
			AddExp(ref role.Level, ref role.Exp, LevelExps(1), exp * times, int.MaxValue);
			List<Hero> heroes = role.Heroes.FindAll(h => team < role.Teams.Count && role.Teams[team].Contains(h.Id));
			foreach (Hero h in heroes) AddExp(ref h.Level, ref h.Exp, LevelExps(2), exp * times, role.Level);
			if (heroes.Count > 0) HeroPushHeroes(role, heroes.ToArray());
			int[] award = Ints(row, "showAward");
			List<Item> given = new List<Item>();
			for (int i = 0; i + 1 < award.Length; i += 2)
			{
				if (award[i] == 1 && award[i + 1] <= 9) continue;
				given.Add(Give(role, award[i + 1], ItemKind(award[i + 1]), times));
				drops.Add(award[i + 1]);
				drops.Add(1);
			}
			PushItems(role, given);
			return exp;
		}

		/// <summary>
		/// The elite stage a normal stage opens: the checkpoint at the same place of the elite chapter
		/// (citytype 2) of the same rank as the stage's normal chapter (citytype 1); -1 without one.
		/// </summary>
		int EliteStage(int sid)
		{
			List<string[]> normal = new List<string[]>(), elite = new List<string[]>();
			foreach (JsonElement world in server.Data.Rows("WorldsTemplate").Values)
			{
				int type = server.Data.Int(world, "citytype", 0);
				if (type == 1 || type == 2) (type == 1 ? normal : elite).Add(world.GetProperty("checkpoints").ToString().Split(','));
			}
			for (int k = 0; k < normal.Count && k < elite.Count; k++)
			{
				int i = System.Array.IndexOf(normal[k], sid.ToString());
				if (i >= 0) return i < elite[k].Length ? int.Parse(elite[k][i]) : -1;
			}
			return -1;
		}
	}
}
