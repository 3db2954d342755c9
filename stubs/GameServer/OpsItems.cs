// Stand-in game server: the requests of the inventory, blacksmith, gems. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these. Bag changes that a
// reply does not carry reach the client as pushes (port 4444, SanguoPlayer.boardcastHandler):
// kind 1 the numbers, kind 2 changed items, kind 4 removed ids; they are sent before the reply.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Ops
	{
		public const int ERR_NO_ITEM = 41;
		public const int ERR_NO_GOLD = 42;
		public const int ERR_NO_DIAMOND = 43;
		public const int ERR_NOT_ENOUGH = 44;
		public const int ERR_MAX_LEVEL = 45;

		/// <summary>
		/// The starting stock of a new role: a gift to open, two pieces of equipment (one with
		/// two gem sockets and random attributes), a treasure and its food, a gem stack, enchant
		/// and reroll stones, equipment fragments and a protection token from plunder. Sids are in the items' range (400-499)
		/// except the stones and the token, whose sids the client names (105, 107, 106).
		/// </summary>
		public static void GiveStartItems(PlayerState p, GameData data)
		{
			p.Items.Add(new Item { Sid = 410, Id = PlayerState.NewId(), Num = 3, RawType = 4 });
			p.Items.Add(new Item { Sid = 401, Id = PlayerState.NewId(), RawType = 3, Level = 0 });
			p.Items.Add(new Item { Sid = 402, Id = PlayerState.NewId(), RawType = 3, Level = 0, Gems = new Item[2],
				Attrs = new List<int[]> { new int[] { 1, 20 }, new int[] { 2, 10 } } });
			p.Items.Add(new Item { Sid = 404, Id = PlayerState.NewId(), RawType = 3, Level = 0 });
			p.Items.Add(new Item { Sid = 405, Id = PlayerState.NewId(), RawType = 3, Level = 0 });
			p.Items.Add(new Item { Sid = 420, Id = PlayerState.NewId(), Num = 6, RawType = 2 });
			p.Items.Add(new Item { Sid = 105, Id = PlayerState.NewId(), Num = 10, RawType = 1 });
			p.Items.Add(new Item { Sid = 107, Id = PlayerState.NewId(), Num = 10, RawType = 1 });
			p.Items.Add(new Item { Sid = 430, Id = PlayerState.NewId(), Num = 5, RawType = 6 });
			p.Items.Add(new Item { Sid = 106, Id = PlayerState.NewId(), Num = 1, RawType = 1 });
		}

		int? Items(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200102: // SanguoNetEquipBag.useItem(long hero, short sid, short num) -> returnUseItem
					return UseItem(role, sub, r, w);
				case 200103: // getSellItem(int n, n longs) -> returnUseItemSell: sub, gold gained
					return SellItems(role, sub, r, w);
				case 200207: // SanguoNetQianghua.getCompEquip(long fragment id, int num) -> returnUserConsumeEquipF: sub
					return ComposeEquip(role, sub, r, w);
				case 200008: // SanguoNetGetHeroBag.setHeroEquip(hero, equip, old hero) -> status only
					return Wear(role, r);
				case 200009: // unequip(hero, int position) -> status only
				{
					Hero h = FindHero(role, r.Long());
					int pos = r.Int();
					if (h == null || pos < 0 || pos >= h.Equip.Length) return ERR_NO_ITEM;
					h.Equip[pos] = null;
					return OK;
				}
				case 200201: // getQianghua(hero, equip) -> EquipUpgradeWidget.returnQianghua: sub, the equipment
				case 200202: // getAutoQianghua: the same, levels while gold lasts
					return Enhance(role, sub, r, w);
				case 200210: // getQianghuaSP(hero, equip, byte n, n longs) -> NewIntensifyPanel.returnIntensify: sub, level, exp
					return EnhanceWithFood(role, sub, r, w);
				case 200209: // requestFuMo(hero, equip, byte n, n shorts) -> HandleMsgOnFuMoReturn: sub, byte n, (short, int)
				case 200211: // requestXiLian: the same layout -> HandleMsgOnXiLianReturn
					return Reroll(role, sub, r, w);
				case 200212: // SaveXiLian(hero, equip) -> UIEquipSLSubView.HandleMsgOnSave: sub, the equipment
				case 200213: // SaveFuMo
				{
					r.Long();
					Item e = FindItem(role, r.Long());
					if (e == null || e.RawType != 3) return ERR_NO_ITEM;
					if (e.NewAttrs != null) e.Attrs = e.NewAttrs;
					e.NewAttrs = null;
					w.Byte(sub);
					PlayerState.WriteItem(w, e);
					return OK;
				}
				case 200203: // getInaly(hero, equip, byte n, n longs: gem id or -1) -> InlayWidget.returnInlayEquip: sub, the equipment
					return Inlay(role, sub, r, w);
				case 200205: // getCompound(long gem id, int num) -> CompoundWidget.returnGemCompound: sub
					return MergeGems(role, sub, r, w);
			}
			return null;
		}

		static Item FindItem(PlayerState role, long id)
		{
			foreach (Item it in role.Items) if (it.Id == id) return it;
			return null;
		}

		static Hero FindHero(PlayerState role, long id)
		{
			foreach (Hero h in role.Heroes) if (h.Id == id) return h;
			return null;
		}

		/// <summary>
		/// The template row of an item sid in the table of its raw type.
		/// </summary>
		JsonElement? ItemRow(int sid, int rawType)
		{
			string table;
			switch (rawType)
			{
				case 1: table = "MaterialTemplate"; break;
				case 2: table = "GemTemplate"; break;
				case 3: table = "EquipTemplate"; break;
				case 4: table = "GiftTemplate"; break;
				case 5: table = "PetFragmentTemplate"; break;
				case 6: table = "EquipFragmentTemplate"; break;
				case 7: table = "ExpMaterialTemplate"; break;
				default: return null;
			}
			JsonElement row;
			return server.Data.Rows(table).TryGetValue(sid, out row) ? row : (JsonElement?)null;
		}

		int Field(JsonElement? row, string field, int def)
		{
			return row.HasValue ? server.Data.Int(row.Value, field, def) : def;
		}

		static int[] Ints(JsonElement? row, string field)
		{
			JsonElement e;
			if (!row.HasValue || !row.Value.TryGetProperty(field, out e)) return new int[0];
			string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (string.IsNullOrEmpty(text)) return new int[0];
			return text.Split(new char[] { ',', ';' }).Select(x => int.Parse(x.Trim())).ToArray();
		}

		void PushNumbers(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		/// <summary>
		/// Changed items (a stack at 0 leaves the client's bag) and then removed ids (equipment).
		/// </summary>
		void PushItems(PlayerState role, IList<Item> changed, IList<long> removed = null)
		{
			if (changed.Count > 0)
			{
				MsgWriter p = new MsgWriter().Short(2).Short(changed.Count);
				foreach (Item it in changed) PlayerState.WriteItem(p, it);
				server.Broadcast(role, p.ToArray());
			}
			if (removed != null && removed.Count > 0)
			{
				MsgWriter p = new MsgWriter().Short(4).Short(removed.Count);
				foreach (long id in removed) p.Long(id);
				server.Broadcast(role, p.ToArray());
			}
		}

		/// <summary>
		/// Takes n of a stack; an emptied stack leaves the bag (it is still pushed at count 0).
		/// </summary>
		static void Take(PlayerState role, Item it, int n)
		{
			it.Num -= n;
			if (it.Num <= 0)
			{
				it.Num = 0;
				role.Items.Remove(it);
			}
		}

		/// <summary>
		/// Adds n of a stackable sid to its stack, or a new stack; returns the stack.
		/// </summary>
		static Item Give(PlayerState role, int sid, int rawType, int n)
		{
			if (rawType != 3)
			{
				foreach (Item it in role.Items)
				{
					if (it.Sid == sid && it.RawType == rawType)
					{
						it.Num += n;
						return it;
					}
				}
			}
			Item created = new Item { Sid = sid, Id = PlayerState.NewId(), Num = n, RawType = rawType, Level = rawType == 3 ? 0 : 1 };
			role.Items.Add(created);
			return created;
		}

		/// <summary>
		/// Opens num gifts of the sid: each gives its prize (GivePrize).
		/// </summary>
		int UseItem(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			r.Long();
			int sid = r.Short();
			int num = r.Short();
			Item stack = role.Items.FirstOrDefault(it => it.Sid == sid && it.RawType == 4);
			if (stack == null || num <= 0 || stack.Num < num) return ERR_NO_ITEM;
			int prizeSid = Field(ItemRow(sid, 4), "prize", -1);
			Take(role, stack, num);
			PushItems(role, new Item[] { stack });
			w.Byte(sub).Short(num);
			for (int i = 0; i < num; i++)
			{
				w.Bool(true);
				GivePrize(role, prizeSid, w);
			}
			return OK;
		}

		/// <summary>
		/// Sells whole entries: equipment at its sell price plus the enhance costs of its levels,
		/// stacks at count x sell price. Worn equipment is refused.
		/// </summary>
		int SellItems(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			int n = r.Int();
			List<Item> sold = new List<Item>();
			for (int i = 0; i < n; i++)
			{
				Item it = FindItem(role, r.Long());
				if (it == null || role.Heroes.Any(h => h.Equip.Contains(it))) return ERR_NO_ITEM;
				sold.Add(it);
			}
			int gold = 0;
			List<Item> stacks = new List<Item>();
			List<long> removed = new List<long>();
			foreach (Item it in sold)
			{
				JsonElement? row = ItemRow(it.Sid, it.RawType);
				if (Field(row, "isSell", 1) == 0) return ERR_NO_ITEM;
				if (it.RawType == 3)
				{
					gold += Field(row, "sellPrice", 0);
					int[] costs = Ints(row, "intensifyMoney");
					for (int l = 0; l < it.Level && l < costs.Length; l++) gold += costs[l];
					role.Items.Remove(it);
					removed.Add(it.Id);
				}
				else
				{
					gold += it.Num * Field(row, "sellPrice", 0);
					Take(role, it, it.Num);
					stacks.Add(it);
				}
			}
			role.Gold += gold;
			PushNumbers(role);
			PushItems(role, stacks, removed);
			w.Byte(sub).Int(gold);
			return OK;
		}

		/// <summary>
		/// num x fuseNum fragments make num of the fragment's equipment.
		/// </summary>
		int ComposeEquip(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			Item frag = FindItem(role, r.Long());
			int num = r.Int();
			if (frag == null || frag.RawType != 6 || num <= 0) return ERR_NO_ITEM;
			JsonElement? row = ItemRow(frag.Sid, 6);
			int need = Field(row, "fuseNum", 1) * num;
			int equipSid = Field(row, "fuseEquipSid", -1);
			if (frag.Num < need || equipSid <= 0) return ERR_NOT_ENOUGH;
			Take(role, frag, need);
			List<Item> changed = new List<Item> { frag };
			for (int i = 0; i < num; i++) changed.Add(Give(role, equipSid, 3, 1));
			PushItems(role, changed);
			w.Byte(sub);
			return OK;
		}

		/// <summary>
		/// Puts the equipment in the hero's slot of its position; the hero that wore it loses it.
		/// </summary>
		int Wear(PlayerState role, MsgReader r)
		{
			Hero h = FindHero(role, r.Long());
			Item e = FindItem(role, r.Long());
			r.Long();
			if (h == null || e == null || e.RawType != 3) return ERR_NO_ITEM;
			int pos = Field(ItemRow(e.Sid, 3), "position", 0);
			if (pos < 0 || pos >= h.Equip.Length) return ERR_NO_ITEM;
			foreach (Hero other in role.Heroes)
			{
				for (int i = 0; i < other.Equip.Length; i++) if (other.Equip[i] == e) other.Equip[i] = null;
			}
			h.Equip[pos] = e;
			return OK;
		}

		/// <summary>
		/// One level for intensifyMoney[level] gold (auto: as many as gold allows), never above
		/// the role's level nor past the cost table.
		/// </summary>
		int Enhance(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			r.Long();
			Item e = FindItem(role, r.Long());
			if (e == null || e.RawType != 3) return ERR_NO_ITEM;
			int[] costs = Ints(ItemRow(e.Sid, 3), "intensifyMoney");
			int levels = 0;
			while (e.Level < role.Level && e.Level < costs.Length && role.Gold >= costs[e.Level])
			{
				role.Gold -= costs[e.Level];
				e.Level++;
				levels++;
				if (sub == 1) break;
			}
			if (levels == 0) return e.Level >= role.Level || e.Level >= costs.Length ? ERR_MAX_LEVEL : ERR_NO_GOLD;
			PushNumbers(role);
			w.Byte(sub);
			PlayerState.WriteItem(w, e);
			return OK;
		}

		/// <summary>
		/// The treasure swallows the picked equipment: their exp (swallowExp, the exp of their
		/// levels and their own exp) raises it by the intensifyPropsNum table up to the role's
		/// level; each point costs one gold (NewIntensifyPanel's reckoning).
		/// </summary>
		int EnhanceWithFood(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			r.Long();
			Item e = FindItem(role, r.Long());
			int n = r.Byte();
			List<Item> food = new List<Item>();
			for (int i = 0; i < n; i++)
			{
				Item f = FindItem(role, r.Long());
				if (f == null || f == e || f.RawType != 3 || role.Heroes.Any(h => h.Equip.Contains(f))) return ERR_NO_ITEM;
				food.Add(f);
			}
			if (e == null || e.RawType != 3 || food.Count == 0) return ERR_NO_ITEM;
			long all = 0;
			foreach (Item f in food)
			{
				JsonElement? fr = ItemRow(f.Sid, 3);
				int[] steps = Ints(fr, "intensifyPropsNum");
				all += Field(fr, "swallowExp", 0) + f.Exp;
				for (int l = 0; l < f.Level && l < steps.Length; l++) all += steps[l];
			}
			int[] need = Ints(ItemRow(e.Sid, 3), "intensifyPropsNum");
			int money = 0;
			while (all > 0 && e.Level < role.Level && e.Level < need.Length)
			{
				int gap = need[e.Level] - e.Exp;
				if (all >= gap)
				{
					all -= gap;
					money += gap;
					e.Exp = 0;
					e.Level++;
				}
				else
				{
					e.Exp += (int)all;
					money += (int)all;
					all = 0;
				}
			}
			if (role.Gold < money) return ERR_NO_GOLD;
			role.Gold -= money;
			foreach (Item f in food) role.Items.Remove(f);
			PushNumbers(role);
			PushItems(role, new Item[] { e }, food.Select(f => f.Id).ToList());
			w.Byte(sub).Int(e.Level).Int(e.Exp);
			return OK;
		}

		/// <summary>
		/// Enchant (9, template 3004, stone 105) and reroll (11, template 3005, stone 107): the
		/// unlocked rows (the types the request lists) get new values up to the equipment's
		/// randomAttrMax cap, enchanting also a new type among the caps; locked rows stay. Costs as EquipDetailWidget reckons them: gold
		/// gold[rows-1] - goldvalue x locked, stones suipian[rows-1], diamonds diamond[locked-1].
		/// The result waits for the save (12/13).
		/// </summary>
		int Reroll(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			r.Long();
			Item e = FindItem(role, r.Long());
			int n = r.Byte();
			List<int> open = new List<int>();
			for (int i = 0; i < n; i++) open.Add(r.Short());
			if (e == null || e.RawType != 3 || e.Attrs.Count == 0) return ERR_NO_ITEM;
			JsonElement cost;
			if (!server.Data.Rows("EquipFumoXilianTemplate").TryGetValue(sub == 9 ? 3004 : 3005, out cost)) return ERR_NO_ITEM;
			int rows = e.Attrs.Count, locked = rows - open.Count;
			int[] golds = Ints(cost, "gold"), stones = Ints(cost, "suipian"), diamonds = Ints(cost, "diamond");
			int gold = golds[rows - 1] - server.Data.Int(cost, "goldvalue", 0) * locked;
			int stoneNeed = stones[rows - 1];
			int diamond = locked > 0 ? diamonds[locked - 1] : 0;
			int stoneSid = sub == 9 ? 105 : 107;
			Item stone = role.Items.FirstOrDefault(it => it.Sid == stoneSid && it.RawType == 1);
			if (role.Gold < gold) return ERR_NO_GOLD;
			if (role.Diamond < diamond) return ERR_NO_DIAMOND;
			if (stone == null || stone.Num < stoneNeed) return ERR_NOT_ENOUGH;
			role.Gold -= gold;
			role.Diamond -= diamond;
			Take(role, stone, stoneNeed);
			Dictionary<int, int> caps = new Dictionary<int, int>();
			JsonElement? row = ItemRow(e.Sid, 3);
			JsonElement capField;
			if (row.HasValue && row.Value.TryGetProperty("randomAttrMax", out capField) && capField.ValueKind == JsonValueKind.String)
			{
				foreach (string pair in capField.GetString().Split(';'))
				{
					string[] kv = pair.Split(',');
					if (kv.Length == 2) caps[int.Parse(kv[0])] = int.Parse(kv[1]);
				}
			}
			Random rnd = new Random();
			e.NewAttrs = new List<int[]>();
			foreach (int[] a in e.Attrs)
			{
				if (!open.Contains(a[0]))
				{
					e.NewAttrs.Add(new int[] { a[0], a[1] });
					continue;
				}
				int type = a[0];
				if (sub == 9)
				{
					// Enchanting draws another attribute type of the caps that no row holds yet.
					List<int> free = caps.Keys.Where(t => !e.Attrs.Any(x => x[0] == t) && !e.NewAttrs.Any(x => x[0] == t)).ToList();
					if (free.Count > 0) type = free[rnd.Next(free.Count)];
				}
				int max;
				if (!caps.TryGetValue(type, out max)) max = Math.Max(1, a[1] * 2);
				e.NewAttrs.Add(new int[] { type, rnd.Next(1, max + 1) });
			}
			PushNumbers(role);
			PushItems(role, new Item[] { stone });
			w.Byte(sub).Byte(e.NewAttrs.Count);
			foreach (int[] a in e.NewAttrs) w.Short(a[0]).Int(a[1]);
			return OK;
		}

		/// <summary>
		/// The sockets take the listed gems (-1 empties one): a gem leaves its bag stack into the
		/// socket, a gem taken out goes back to its stack.
		/// </summary>
		int Inlay(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			r.Long();
			Item e = FindItem(role, r.Long());
			int n = r.Byte();
			long[] ids = new long[n];
			for (int i = 0; i < n; i++) ids[i] = r.Long();
			if (e == null || e.RawType != 3 || n > e.Gems.Length) return ERR_NO_ITEM;
			List<Item> changed = new List<Item>();
			for (int i = 0; i < e.Gems.Length; i++)
			{
				long id = i < n ? ids[i] : -1;
				Item now = e.Gems[i];
				if (now != null && now.Id == id) continue;
				if (now != null)
				{
					changed.Add(Give(role, now.Sid, 2, 1));
					e.Gems[i] = null;
				}
				if (id <= 0) continue;
				// A new gem is named by the id of its bag stack.
				Item stack = FindItem(role, id);
				if (stack == null || stack.RawType != 2 || stack.Num <= 0) return ERR_NO_ITEM;
				Take(role, stack, 1);
				if (!changed.Contains(stack)) changed.Add(stack);
				e.Gems[i] = new Item { Sid = stack.Sid, Id = PlayerState.NewId(), Num = 1, RawType = 2 };
			}
			PushItems(role, changed);
			w.Byte(sub);
			PlayerState.WriteItem(w, e);
			return OK;
		}

		/// <summary>
		/// num merges: each takes fuseNum gems and fuseMoney gold and gives one gem of nextSid.
		/// </summary>
		int MergeGems(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			Item gem = FindItem(role, r.Long());
			int num = r.Int();
			if (gem == null || gem.RawType != 2 || num <= 0) return ERR_NO_ITEM;
			JsonElement? row = ItemRow(gem.Sid, 2);
			int next = Field(row, "nextSid", -1);
			int need = Field(row, "fuseNum", 1) * num;
			int money = Field(row, "fuseMoney", 0) * num;
			if (next <= 0) return ERR_MAX_LEVEL;
			if (gem.Num < need) return ERR_NOT_ENOUGH;
			if (role.Gold < money) return ERR_NO_GOLD;
			role.Gold -= money;
			Take(role, gem, need);
			Item made = Give(role, next, 2, num);
			PushNumbers(role);
			PushItems(role, new Item[] { gem, made });
			w.Byte(sub);
			return OK;
		}
	}
}
