// Stand-in game server: the requests of the heroes, skills, teams, decompose and synthesize. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these. What a reply does not
// carry reaches the client as pushes (port 4444, SanguoPlayer.boardcastHandler) sent before the
// reply: kind 1 the numbers, kind 2 changed items, kind 3 changed heroes, kind 4 removed ids,
// kind 5 daily states.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_HERO = 31;
		public const int ERR_HERO_COST = 32;
		public const int ERR_HERO_MAX = 33;

		/// <summary>
		/// DailyState.SKILL_EXP_BUY_COUNT: skill point purchases today.
		/// </summary>
		const int HeroSkillBuyKey = 25;
		const int HeroSkillDotsBought = 10;

		/// <summary>
		/// What the hero screens need on a new role: the role at level 10 (heroes level up to the
		/// role's level), a second hero out of the team, fragments to make the third hero and to
		/// raise stars, exp books, awakening stones, skill points and material to synthesize.
		/// Sids in the heroes' range (300-399) except the exp books, whose sids the client names.
		/// </summary>
		public static void GiveHeroStart(PlayerState p, GameData data)
		{
			p.Level = Math.Max(p.Level, 10);
			p.SkillDot = 1;
			Hero second = new Hero { Sid = 2, Id = PlayerState.NewId(), Level = 10 };
			JsonElement row;
			if (data.Rows("HeroTemplate").TryGetValue(2, out row))
			{
				foreach (string f in new string[] { "skillsid1", "skillsid2", "skillsid3" })
				{
					int skill = data.Int(row, f, -1);
					if (skill > 0) second.Skills.Add(new int[] { skill, 1 });
				}
			}
			p.Heroes.Add(second);
			p.Items.Add(new Item { Sid = 301, Id = PlayerState.NewId(), Num = 25, RawType = 5 });
			p.Items.Add(new Item { Sid = 303, Id = PlayerState.NewId(), Num = 10, RawType = 5 });
			p.Items.Add(new Item { Sid = 23000, Id = PlayerState.NewId(), Num = 5, RawType = 7 });
			p.Items.Add(new Item { Sid = 23001, Id = PlayerState.NewId(), Num = 2, RawType = 7 });
			p.Items.Add(new Item { Sid = 311, Id = PlayerState.NewId(), Num = 5, RawType = 1 });
			p.Items.Add(new Item { Sid = 312, Id = PlayerState.NewId(), Num = 3, RawType = 1 });
			p.Items.Add(new Item { Sid = 313, Id = PlayerState.NewId(), Num = 10, RawType = 1 });
		}

		int? Heroes(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200006: // SanguoNetGetHeroBag.getCompHero(long fragment id) -> RENRELIOHeroBagPanel.returnUserConsumeHeroF: sub
					return HeroCompose(role, sub, r.Long(), w);
				case 200007: // setHeroEquipShortcut(hero, byte n, n equipment ids) -> status only (the client dresses the hero)
				{
					Hero h = FindHero(role, r.Long());
					int n = r.Byte();
					List<long> ids = new List<long>();
					for (int i = 0; i < n; i++) ids.Add(r.Long());
					if (h == null) return ERR_HERO;
					foreach (long id in ids)
					{
						Item e = FindItem(role, id);
						if (e == null || e.RawType != 3) return ERR_HERO;
						int pos = HeroEquipPosition(e.Sid);
						if (pos < 0 || pos >= h.Equip.Length) return ERR_HERO;
						foreach (Hero other in role.Heroes)
						{
							for (int i = 0; i < other.Equip.Length; i++) if (other.Equip[i] == e) other.Equip[i] = null;
						}
						h.Equip[pos] = e;
					}
					return OK;
				}
				case 200010: // unsetHeroEquipShortcut(hero) -> status only: every slot but 4 emptied
				{
					Hero h = FindHero(role, r.Long());
					if (h == null) return ERR_HERO;
					for (int i = 0; i < h.Equip.Length; i++) if (i != 4) h.Equip[i] = null;
					return OK;
				}
				case 200811: // SanguoNetFormations.setCaptain(long hero) -> HeroFunctionWidget.returnSetCaptain: sub
				{
					Hero h = FindHero(role, r.Long());
					if (h == null) return ERR_HERO;
					role.CaptainId = h.Id;
					w.Byte(sub);
					return OK;
				}
				case 200011: // setHeroUplvl(hero, short book sid, int count) -> UpLvlWidget.returnHeroUplvl: sub (hero and books pushed)
					return HeroLevelUp(role, sub, r.Long(), r.Short(), r.Int(), w);
				case 200005: // setHeroUpStar(hero) -> UpStarWidget.returnUpstar: sub, int new star
					return HeroStarUp(role, sub, r.Long(), w);
				case 200002: // wakeHero(hero) -> UpWakePanel.returnUpwake: status, byte
					return HeroAwaken(role, sub, r.Long(), w);
				case 200013: // getUpSkillLevel(hero, byte skill index) -> HeroSkillPrefab.returnUpSkill: byte, int new level
					return HeroSkillUp(role, sub, r.Long(), r.Byte(), w);
				case 200414: // SanguoNetShop.getBuySkill -> HeroSkillPanel.returnBuySkill: sub
				{
					int bought;
					role.Daily.TryGetValue(HeroSkillBuyKey, out bought);
					int cost = 50 * (1 << (bought / 2));
					if (role.Diamond < cost) return ERR_HERO_COST;
					role.Diamond -= cost;
					role.SkillDot += HeroSkillDotsBought;
					role.Daily[HeroSkillBuyKey] = bought + 1;
					HeroPushNumbers(role);
					server.Broadcast(role, new MsgWriter().Short(5).Byte(1).Short(HeroSkillBuyKey).Int(bought + 1).ToArray());
					w.Byte(sub);
					return OK;
				}
				case 200801: // setFormationsInit(byte team, byte n, n hero ids, bool helpers) -> status only
				{
					int team = r.Byte();
					int n = r.Byte();
					List<long> ids = new List<long>();
					for (int i = 0; i < n; i++) ids.Add(r.Long());
					bool helpers = r.Bool();
					if (team == 255) team = role.Teams.Count - 1; // -1: the arena team, kept last
					if (team >= role.Teams.Count) return ERR_HERO;
					foreach (long id in ids) if (id > 0 && FindHero(role, id) == null) return ERR_HERO;
					// Slots stay in place; trailing empty ones (-1) are not kept.
					while (ids.Count > 0 && ids[ids.Count - 1] <= 0) ids.RemoveAt(ids.Count - 1);
					if (helpers) role.Helpers[team] = ids;
					else role.Teams[team] = ids;
					return OK;
				}
				case 200812: // getChangeName(byte team, name) -> ChangeTeamName.returnChangeName: status only
				{
					int team = r.Byte();
					string name = r.Str().Trim();
					if (team >= role.TeamNames.Count || name.Length == 0) return ERR_HERO;
					role.TeamNames[team] = name;
					return OK;
				}
				case 200004: // setHeroFenjie(int n, n hero ids) -> FenjiePanel.returnEquipFenjie: sub, reward
				case 200208: // SanguoNetQianghua.getFenjie(int n, n equipment ids): the same reply
				{
					int n = r.Int();
					List<long> ids = new List<long>();
					for (int i = 0; i < n; i++) ids.Add(r.Long());
					return port == 2000 ? HeroDecompose(role, sub, ids, w) : HeroDecomposeEquip(role, sub, ids, w);
				}
				case 200104: // SanguoNetEquipBag.requestHeCheng(short material, short times) -> HeChengItemStatue.HandleMsgAfterHecheng: sub
					return HeroSynthesize(role, sub, r.Short(), r.Short(), w);
			}
			return null;
		}

		static int HeroCount(PlayerState role, int sid)
		{
			int n = 0;
			foreach (Item it in role.Items) if (it.Sid == sid) n += it.Num;
			return n;
		}

		/// <summary>
		/// Takes n of item sid from its stacks; the changed stacks (at 0 they leave the bag).
		/// </summary>
		static List<Item> HeroTake(PlayerState role, int sid, int n)
		{
			List<Item> changed = new List<Item>();
			foreach (Item it in role.Items.Where(x => x.Sid == sid).ToList())
			{
				if (n <= 0) break;
				int take = Math.Min(n, it.Num);
				it.Num -= take;
				n -= take;
				changed.Add(it);
				if (it.Num <= 0) role.Items.Remove(it);
			}
			return changed;
		}

		/// <summary>
		/// Adds n of item sid to its stack (a new stack when there is none).
		/// </summary>
		static Item HeroGive(PlayerState role, int sid, int rawType, int n)
		{
			Item stack = role.Items.FirstOrDefault(x => x.Sid == sid && x.RawType != 3);
			if (stack == null)
			{
				stack = new Item { Sid = sid, Id = PlayerState.NewId(), Num = 0, RawType = rawType };
				role.Items.Add(stack);
			}
			stack.Num += n;
			return stack;
		}

		JsonElement? HeroRow(string table, int sid)
		{
			JsonElement row;
			return server.Data.Rows(table).TryGetValue(sid, out row) ? row : (JsonElement?)null;
		}

		int HeroInt(string table, int sid, string field, int def)
		{
			JsonElement? row = HeroRow(table, sid);
			return row.HasValue ? server.Data.Int(row.Value, field, def) : def;
		}

		/// <summary>
		/// A list cell of a template row: rows split by ';', values by ','.
		/// </summary>
		int[][] HeroTable(string table, int sid, string field)
		{
			JsonElement? row = HeroRow(table, sid);
			JsonElement e;
			if (!row.HasValue || !row.Value.TryGetProperty(field, out e)) return new int[0][];
			string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (string.IsNullOrEmpty(text)) return new int[0][];
			return text.Split(';').Where(x => x.Length > 0).Select(x => x.Split(',').Select(v => int.Parse(v.Trim())).ToArray()).ToArray();
		}

		int HeroEquipPosition(int sid)
		{
			return HeroInt("EquipTemplate", sid, "position", -1);
		}

		void HeroPushNumbers(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		void HeroPushItems(PlayerState role, IList<Item> changed)
		{
			if (changed.Count == 0) return;
			MsgWriter p = new MsgWriter().Short(2).Short(changed.Count);
			foreach (Item it in changed) PlayerState.WriteItem(p, it);
			server.Broadcast(role, p.ToArray());
		}

		void HeroPushHeroes(PlayerState role, params Hero[] heroes)
		{
			MsgWriter p = new MsgWriter().Short(3).Short(heroes.Length);
			foreach (Hero h in heroes) PlayerState.WriteHero(p, h);
			server.Broadcast(role, p.ToArray());
		}

		void HeroPushRemoved(PlayerState role, IList<long> ids)
		{
			MsgWriter p = new MsgWriter().Short(4).Short(ids.Count);
			foreach (long id in ids) p.Long(id);
			server.Broadcast(role, p.ToArray());
		}

		/// <summary>
		/// A new hero of a sid at level 1, its template's star and skills at level 1.
		/// </summary>
		Hero HeroNew(int sid)
		{
			Hero h = new Hero { Sid = sid, Id = PlayerState.NewId() };
			JsonElement? row = HeroRow("HeroTemplate", sid);
			if (row.HasValue)
			{
				h.Star = Math.Max(1, server.Data.Int(row.Value, "star", 1));
				foreach (string f in new string[] { "skillsid1", "skillsid2", "skillsid3" })
				{
					int skill = server.Data.Int(row.Value, f, -1);
					if (skill > 0) h.Skills.Add(new int[] { skill, 1 });
				}
			}
			return h;
		}

		/// <summary>
		/// Fragments (PetFragmentTemplate fuseNum of them) make the hero fusePetSid.
		/// </summary>
		int HeroCompose(PlayerState role, int sub, long fragmentId, MsgWriter w)
		{
			Item frag = FindItem(role, fragmentId);
			if (frag == null) return ERR_HERO;
			int need = HeroInt("PetFragmentTemplate", frag.Sid, "fuseNum", 0);
			int sid = HeroInt("PetFragmentTemplate", frag.Sid, "fusePetSid", -1);
			if (sid <= 0 || need <= 0) return ERR_HERO;
			if (HeroCount(role, frag.Sid) < need) return ERR_HERO_COST;
			if (role.Heroes.Any(h => h.Sid == sid)) return ERR_HERO;
			List<Item> changed = HeroTake(role, frag.Sid, need);
			Hero made = HeroNew(sid);
			role.Heroes.Add(made);
			HeroPushItems(role, changed);
			HeroPushHeroes(role, made);
			w.Byte(sub);
			return OK;
		}

		/// <summary>
		/// Exp books (ExpMaterialTemplate value each) raise the hero's exp along PlayerTemplate 2
		/// (exp per level); the hero stops at the role's level and the rest is lost.
		/// </summary>
		int HeroLevelUp(PlayerState role, int sub, long heroId, int bookSid, int count, MsgWriter w)
		{
			Hero h = FindHero(role, heroId);
			if (h == null || count <= 0) return ERR_HERO;
			if (h.Level >= role.Level) return ERR_HERO_MAX;
			if (HeroCount(role, bookSid) < count) return ERR_HERO_COST;
			List<Item> changed = HeroTake(role, bookSid, count);
			AddExp(ref h.Level, ref h.Exp, LevelExps(2), count * HeroInt("ExpMaterialTemplate", bookSid, "value", 0), role.Level);
			HeroPushItems(role, changed);
			HeroPushHeroes(role, h);
			w.Byte(sub);
			return OK;
		}

		/// <summary>
		/// The exp each level needs (a PlayerTemplate row: 1 the role's, 2 the heroes').
		/// </summary>
		int[] LevelExps(int sid)
		{
			int[][] levels = HeroTable("PlayerTemplate", sid, "levelUpExps");
			return levels.Length > 0 ? levels[0] : new int[0];
		}

		/// <summary>
		/// Raises a level and its exp by add along needs (the exp of each level), up to the level cap; the rest is lost.
		/// </summary>
		static void AddExp(ref int level, ref int exp, int[] needs, int add, int cap)
		{
			while (add > 0 && level < cap && level - 1 < needs.Length)
			{
				int need = needs[level - 1] - exp;
				if (add < need)
				{
					exp += add;
					return;
				}
				add -= need;
				exp = 0;
				level++;
			}
		}

		/// <summary>
		/// One star more for the hero's fragments and gold: UpStarTemplate of the hero's quality,
		/// the row of its star (fragments, gold).
		/// </summary>
		int HeroStarUp(PlayerState role, int sub, long heroId, MsgWriter w)
		{
			Hero h = FindHero(role, heroId);
			if (h == null) return ERR_HERO;
			if (h.Star >= 10) return ERR_HERO_MAX;
			int quality = HeroInt("HeroTemplate", h.Sid, "quality", 1);
			int stone = HeroInt("HeroTemplate", h.Sid, "stoneSid", -1);
			int[][] rows = HeroTable("UpStarTemplate", quality, "upStarStr");
			if (h.Star >= rows.Length) return ERR_HERO_MAX;
			int frags = rows[h.Star][0], gold = rows[h.Star][1];
			if (HeroCount(role, stone) < frags || role.Gold < gold) return ERR_HERO_COST;
			List<Item> changed = HeroTake(role, stone, frags);
			role.Gold -= gold;
			h.Star++;
			HeroPushNumbers(role);
			HeroPushItems(role, changed);
			w.Byte(sub).Int(h.Star);
			return OK;
		}

		/// <summary>
		/// The next awakening takes the row of HeroTemplate.wakeConsumeSidNumbers for the
		/// awakenings done (item, count, item, count). The client raises its count itself.
		/// </summary>
		int HeroAwaken(PlayerState role, int sub, long heroId, MsgWriter w)
		{
			Hero h = FindHero(role, heroId);
			if (h == null) return ERR_HERO;
			int[][] rows = HeroTable("HeroTemplate", h.Sid, "wakeConsumeSidNumbers");
			if (h.Awaken >= rows.Length) return ERR_HERO_MAX;
			int[] cost = rows[h.Awaken];
			if (HeroCount(role, cost[0]) < cost[1] || HeroCount(role, cost[2]) < cost[3]) return ERR_HERO_COST;
			List<Item> changed = HeroTake(role, cost[0], cost[1]);
			changed.AddRange(HeroTake(role, cost[2], cost[3]));
			h.Awaken++;
			HeroPushItems(role, changed);
			w.Byte(sub);
			return OK;
		}

		/// <summary>
		/// The skill at that index of HeroTemplate.skillSids one level up (not past the hero's
		/// level) for a skill point and the gold of its cost row (skillmoneySids: a PlayerTemplate
		/// whose list is indexed by the skill's level).
		/// </summary>
		int HeroSkillUp(PlayerState role, int sub, long heroId, int index, MsgWriter w)
		{
			Hero h = FindHero(role, heroId);
			if (h == null) return ERR_HERO;
			int[][] sids = HeroTable("HeroTemplate", h.Sid, "skillSids");
			int[][] money = HeroTable("HeroTemplate", h.Sid, "skillmoneySids");
			if (sids.Length == 0 || index >= sids[0].Length || money.Length == 0 || index >= money[0].Length) return ERR_HERO;
			int skill = sids[0][index];
			int[] entry = h.Skills.FirstOrDefault(x => x[0] == skill);
			if (entry == null)
			{
				entry = new int[] { skill, 1 };
				h.Skills.Add(entry);
			}
			if (entry[1] >= h.Level) return ERR_HERO_MAX;
			int[][] costs = HeroTable("PlayerTemplate", money[0][index], "levelUpExps");
			if (costs.Length == 0 || entry[1] >= costs[0].Length) return ERR_HERO_MAX;
			int gold = costs[0][entry[1]];
			if (role.SkillDot <= 0 || role.Gold < gold) return ERR_HERO_COST;
			role.SkillDot--;
			role.Gold -= gold;
			entry[1]++;
			HeroPushNumbers(role);
			w.Byte(sub).Int(entry[1]);
			return OK;
		}

		/// <summary>
		/// Heroes out of every team, not the captain and wearing nothing are broken down for what
		/// FenjiePanel's preview lists (those the data holds): gold (1000 a quality step), an
		/// awakening stone (111) a star and an exp book (23001) a level.
		/// </summary>
		int HeroDecompose(PlayerState role, int sub, List<long> ids, MsgWriter w)
		{
			int gold = 0;
			Dictionary<int, int> items = new Dictionary<int, int> { { 111, 0 }, { 23001, 0 } };
			List<Hero> gone = new List<Hero>();
			foreach (long id in ids)
			{
				Hero h = FindHero(role, id);
				if (h == null || h.Id == role.CaptainId || role.Teams.Any(t => t.Contains(id)) || h.Equip.Any(e => e != null)) return ERR_HERO;
				gone.Add(h);
				gold += 1000 * HeroInt("HeroTemplate", h.Sid, "quality", 1);
				items[111] += h.Star;
				items[23001] += h.Level;
			}
			foreach (Hero h in gone) role.Heroes.Remove(h);
			HeroPayDecompose(role, sub, ids, gold, items, w);
			return OK;
		}

		/// <summary>
		/// Equipment nobody wears is broken down for what the preview lists (those the data holds):
		/// its sell price in gold and an enchant stone (105), one more each enhance level.
		/// </summary>
		int HeroDecomposeEquip(PlayerState role, int sub, List<long> ids, MsgWriter w)
		{
			int gold = 0;
			Dictionary<int, int> items = new Dictionary<int, int> { { 110, 0 }, { 105, 0 } };
			List<Item> gone = new List<Item>();
			foreach (long id in ids)
			{
				Item e = FindItem(role, id);
				if (e == null || e.RawType != 3 || role.Heroes.Any(h => h.Equip.Contains(e))) return ERR_HERO;
				gone.Add(e);
				gold += HeroInt("EquipTemplate", e.Sid, "sellPrice", 0);
				items[105] += e.Level + 1;
			}
			foreach (Item e in gone) role.Items.Remove(e);
			HeroPayDecompose(role, sub, ids, gold, items, w);
			return OK;
		}

		/// <summary>
		/// Pays the gold and the items (by sid) the data holds; the reply: sub, the reward.
		/// </summary>
		void HeroPayDecompose(PlayerState role, int sub, List<long> ids, int gold, Dictionary<int, int> items, MsgWriter w)
		{
			role.Gold += gold;
			List<Item> changed = new List<Item>();
			List<int> paid = new List<int>();
			foreach (KeyValuePair<int, int> kv in items)
			{
				int kind = server.Data.Rows("MaterialTemplate").ContainsKey(kv.Key) ? 1 : server.Data.Rows("ExpMaterialTemplate").ContainsKey(kv.Key) ? 7 : 0;
				if (kind == 0 || kv.Value <= 0) continue;
				changed.Add(Give(role, kv.Key, kind, kv.Value));
				paid.Add(kv.Key);
				paid.Add(kv.Value);
			}
			HeroPushNumbers(role);
			HeroPushRemoved(role, ids);
			PushItems(role, changed);
			w.Byte(sub);
			PlayerState.WriteReward(w, gold, 0, paid);
		}

		/// <summary>
		/// The recipes of PlayerTemplate 3000 (material, product, count): times x count of the
		/// material make times x the product.
		/// </summary>
		int HeroSynthesize(PlayerState role, int sub, int material, int times, MsgWriter w)
		{
			int[] recipe = HeroTable("PlayerTemplate", 3000, "levelUpExps").FirstOrDefault(x => x.Length == 3 && x[0] == material);
			if (recipe == null || times <= 0) return ERR_HERO;
			if (HeroCount(role, material) < recipe[2] * times) return ERR_HERO_COST;
			List<Item> changed = HeroTake(role, material, recipe[2] * times);
			Item made = role.Items.FirstOrDefault(x => x.Sid == recipe[1]);
			changed.Add(HeroGive(role, recipe[1], made != null ? made.RawType : HeroRawType(recipe[1]), times));
			HeroPushItems(role, changed);
			w.Byte(sub);
			return OK;
		}

		/// <summary>
		/// The client's item kind of a sid, from the table that holds it.
		/// </summary>
		int HeroRawType(int sid)
		{
			string[] tables = { "MaterialTemplate", "GemTemplate", "EquipTemplate", "GiftTemplate", "PetFragmentTemplate", "EquipFragmentTemplate", "ExpMaterialTemplate" };
			for (int i = 0; i < tables.Length; i++) if (HeroRow(tables[i], sid).HasValue) return i + 1;
			return 1;
		}
	}
}
