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
				case 201001: // SanguoNetArena.getArenaInit -> ArenaPanel.returnArenaInit
					WriteArenaInit(w, sub, role);
					return OK;
				case 201002: // getCombat(long target) -> returnCombat: the target's team, no partners
				{
					long target = r.Long();
					ArenaState a = ArenaOf(role);
					PlayerState enemy = arenaRanks.Find(p => p.Id == target);
					if (enemy == null || enemy == role || a.DareNumber <= 0 || a.DareCD > Now() / 1000) return ERR_ARENA;
					a.DareNumber--;
					List<Hero> team = ArenaTeam(enemy);
					w.Byte(sub).Byte(team.Count);
					foreach (Hero h in team) PlayerState.WriteHero(w, h);
					w.Byte(0);
					return OK;
				}
				case 201005: // getRankList -> ArenaGiftPanel.returnRankList: the first ten
				{
					EnsureArenaRanks();
					int n = Math.Min(10, arenaRanks.Count);
					w.Byte(sub).Byte(n);
					for (int i = 0; i < n; i++) WriteArenaEnemy(w, arenaRanks[i]);
					return OK;
				}
				case 200403: // SanguoNetShop.getArenaShop -> ArenaShopPanel.returnShopInit
					WriteArenaShop(w, sub, ArenaOf(role));
					return OK;
				case 200405: // getArenaShopBuy(short sid) -> returnShopBuy: the goods for honour
				{
					int sid = r.Short();
					ArenaState a = ArenaOf(role);
					int[] good = a.Goods.Find(g => g[0] == sid);
					if (good == null || a.Bought.Contains(sid) || role.Honor < good[2]) return ERR_ARENA;
					role.Honor -= good[2];
					a.Bought.Add(sid);
					PushItems(role, new List<Item> { Give(role, good[0], good[3], good[1]) });
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202101: // SanguoNetGameActivity.getGoldInit -> returnGoldInit: attempts used today
				case 202110: // getExpInit -> returnExpInit
					w.Byte(sub).Int(TrialUsed(role, sub));
					return OK;
				case 202102: // getGoldBat(byte stage index, byte team) -> returnGoldBat: the battle may start
				case 202111: // getExpBat(byte stage index, byte team) -> returnExpBat
				{
					int index = r.Byte();
					int team = r.Byte();
					int[] stages = TrialStages(sub == 2 ? 3 : 4);
					if (index >= stages.Length || team >= role.Teams.Count || role.Teams[team].Count == 0) return ERR_TRIAL;
					System.Text.Json.JsonElement stage;
					if (!server.Data.Rows("StageTemplate").TryGetValue(stages[index], out stage) || server.Data.Int(stage, "minLevel", 1) > role.Level) return ERR_TRIAL;
					int key = sub == 2 ? 1 : 10;
					if (TrialUsed(role, key) >= 3) return ERR_TRIAL; // SanguoPlayer.getInitCountActivityGold/Exp
					trialsUsed[role][key]++;
					w.Byte(sub);
					return OK;
				}
				case 202107: // getDrillInit -> GameActivityDrillEctype.returnDrillInit
					w.Byte(sub).Byte(1);
					WriteDrill(w, DrillOf(role));
					return OK;
				case 202108: // getDrillBuy -> returnDrillBuy: one more attempt for diamonds (doubling from 50)
				{
					Drill d = DrillOf(role);
					int cost = 50 << d.Bought;
					if (role.Diamond < cost) return ERR_TRIAL;
					role.Diamond -= cost;
					d.Bought++;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202109: // getDrillBat(byte team) -> returnDrillBat: the state, the master's monsters left
				{
					int team = r.Byte();
					Drill d = DrillOf(role);
					if (d.Won || team >= role.Teams.Count || role.Teams[team].Count == 0 || 1 + d.Bought - d.Used <= 0) return ERR_TRIAL;
					d.Used++;
					w.Byte(sub).Byte(1);
					WriteDrill(w, d);
					return OK;
				}
				case 202132: // requestResetMonster -> returnDrillInit: the chain from the first master (doubling from 50)
				{
					Drill d = DrillOf(role);
					int cost = 50 << d.Resets;
					if (role.Diamond < cost) return ERR_TRIAL;
					role.Diamond -= cost;
					int resets = d.Resets + 1, used = d.Used, bought = d.Bought;
					drills.Remove(role);
					d = DrillOf(role);
					d.Resets = resets;
					d.Used = used;
					d.Bought = bought;
					TrialPushNumbers(role);
					w.Byte(sub).Byte(1);
					WriteDrill(w, d);
					return OK;
				}
				case 202137: // getUpdateHero -> returnUpdateHero: another master in the current place (10 diamonds)
				{
					Drill d = DrillOf(role);
					List<int> robots = new List<int>(server.Data.Rows("MonsterRobotTemplate").Keys);
					int next = robots.Find(x => !d.Chain.Contains(x));
					if (d.Won || next == 0 || role.Diamond < 10) return ERR_TRIAL;
					role.Diamond -= 10;
					d.Chain[d.Boss] = next;
					d.Blood = RobotPets(next);
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202103: // getLootInit -> GameActivityLoot.returnLootInit: attempts, the roles to plunder
				{
					Loot l = LootOf(role);
					List<PlayerState> foes = LootFoes(role);
					w.Byte(sub).Int(l.Used).Int(l.Bought).Byte(foes.Count);
					foreach (PlayerState p in foes)
					{
						Hero captain = p.Heroes.Find(h => h.Id == p.CaptainId) ?? (p.Heroes.Count > 0 ? p.Heroes[0] : null);
						w.Long(p.Id).Str(p.Nickname).Int(captain == null ? 0 : captain.Sid).Int(p.Level).Int(TeamPower(ArenaTeam(p)));
					}
					return OK;
				}
				case 200012: // SanguoNetGetHeroBag.getFormation(long role id) -> returnLookFormation: its team
				{
					long id = r.Long();
					PlayerState p = RoleById(id);
					if (p == null) return ERR_TRIAL;
					List<Hero> team = ArenaTeam(p);
					w.Byte(sub).Byte(team.Count);
					foreach (Hero h in team) w.Short(h.Sid).Short(0).Int(h.Level); // no hat worn
					return OK;
				}
				case 202104: // getLootBat(long id, byte team) -> returnLootBat: the target's team, no partners
				{
					long id = r.Long();
					int team = r.Byte();
					Loot l = LootOf(role);
					PlayerState p = RoleById(id);
					if (p == null || p == role || team >= role.Teams.Count || role.Teams[team].Count == 0 || 5 + l.Bought - l.Used <= 0) return ERR_TRIAL;
					l.Used++;
					List<Hero> heroes = ArenaTeam(p);
					w.Byte(sub).Byte(heroes.Count);
					foreach (Hero h in heroes) PlayerState.WriteHero(w, h);
					w.Byte(0);
					return OK;
				}
				case 202131: // getLoot10Bat(long id, byte n) -> returnLoot10Bat: n quick wins, fragments each
				{
					long id = r.Long();
					int n = r.Byte();
					Loot l = LootOf(role);
					PlayerState p = RoleById(id);
					if (p == null || p == role || n <= 0 || n > 5 + l.Bought - l.Used) return ERR_TRIAL;
					l.Used += n;
					w.Byte(sub).Byte(n);
					for (int i = 0; i < n; i++) w.Byte(LootFragments);
					role.Fragment += n * LootFragments;
					TrialPushNumbers(role);
					return OK;
				}
				case 202105: // getLootBuy -> returnSureAdd: one more attempt (doubling from 20 diamonds)
				{
					Loot l = LootOf(role);
					int cost = 20 << l.Bought;
					if (role.Diamond < cost) return ERR_TRIAL;
					role.Diamond -= cost;
					l.Bought++;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202106: // getFuse(short sid, int count) -> returnFuseClicked: fragments into equipment
				{
					int sid = r.Short();
					int count = r.Int();
					int cost = FuseCost(sid);
					if (cost <= 0 || count <= 0 || role.Fragment < cost * count) return ERR_TRIAL;
					role.Fragment -= cost * count;
					List<Item> made = new List<Item>();
					for (int i = 0; i < count; i++) made.Add(Give(role, sid, 3, 1));
					PushItems(role, made);
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// Fragments one plunder wins.
		/// </summary>
		const int LootFragments = 2;

		/// <summary>
		/// Plunder attempts used and bought today.
		/// </summary>
		public class Loot
		{
			public int Used, Bought;
		}

		readonly Dictionary<PlayerState, Loot> loots = new Dictionary<PlayerState, Loot>();

		Loot LootOf(PlayerState role)
		{
			Loot l;
			if (!loots.TryGetValue(role, out l)) loots[role] = l = new Loot();
			return l;
		}

		PlayerState RoleById(long id)
		{
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role.Id == id) return a.Role;
			}
			return null;
		}

		/// <summary>
		/// Up to four other roles, the nearest in level first.
		/// </summary>
		List<PlayerState> LootFoes(PlayerState role)
		{
			List<PlayerState> all = new List<PlayerState>();
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role != role && ArenaTeam(a.Role).Count > 0) all.Add(a.Role);
			}
			all.Sort((x, y) => Math.Abs(x.Level - role.Level).CompareTo(Math.Abs(y.Level - role.Level)) != 0
				? Math.Abs(x.Level - role.Level).CompareTo(Math.Abs(y.Level - role.Level)) : y.Id.CompareTo(x.Id));
			return all.GetRange(0, Math.Min(4, all.Count));
		}

		static int TeamPower(List<Hero> team)
		{
			int power = 0;
			foreach (Hero h in team) power += h.Level * h.Star * 100;
			return power;
		}

		/// <summary>
		/// The fragments an equipment of the fuse list (PlayerTemplate 3002: sid, cost pairs) costs; 0 when not on it.
		/// </summary>
		int FuseCost(int sid)
		{
			System.Text.Json.JsonElement row;
			if (!server.Data.Rows("PlayerTemplate").TryGetValue(3002, out row)) return 0;
			string list = row.GetProperty("levelUpExps").ToString();
			if (list.Length == 0) return 0;
			int[] v = Array.ConvertAll(list.Split(','), int.Parse);
			for (int i = 0; i + 1 < v.Length; i += 2)
			{
				if (v[i] == sid) return v[i + 1];
			}
			return 0;
		}

		/// <summary>
		/// A role's training ground: the chain of masters (MonsterRobotTemplate sids), the one to
		/// beat, its monsters' blood left (monster sid, blood), resets, attempts used and bought.
		/// </summary>
		public class Drill
		{
			public List<int> Chain = new List<int>();
			public int Boss, Resets, Used, Bought;
			public bool Won;
			public List<int[]> Blood = new List<int[]>();
		}

		readonly Dictionary<PlayerState, Drill> drills = new Dictionary<PlayerState, Drill>();

		/// <summary>
		/// The first three masters of the data, the first at full blood.
		/// </summary>
		Drill DrillOf(PlayerState role)
		{
			Drill d;
			if (drills.TryGetValue(role, out d)) return d;
			d = new Drill();
			foreach (int sid in server.Data.Rows("MonsterRobotTemplate").Keys)
			{
				if (d.Chain.Count < 3) d.Chain.Add(sid);
			}
			if (d.Chain.Count > 0) d.Blood = RobotPets(d.Chain[0]);
			drills[role] = d;
			return d;
		}

		/// <summary>
		/// A master's monsters at full blood: its pets pairs (monster sid, hp).
		/// </summary>
		List<int[]> RobotPets(int sid)
		{
			List<int[]> pets = new List<int[]>();
			System.Text.Json.JsonElement row;
			if (!server.Data.Rows("MonsterRobotTemplate").TryGetValue(sid, out row)) return pets;
			int[] v = Array.ConvertAll(row.GetProperty("pets").ToString().Split(','), int.Parse);
			for (int i = 0; i + 1 < v.Length; i += 2) pets.Add(new int[] { v[i], v[i + 1] });
			return pets;
		}

		/// <summary>
		/// returnDrillInit's block: won, master index, masters, resets, used, bought, the master's
		/// monsters (int sid, int blood).
		/// </summary>
		static void WriteDrill(MsgWriter w, Drill d)
		{
			w.Bool(d.Won).Byte(d.Boss).Byte(d.Chain.Count);
			foreach (int sid in d.Chain) w.Short(sid);
			w.Int(d.Resets).Int(d.Used).Int(d.Bought).Byte(d.Blood.Count);
			foreach (int[] m in d.Blood) w.Int(m[0]).Int(m[1]);
		}

		public const int ERR_TRIAL = 32;

		/// <summary>
		/// Attempts each role has used today, by the init sub-operation of the trial.
		/// </summary>
		readonly Dictionary<PlayerState, Dictionary<int, int>> trialsUsed = new Dictionary<PlayerState, Dictionary<int, int>>();

		int TrialUsed(PlayerState role, int key)
		{
			Dictionary<int, int> used;
			if (!trialsUsed.TryGetValue(role, out used)) trialsUsed[role] = used = new Dictionary<int, int>();
			int n;
			used.TryGetValue(key, out n);
			used[key] = n;
			return n;
		}

		/// <summary>
		/// The stages of the first world of that city type (3 gold mine, 4 experience library), as
		/// the trial screens list them.
		/// </summary>
		int[] TrialStages(int citytype)
		{
			foreach (System.Text.Json.JsonElement world in server.Data.Rows("WorldsTemplate").Values)
			{
				if (server.Data.Int(world, "citytype", 0) != citytype) continue;
				string list = world.GetProperty("checkpoints").ToString();
				return Array.ConvertAll(list.Split(','), int.Parse);
			}
			return new int[0];
		}

		public const int ERR_ARENA = 31;

		/// <summary>
		/// A role's arena day: challenges left, challenges bought, cooldown end (seconds), reports,
		/// the one-win gift, and its shop (sid, count, honour price, item kind; sids bought).
		/// </summary>
		public class ArenaState
		{
			public int DareNumber = 5, Bought5, OneWinCD;
			public long DareCD;
			public bool OneWinReady;
			public List<int[]> Goods = new List<int[]>();
			public HashSet<int> Bought = new HashSet<int>();
		}

		/// <summary>
		/// The arena ranking, first place first: every role of the server, in the order they came.
		/// </summary>
		public readonly List<PlayerState> arenaRanks = new List<PlayerState>();
		readonly Dictionary<PlayerState, ArenaState> arenas = new Dictionary<PlayerState, ArenaState>();

		ArenaState ArenaOf(PlayerState role)
		{
			ArenaState a;
			if (arenas.TryGetValue(role, out a)) return a;
			a = new ArenaState();
			// The honour shop: enchant and reroll stones and a ruby, those the data has.
			object[][] stock =
			{
				new object[] { 105, 5, 50, 1, "MaterialTemplate" }, new object[] { 107, 5, 50, 1, "MaterialTemplate" },
				new object[] { 420, 1, 100, 2, "GemTemplate" },
			};
			foreach (object[] good in stock)
			{
				if (server.Data.Rows((string)good[4]).ContainsKey((int)good[0])) a.Goods.Add(new int[] { (int)good[0], (int)good[1], (int)good[2], (int)good[3] });
			}
			arenas[role] = a;
			return a;
		}

		/// <summary>
		/// Roles not ranked yet join at the bottom, oldest role first.
		/// </summary>
		void EnsureArenaRanks()
		{
			List<PlayerState> roles = new List<PlayerState>();
			foreach (Account acc in server.Accounts.Values)
			{
				if (acc.Role != null && !arenaRanks.Contains(acc.Role)) roles.Add(acc.Role);
			}
			roles.Sort((x, y) => x.Id.CompareTo(y.Id));
			arenaRanks.AddRange(roles);
		}

		/// <summary>
		/// The arena team (the last team), else the first team: heroes by id.
		/// </summary>
		static List<Hero> ArenaTeam(PlayerState p)
		{
			List<long> ids = p.Teams.Count > 0 && p.Teams[p.Teams.Count - 1].Count > 0 ? p.Teams[p.Teams.Count - 1] : (p.Teams.Count > 0 ? p.Teams[0] : new List<long>());
			List<Hero> team = new List<Hero>();
			foreach (long id in ids)
			{
				Hero h = p.Heroes.Find(x => x.Id == id);
				if (h != null) team.Add(h);
			}
			return team;
		}

		/// <summary>
		/// readArenaEnemy: id, name, rank, wins in a row, captain's hero sid (the head shown), level,
		/// power, then per hero of the arena team short sid, short hat sid (HomeCharacter's forced
		/// hat, an equipment), int level.
		/// </summary>
		void WriteArenaEnemy(MsgWriter w, PlayerState p)
		{
			List<Hero> team = ArenaTeam(p);
			Hero captain = p.Heroes.Find(h => h.Id == p.CaptainId) ?? (team.Count > 0 ? team[0] : null);
			w.Long(p.Id).Str(p.Nickname).Int(arenaRanks.IndexOf(p) + 1).Int(0).Short(captain == null ? 0 : captain.Sid)
				.Int(p.Level).Int(TeamPower(team)).Byte(team.Count);
			foreach (Hero h in team) w.Short(h.Sid).Short(0).Int(h.Level); // no hat worn
		}

		/// <summary>
		/// returnArenaInit: sub, an int, challenges bought, challenges left, cooldown seconds, the
		/// role itself, its reports (none kept), up to three roles ranked just above it (below for
		/// the first), the one-win gift ready and its cooldown.
		/// </summary>
		void WriteArenaInit(MsgWriter w, int sub, PlayerState role)
		{
			EnsureArenaRanks();
			ArenaState a = ArenaOf(role);
			int rank = arenaRanks.IndexOf(role);
			List<PlayerState> enemies = new List<PlayerState>();
			for (int i = rank - 1; i >= 0 && enemies.Count < 3; i--) enemies.Add(arenaRanks[i]);
			for (int i = rank + 1; i < arenaRanks.Count && enemies.Count < 3 && rank == 0; i++) enemies.Add(arenaRanks[i]);
			int cd = (int)Math.Max(0, a.DareCD - Now() / 1000);
			w.Byte(sub).Int(0).Int(a.Bought5).Int(a.DareNumber).Int(cd);
			WriteArenaEnemy(w, role);
			w.Byte(0);
			w.Byte(enemies.Count);
			foreach (PlayerState e in enemies) WriteArenaEnemy(w, e);
			w.Bool(a.OneWinReady).Int(a.OneWinCD);
		}

		/// <summary>
		/// returnShopInit: sub, byte count, per good short sid, int count, int honour; byte count,
		/// the sids bought.
		/// </summary>
		static void WriteArenaShop(MsgWriter w, int sub, ArenaState a)
		{
			w.Byte(sub).Byte(a.Goods.Count);
			foreach (int[] g in a.Goods) w.Short(g[0]).Int(g[1]).Int(g[2]);
			w.Byte(a.Bought.Count);
			foreach (int sid in a.Bought) w.Short(sid);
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
				.Long(p.GuildId).Str(g == null ? string.Empty : g.Name).Int((int)(Now() / 1000)).Bool(true);
		}
	}
}
