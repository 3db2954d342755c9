// Stand-in game server: the requests of the guild, arena, trials, world boss, maze, invasion. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// A guild the server keeps: its members (the leader first) with their positions, the roles
	/// asking to join, and the log lines.
	/// </summary>
	public class Guild
	{
		public long Id;
		public string Name = string.Empty;
		public string Notice = string.Empty;
		public string InnerNotice = string.Empty;
		public int Level = 1;
		public long Exp;
		/// <summary>
		/// 0: a request waits for the leader; 1: anyone joins at once.
		/// </summary>
		public int RequestType = 1;
		public int MemberMax = 20;
		public List<GuildMember> Members = new List<GuildMember>();
		public List<PlayerState> Requests = new List<PlayerState>();
		public List<KeyValuePair<string, long>> Log = new List<KeyValuePair<string, long>>();
	}

	public class GuildMember
	{
		public PlayerState Role;
		/// <summary>
		/// 1 leader, 2 deputy, 3 member.
		/// </summary>
		public int Position = 3;
		public int Contribution;
		public int TodayContribution;
		public int JoinTime;
	}

	public partial class Ops
	{
		public const int ERR_GUILD = 30;

		/// <summary>
		/// Every guild of the server.
		/// </summary>
		public readonly List<Guild> Guilds = new List<Guild>();

		int? Trials(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 202001: // getUserGuildListInfo(short page) -> retunGuildList: page count, guilds
					WriteGuildPage(w, sub, role, r.Short());
					return OK;
				case 202018: // searchGuild(string key, short page): guilds whose name holds the key
				{
					string key = r.Str();
					WriteGuildPage(w, sub, role, r.Short(), key);
					return OK;
				}
				case 202002: // getGuildMemberList(long id) -> retunMemberList
				{
					Guild g = GuildById(r.Long());
					if (g == null) return ERR_GUILD;
					w.Byte(sub).Short(g.Members.Count);
					foreach (GuildMember m in g.Members)
					{
						WriteFriend(w, m.Role);
						w.Int(m.Contribution).Int(m.TodayContribution).Int(m.JoinTime).Int(m.Position);
					}
					return OK;
				}
				case 202003: // creatGuild(name, description) -> retunCreatGuild: the new guild's id
				{
					string name = r.Str().Trim();
					string notice = r.Str();
					if (name.Length == 0 || role.GuildId != 0 || Guilds.Exists(x => x.Name == name)) return ERR_GUILD;
					Guild g = new Guild { Id = PlayerState.NewId(), Name = name, Notice = notice };
					Guilds.Add(g);
					AddMember(g, role, 1);
					w.Byte(sub).Long(g.Id);
					return OK;
				}
				case 202004: // joinGuild(long id) -> retunJoinGuild: a member at once, or a request
				{
					Guild g = GuildById(r.Long());
					if (g == null || role.GuildId != 0 || g.Members.Count >= g.MemberMax) return ERR_GUILD;
					if (g.RequestType == 1) AddMember(g, role, 3);
					else if (!g.Requests.Contains(role)) g.Requests.Add(role);
					w.Byte(sub);
					return OK;
				}
				case 202006: // getUserGuildInfo(long id) -> retunGetGuildInfo: guild, feast, contribution
				{
					Guild g = GuildById(r.Long());
					if (g == null) return ERR_GUILD;
					GuildMember self = g.Members.Find(m => m.Role == role);
					w.Byte(sub);
					WriteGuild(w, g, role);
					w.Long(0).Int(0).Byte(0).Long(0); // no feast running
					w.Int(self == null ? 0 : self.Contribution);
					return OK;
				}
				case 202011: // exitGuild -> retunExitGuild; the last member closes the guild
				{
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					g.Members.RemoveAll(m => m.Role == role);
					role.GuildId = 0;
					if (g.Members.Count == 0) Guilds.Remove(g);
					else
					{
						if (!g.Members.Exists(m => m.Position == 1)) g.Members[0].Position = 1;
						g.Log.Add(new KeyValuePair<string, long>(LogName(role) + " left the guild.", Now()));
					}
					w.Byte(sub);
					return OK;
				}
				case 202013: // setInnerNotice(string) -> retunSetNotice (leader and deputy)
				{
					string notice = r.Str();
					Guild g = GuildById(role.GuildId);
					GuildMember self = g == null ? null : g.Members.Find(m => m.Role == role);
					if (self == null || self.Position > 2) return ERR_GUILD;
					g.InnerNotice = notice;
					w.Byte(sub);
					return OK;
				}
				case 202017: // getRequestList -> retunRequestList: the roles asking to join
				{
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					w.Byte(sub).Short(g.Requests.Count);
					foreach (PlayerState p in g.Requests) WriteFriend(w, p);
					return OK;
				}
				case 202209: // SanguoNetArmyGroupActivity.getGuildLog -> retunGuildLog: text, time
				{
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					w.Byte(sub).Short(g.Log.Count);
					foreach (KeyValuePair<string, long> line in g.Log) w.Str(line.Key).Long(line.Value);
					return OK;
				}
				case 202201: // SanguoNetArmyGroupActivity.requestGuildLevelUp(byte type) -> ReturnLeveUp
					return GuildBuild(role, sub, r.Byte(), w);
				case 200415: // SanguoNetShop.getGuildShopInit -> GuildShopList
					if (GuildById(role.GuildId) == null) return ERR_GUILD;
					WriteGuildShop(w, sub, GuildShopOf(role, false));
					return OK;
				case 200417: // getUpdateGuildShop: a new list for contribution (doubling price)
				{
					GuildMember self = MemberOf(role);
					GuildShop shop = GuildShopOf(role, false);
					int cost = 50 << (shop.Refreshed / 2);
					if (self == null || self.Contribution < cost) return ERR_GUILD;
					self.Contribution -= cost;
					role.Daily[22] = self.Contribution;
					shop = GuildShopOf(role, true);
					WriteGuildShop(w, sub, shop);
					return OK;
				}
				case 200416: // getBuyGuildShop(byte index) -> returnBuyShop: the item for contribution
				{
					int index = r.Byte();
					GuildMember self = MemberOf(role);
					GuildShop shop = GuildShopOf(role, false);
					if (self == null || index >= shop.Goods.Count || shop.Bought.Contains(index)) return ERR_GUILD;
					int[] good = shop.Goods[index];
					if (self.Contribution < good[3]) return ERR_GUILD;
					self.Contribution -= good[3];
					role.Daily[22] = self.Contribution;
					shop.Bought.Add(index);
					PushItems(role, new List<Item> { Give(role, good[0], good[4], good[1]) });
					w.Byte(sub);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// A guild build of the day (0 gold, 1 diamonds, 2 diamonds for VIPs), with the costs and
		/// gains UIGuildLevelWidget shows: guild exp and the member's contribution. Reply: sub,
		/// level, exp, exp of the level, exp added, cost, contribution added beyond the base.
		/// </summary>
		int GuildBuild(PlayerState role, int sub, int type, MsgWriter w)
		{
			Guild g = GuildById(role.GuildId);
			GuildMember self = MemberOf(role);
			if (g == null || self == null || type > 2) return ERR_GUILD;
			int[] cost = { 20000, 50, 200 }, exp = { 100, 500, 2000 }, contribution = { 10, 50, 200 };
			int done;
			guildBuilds.TryGetValue(role, out done);
			if ((done & (1 << type)) != 0) return ERR_GUILD;
			if (type == 0)
			{
				if (role.Gold < cost[0]) return ERR_GUILD;
				role.Gold -= cost[0];
			}
			else
			{
				if (role.Diamond < cost[type]) return ERR_GUILD;
				role.Diamond -= cost[type];
			}
			guildBuilds[role] = done | (1 << type);
			g.Exp += exp[type];
			while (g.Exp >= GuildLevelExp(g.Level))
			{
				g.Exp -= GuildLevelExp(g.Level);
				g.Level++;
			}
			self.Contribution += contribution[type];
			self.TodayContribution += contribution[type];
			role.Daily[22] = self.Contribution;
			TrialPushNumbers(role);
			w.Byte(sub).Int(g.Level).Long(g.Exp).Long(GuildLevelExp(g.Level)).Int(exp[type]).Int(cost[type]).Int(0);
			return OK;
		}

		/// <summary>
		/// Guild exp a level needs (no guild level table in the data): 1000 a level.
		/// </summary>
		static long GuildLevelExp(int level) { return 1000L * level; }

		/// <summary>
		/// Which of the day's builds (bit per type) each role has made.
		/// </summary>
		readonly Dictionary<PlayerState, int> guildBuilds = new Dictionary<PlayerState, int>();

		/// <summary>
		/// A role's guild shop: goods (sid, count, money type, price, item kind), indexes bought,
		/// refreshes made.
		/// </summary>
		public class GuildShop
		{
			public List<int[]> Goods = new List<int[]>();
			public HashSet<int> Bought = new HashSet<int>();
			public int Refreshed;
		}

		readonly Dictionary<PlayerState, GuildShop> guildShops = new Dictionary<PlayerState, GuildShop>();

		/// <summary>
		/// The role's shop, stocked (again, with refresh): enchant and reroll stones and rubies,
		/// those the data has, priced in contribution (money type 8).
		/// </summary>
		GuildShop GuildShopOf(PlayerState role, bool refresh)
		{
			GuildShop shop;
			if (guildShops.TryGetValue(role, out shop) && !refresh) return shop;
			GuildShop fresh = new GuildShop { Refreshed = shop == null ? 0 : shop.Refreshed + 1 };
			// sid, count, price, item kind, table
			object[][] stock =
			{
				new object[] { 105, 5, 10, 1, "MaterialTemplate" }, new object[] { 107, 5, 10, 1, "MaterialTemplate" },
				new object[] { 420, 1, 100, 2, "GemTemplate" }, new object[] { 421, 1, 300, 2, "GemTemplate" },
			};
			foreach (object[] good in stock)
			{
				if (server.Data.Rows((string)good[4]).ContainsKey((int)good[0])) fresh.Goods.Add(new int[] { (int)good[0], (int)good[1], 8, (int)good[2], (int)good[3] });
			}
			guildShops[role] = fresh;
			return fresh;
		}

		/// <summary>
		/// GuildShopList: sub, int refreshes made, byte count, per good short sid, int count, int
		/// money type, int price; byte count, the indexes bought.
		/// </summary>
		static void WriteGuildShop(MsgWriter w, int sub, GuildShop shop)
		{
			w.Byte(sub).Int(shop.Refreshed).Byte(shop.Goods.Count);
			foreach (int[] g in shop.Goods) w.Short(g[0]).Int(g[1]).Int(g[2]).Int(g[3]);
			w.Byte(shop.Bought.Count);
			foreach (int i in shop.Bought) w.Byte(i);
		}

		GuildMember MemberOf(PlayerState role)
		{
			Guild g = GuildById(role.GuildId);
			return g == null ? null : g.Members.Find(m => m.Role == role);
		}

		/// <summary>
		/// The numbers push (4444 kind 1) after gold or diamonds changed.
		/// </summary>
		void TrialPushNumbers(PlayerState role)
		{
			MsgWriter p = new MsgWriter().Short(1);
			role.WriteNumbers(p);
			server.Broadcast(role, p.ToArray());
		}

		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

		Guild GuildById(long id)
		{
			return id == 0 ? null : Guilds.Find(g => g.Id == id);
		}

		/// <summary>
		/// The role joins at that position; the log keeps its name.
		/// </summary>
		void AddMember(Guild g, PlayerState role, int position)
		{
			g.Requests.Remove(role);
			g.Members.Add(new GuildMember { Role = role, Position = position, JoinTime = (int)(Now() / 1000) });
			role.GuildId = g.Id;
			g.Log.Add(new KeyValuePair<string, long>(LogName(role) + " joined the guild.", Now()));
		}

		/// <summary>
		/// A player in a log line, as GuideManage.getGuildlogFont picks it out: [u*name*id*].
		/// </summary>
		static string LogName(PlayerState p) { return "[u*" + p.Nickname + "*" + p.Id + "*]"; }

		/// <summary>
		/// A page of 10 guilds (those whose name holds the key): sub, short page count, byte count, guilds.
		/// </summary>
		void WriteGuildPage(MsgWriter w, int sub, PlayerState role, int page, string key = "")
		{
			List<Guild> found = Guilds.FindAll(g => g.Name.Contains(key));
			const int size = 10;
			int pages = Math.Max(1, (found.Count + size - 1) / size);
			int first = (Math.Max(1, page) - 1) * size;
			int count = Math.Max(0, Math.Min(size, found.Count - first));
			w.Byte(sub).Short(pages).Byte(count);
			for (int i = 0; i < count; i++) WriteGuild(w, found[first + i], role);
		}

		/// <summary>
		/// NetMessageModel.ReadGuild: id, name, level, exp, exp of the level, members, member cap, rank,
		/// requests waiting, notice, request type, inner notice, the reader's position, the leader.
		/// </summary>
		void WriteGuild(MsgWriter w, Guild g, PlayerState reader)
		{
			GuildMember self = g.Members.Find(m => m.Role == reader);
			GuildMember leader = g.Members.Find(m => m.Position == 1) ?? g.Members[0];
			w.Long(g.Id).Str(g.Name).Int(g.Level).Long(g.Exp).Long(GuildLevelExp(g.Level)).Int(g.Members.Count).Int(g.MemberMax)
				.Int(Guilds.IndexOf(g) + 1).Bool(g.Requests.Count > 0).Str(g.Notice).Int(g.RequestType)
				.Str(g.InnerNotice).Int(self == null ? 0 : self.Position);
			WriteFriend(w, leader.Role);
		}

		/// <summary>
		/// NetMessageModel.ReadFriend: id, name, level, captain's hero sid, rank, guild id, guild
		/// name, time, online.
		/// </summary>
		void WriteFriend(MsgWriter w, PlayerState p)
		{
			Hero captain = p.Heroes.Find(h => h.Id == p.CaptainId);
			Guild g = GuildById(p.GuildId);
			w.Long(p.Id).Str(p.Nickname).Int(p.Level).Short(captain == null ? 0 : captain.Sid).Int(0)
				.Long(p.GuildId).Str(g == null ? string.Empty : g.Name).Int(0).Bool(true);
		}
	}
}
