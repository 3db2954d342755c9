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
		/// <summary>
		/// Likes given to the guild on the leaderboards.
		/// </summary>
		public int Likes;
		public List<GuildMember> Members = new List<GuildMember>();
		public List<PlayerState> Requests = new List<PlayerState>();
		public List<KeyValuePair<string, long>> Log = new List<KeyValuePair<string, long>>();
		/// <summary>
		/// The feast: who opened it, its end (seconds), when it was opened (ms), the guests' ids.
		/// </summary>
		public long FeastId, FeastEnd, FeastOpened;
		public List<long> FeastGuests = new List<long>();
	}

	public class GuildMember
	{
		public PlayerState Role;
		/// <summary>
		/// 3 leader, 2 deputy, 1 member (UIGuildPlayerListItem's ranks).
		/// </summary>
		public int Position = 1;
		public int Contribution;
		public int TodayContribution;
		public int JoinTime;
	}

	public partial class Ops
	{
		public const int ERR_GUILD = 30;
		/// <summary>Too little guild contribution ("You do not have enough for that.").</summary>
		public const int ERR_GUILD_CONTRIBUTION = 32;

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
					if (Guilds.Exists(x => x.Name == name)) return ERR_NAME_TAKEN;
					if (name.Length == 0 || role.GuildId != 0) return ERR_GUILD;
					Guild g = new Guild { Id = PlayerState.NewId(), Name = name, Notice = notice };
					Guilds.Add(g);
					AddMember(g, role, 3);
					w.Byte(sub).Long(g.Id);
					return OK;
				}
				case 202004: // joinGuild(long id) -> retunJoinGuild: a member at once, or a request
				{
					Guild g = GuildById(r.Long());
					if (g == null || role.GuildId != 0 || g.Members.Count >= g.MemberMax) return ERR_GUILD;
					if (g.RequestType == 1) AddMember(g, role, 1);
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
					WriteFeast(w, g);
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
						if (!g.Members.Exists(m => m.Position == 3)) g.Members[0].Position = 3;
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
					if (self == null || self.Position < 2) return ERR_GUILD;
					g.InnerNotice = notice;
					w.Byte(sub);
					return OK;
				}
				case 202005: // joinCancelGuild(long id): the request is withdrawn
				{
					Guild g = GuildById(r.Long());
					if (g == null || !g.Requests.Remove(role)) return ERR_GUILD;
					w.Byte(sub);
					return OK;
				}
				case 202007: // acceptJoinRequest(long player) -> retunAccept (leader and deputy)
				case 202008: // refuseJoinRequest(long player) -> retunRefues
				{
					long id = r.Long();
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					PlayerState p = g == null ? null : g.Requests.Find(x => x.Id == id);
					if (self == null || self.Position < 2 || p == null) return ERR_GUILD;
					g.Requests.Remove(p);
					if (sub == 7)
					{
						if (p.GuildId != 0 || g.Members.Count >= g.MemberMax) return ERR_GUILD;
						AddMember(g, p, 1);
					}
					w.Byte(sub);
					return OK;
				}
				case 202009: // acceptAllJoinRequest (leader and deputy): as many as there is room for
				case 202010: // refuseAllJoinRequest -> retunRefuseAllRequest
				{
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					if (self == null || self.Position < 2) return ERR_GUILD;
					List<PlayerState> waiting = new List<PlayerState>(g.Requests);
					g.Requests.Clear();
					if (sub == 9)
					{
						foreach (PlayerState p in waiting)
						{
							if (p.GuildId == 0 && g.Members.Count < g.MemberMax) AddMember(g, p, 1);
						}
					}
					w.Byte(sub);
					return OK;
				}
				case 202012: // setOutNotice(string): the notice others see (leader and deputy)
				case 202014: // setGuildName(string) (the leader)
				{
					string text = r.Str();
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					if (self == null || self.Position < (sub == 14 ? 3 : 2)) return ERR_GUILD;
					if (sub == 12) g.Notice = text;
					else
					{
						text = text.Trim();
						if (Guilds.Exists(x => x != g && x.Name == text)) return ERR_NAME_TAKEN;
						if (text.Length == 0) return ERR_GUILD;
						g.Name = text;
					}
					w.Byte(sub);
					return OK;
				}
				case 202015: // deletPlayerById(long player) -> UIGuildPlayerListItem.retunTakeOut (the leader)
				{
					long id = r.Long();
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					GuildMember target = g == null ? null : g.Members.Find(m => m.Role.Id == id);
					if (self == null || self.Position < 3 || target == null || target == self) return ERR_GUILD;
					g.Members.Remove(target);
					target.Role.GuildId = 0;
					g.Log.Add(new KeyValuePair<string, long>(LogName(target.Role) + " left the guild.", Now()));
					w.Byte(sub);
					return OK;
				}
				case 202016: // setRequestType(int): 0 requests wait for the leader, 1 anyone joins at once
				{
					int type = r.Int();
					GuildMember self = MemberOf(role);
					if (self == null || self.Position < 2) return ERR_GUILD;
					GuildById(role.GuildId).RequestType = type == 0 ? 0 : 1;
					w.Byte(sub);
					return OK;
				}
				case 202019: // setPlyaerPosition(long player, byte position) -> retunChangeLeader / retunChangePosition (the leader)
				{
					long id = r.Long();
					int position = r.Byte();
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					GuildMember target = g == null ? null : g.Members.Find(m => m.Role.Id == id);
					if (self == null || self.Position < 3 || target == null || target == self || position < 1 || position > 3) return ERR_GUILD;
					target.Position = position;
					if (position == 3) self.Position = 1; // the leadership is handed over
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
				case 202202: // getOpenFeast -> UIGuildFeastWidget.returnOpenFeast: its end (seconds); 100 diamonds
				{
					Guild g = GuildById(role.GuildId);
					long now = Now() / 1000;
					if (g == null || g.FeastEnd > now || FeastDay(g.FeastOpened) == FeastDay(now * 1000) || role.Diamond < 100) return ERR_GUILD;
					role.Diamond -= 100;
					g.FeastId = role.Id;
					g.FeastEnd = now + FeastSeconds;
					g.FeastOpened = Now();
					g.FeastGuests.Clear();
					TrialPushNumbers(role);
					w.Byte(sub).Int((int)g.FeastEnd);
					return OK;
				}
				case 202203: // getGetFeast -> returnGetFeast: a guest of the running feast gets stamina
				{
					Guild g = GuildById(role.GuildId);
					if (g == null || g.FeastEnd <= Now() / 1000 || g.FeastGuests.Contains(role.Id)) return ERR_GUILD;
					g.FeastGuests.Add(role.Id);
					role.Stamina += FeastStamina;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202210: // getCleanMineInit -> UIGuildCleanMineWidget.returnCleanMineInit: the guild's board
				{
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					w.Byte(sub);
					WriteMineBoard(w, MineOf(g));
					return OK;
				}
				case 202211: // getCleanMineTouch(byte n, n cell indexes) -> returnCleanMineTouch: accepted, or the board
				{
					int n = r.Byte();
					List<int> cells = new List<int>();
					for (int i = 0; i < n; i++) cells.Add(r.Byte());
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					GuildMine m = MineOf(g);
					bool free = cells.Count > 0 && cells.TrueForAll(c => c < GuildMine.Cells && !m.Opened[c]);
					w.Byte(sub).Bool(free);
					if (!free)
					{
						WriteMineBoard(w, m);
						return OK;
					}
					int[] count;
					if (!m.Touches.TryGetValue(role, out count)) m.Touches[role] = count = new int[2];
					foreach (int c in cells)
					{
						m.Opened[c] = true;
						count[m.Mines.Contains(c) ? 1 : 0]++;
					}
					return OK;
				}
				case 202204: // getGuildSkill -> UiGuildMainUiWidget.retunSkillList: sub, the role's guild skills (sid, level, exp)
				{
					if (GuildById(role.GuildId) == null) return ERR_GUILD;
					Dictionary<int, int[]> skills = GuildSkillsOf(role);
					w.Byte(sub).Byte(skills.Count);
					foreach (KeyValuePair<int, int[]> kv in skills) w.Short(kv.Key).Int(kv.Value[0]).Int(kv.Value[1]);
					return OK;
				}
				case 202205: // getGuildSkillUp(short sid, byte type, int amount) -> UIGuildSkillWidget.retunSkillUp: sub, the skill (sid, level, exp)
				{
					// Gold (type 0, a point per 100) or diamonds (1, 25 points each) within the day's
					// caps (daily states 20 and 21), for a skill the guild's level opened.
					int sid = r.Short(), type = r.Byte(), amount = r.Int();
					Guild g = GuildById(role.GuildId);
					int[] skill;
					System.Text.Json.JsonElement row;
					if (g == null || type > 1 || amount <= 0 || !GuildSkillsOf(role).TryGetValue(sid, out skill)
						|| !server.Data.Rows("GuildSkillTemplate").TryGetValue(sid, out row) || server.Data.Int(row, "openLevel", 1) > g.Level) return ERR_GUILD;
					int spent;
					role.Daily.TryGetValue(20 + type, out spent);
					if (spent + amount > (type == 0 ? 1000000 : 1000) || (type == 0 ? role.Gold : role.Diamond) < amount) return ERR_GUILD;
					if (type == 0) role.Gold -= amount;
					else role.Diamond -= amount;
					role.Daily[20 + type] = spent + amount;
					int[] exps = Ints(Text(row, "exps"));
					int max = server.Data.Int(row, "maxLevel", 1);
					if (skill[0] < max) skill[1] += type == 0 ? amount / 100 : amount * 25;
					while (skill[0] < max && skill[1] >= exps[skill[0] - 1])
					{
						skill[1] -= exps[skill[0] - 1];
						skill[0]++;
					}
					if (skill[0] >= max) skill[1] = 0;
					TrialPushNumbers(role);
					PushDaily(role);
					w.Byte(sub).Short(sid).Int(skill[0]).Int(skill[1]);
					return OK;
				}
				case 202206: // getGuildCardListInfo -> UiGuildMainUiWidget.retunCardList: sub, the cards the guild's level opened (sid, level), the cards set up
				{
					Guild g = GuildById(role.GuildId);
					if (g == null) return ERR_GUILD;
					GuildCards cards = GuildCardsOf(role, g);
					w.Byte(sub).Byte(cards.Levels.Count);
					foreach (KeyValuePair<int, int> kv in cards.Levels) w.Short(kv.Key).Int(kv.Value);
					w.Byte(cards.Top.Count);
					foreach (int sid in cards.Top) w.Short(sid);
					return OK;
				}
				case 202207: // requestCardLevelUp(short sid) -> UIGuildCardUpgradeWidget.retunCardLvUp: sub; the level's contribution (needExp), up to level 20
				{
					int sid = r.Short();
					Guild g = GuildById(role.GuildId);
					GuildMember self = MemberOf(role);
					int level;
					if (g == null || self == null || !GuildCardsOf(role, g).Levels.TryGetValue(sid, out level) || level >= 20) return ERR_GUILD;
					int[] need = Ints(Text(server.Data.Rows("GuildCardTemplate")[sid], "needExp"));
					if (level > need.Length) return ERR_GUILD;
					if (self.Contribution < need[level - 1]) return ERR_GUILD_CONTRIBUTION;
					self.Contribution -= need[level - 1];
					role.Daily[22] = self.Contribution;
					GuildCardsOf(role, g).Levels[sid] = level + 1;
					w.Byte(sub);
					return OK;
				}
				case 202208: // requestSetUpCard(byte n, n int sids) -> UIGuildCardUpgradeWidget.returnRequestUpCard: sub; up to three open cards set up
				{
					int n = r.Byte();
					List<int> top = new List<int>();
					for (int i = 0; i < n; i++) top.Add(r.Int());
					Guild g = GuildById(role.GuildId);
					if (g == null || n > 3 || !top.TrueForAll(GuildCardsOf(role, g).Levels.ContainsKey)) return ERR_GUILD;
					GuildCardsOf(role, g).Top = top;
					w.Byte(sub);
					return OK;
				}
				case 200415: // SanguoNetShop.getGuildShopInit -> GuildShopList
					if (GuildById(role.GuildId) == null) return ERR_GUILD;
					WriteGuildShop(w, sub, GuildShopOf(role, false));
					return OK;
				case 200417: // getUpdateGuildShop: a new list for contribution (doubling price)
				{
					GuildMember self = MemberOf(role);
					GuildShop shop = GuildShopOf(role, false);
					int cost = 50 << (shop.Refreshed / 2);
					if (self == null) return ERR_GUILD;
					if (self.Contribution < cost) return ERR_GUILD_CONTRIBUTION;
					self.Contribution -= cost;
					role.Daily[22] = self.Contribution;
					SocialPushDaily(role, 22);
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
					if (self.Contribution < good[3]) return ERR_GUILD_CONTRIBUTION;
					self.Contribution -= good[3];
					role.Daily[22] = self.Contribution;
					SocialPushDaily(role, 22);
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
					a.Target = enemy;
					List<Hero> team = ArenaTeam(enemy);
					w.Byte(sub).Byte(team.Count);
					foreach (Hero h in team) PlayerState.WriteHero(w, h);
					w.Byte(0);
					return OK;
				}
				case 201003: // getGoumai -> returnGoumai: one more challenge (50 diamonds, doubling every two)
				{
					ArenaState a = ArenaOf(role);
					int cost = 50 << (a.Bought5 / 2); // SanguoPlayer.getBuyCountExpendArenaBat
					if (role.Diamond < cost) return ERR_ARENA;
					role.Diamond -= cost;
					a.Bought5++;
					a.DareNumber++;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 201004: // getClearDareCD -> returnClearDareCD: a diamond a started minute
				{
					ArenaState a = ArenaOf(role);
					int cd = (int)Math.Max(0, a.DareCD - Now() / 1000);
					int cost = (cd + 59) / 60; // SanguoPlayer.getBuyCountExpendArenaCD
					if (cd <= 0 || role.Diamond < cost) return ERR_ARENA;
					role.Diamond -= cost;
					a.DareCD = 0;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 201007: // getGetOneWinGift -> returnGetOneWin: the next gift's cooldown, the gift
				{
					ArenaState a = ArenaOf(role);
					if (!a.OneWinReady) return ERR_ARENA;
					a.OneWinReady = false;
					a.OneWinEnd = Now() / 1000 + OneWinSeconds;
					role.Gold += 5000;
					TrialPushNumbers(role);
					w.Byte(sub).Int(OneWinSeconds);
					PlayerState.WriteReward(w, 5000, 0);
					return OK;
				}
				case 200409: // getArenaShopUpdate -> ArenaShopPanel.returnShopCD: the goods again for 50 honour
				{
					ArenaState a = ArenaOf(role);
					if (role.Honor < 50) return ERR_ARENA; // SanguoPlayer.getBuyCountExpendArenaShop(0)
					role.Honor -= 50;
					a.Bought.Clear();
					TrialPushNumbers(role);
					WriteArenaShop(w, sub, a);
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
					trialFights[role] = index;
					w.Byte(sub);
					return OK;
				}
				case 202107: // getDrillInit -> GameActivityDrillEctype.returnDrillInit
					w.Byte(sub).Byte(1);
					WriteDrill(w, DrillOf(role), false);
					return OK;
				case 202108: // getDrillBuy -> returnDrillBuy: one more attempt for diamonds (50, doubling every two)
				{
					Drill d = DrillOf(role);
					int cost = 50 << (d.Bought / 2); // SanguoPlayer.getBuyCountExpendActivityDrill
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
					d.Fighting = true;
					w.Byte(sub).Byte(1);
					WriteDrill(w, d, true);
					return OK;
				}
				case 202132: // requestResetMonster -> returnDrillInit: the chain from the first master (50, doubling every two)
				{
					Drill d = DrillOf(role);
					int cost = 50 << (d.Resets / 2); // SanguoPlayer.getSlRestDiamondCast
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
					WriteDrill(w, d, false);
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
						w.Long(p.Id).Str(p.Nickname).Int(captain == null ? 0 : captain.Sid).Int(p.Level).Int(RolePower(p, true));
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
					l.Target = p;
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
				case 202105: // getLootBuy -> returnSureAdd: one more attempt (50 diamonds, doubling every two)
				{
					Loot l = LootOf(role);
					int cost = 50 << (l.Bought / 2); // SanguoPlayer.getBuyCountExpendActivityLoot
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
				case 202113: // getBossBattleInfo -> GameActivityPanel.retunRequretGetBossBattleInfo
				{
					Boss b = TheBoss();
					BossFighter f = BossFighterOf(role);
					w.Byte(sub).Int(BossSecondsLeft()).Int(BossCd(f)).Int(b.Sid).Int(b.Level).Int(b.Blood)
						.Int(f.Hurt > 0 ? BossRank(f) : -1).Int(f.Hurt);
					List<int> special = new List<int>();
					foreach (int sid in server.Data.Rows("HeroTemplate").Keys)
					{
						if (special.Count < 2) special.Add(sid);
					}
					w.Byte(special.Count);
					foreach (int sid in special) w.Short(sid);
					return OK;
				}
				case 202114: // getIntoBossBattle(byte team) -> returnGetIntoBossBattle: the fight may start
				{
					int team = r.Byte();
					Boss b = TheBoss();
					BossFighter f = BossFighterOf(role);
					if (b.Blood <= 0 || BossCd(f) > 0 || team >= role.Teams.Count || role.Teams[team].Count == 0) return ERR_TRIAL;
					w.Byte(sub);
					return OK;
				}
				case 202115: // requestClearCDTime -> returnClearCdTime: 5 diamonds a started minute
				{
					BossFighter f = BossFighterOf(role);
					int cost = (BossCd(f) / 60 % 60 + 1) * 5;
					if (BossCd(f) <= 0 || role.Diamond < cost) return ERR_TRIAL;
					role.Diamond -= cost;
					f.CdEnd = 0;
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 202116: // getBossBattleRankingInfo -> retunRequretGetBossBattleRankingInfo: the first ten
				{
					List<BossFighter> ranks = BossRanking();
					int n = Math.Min(10, ranks.Count);
					w.Byte(sub).Byte(n);
					for (int i = 0; i < n; i++)
					{
						PlayerState p = ranks[i].Role;
						Hero captain = p.Heroes.Find(h => h.Id == p.CaptainId);
						w.Int(i + 1).Str(p.Nickname).Int(captain == null ? 0 : captain.Sid).Int(ranks[i].Hurt);
					}
					return OK;
				}
				case 201107: // SanguoNetStage.battleEndWorldBoss(win, damage if lost) -> Field.battleEndReturn: sub
				{
					r.Str();
					bool win = r.Bool();
					Boss b = TheBoss();
					int damage = win ? b.Blood : Math.Abs(r.Int());
					damage = Math.Min(damage, b.Blood);
					BossFighter f = BossFighterOf(role);
					f.Hurt += damage;
					f.CdEnd = Now() / 1000 + BossCdSeconds;
					b.Blood -= damage;
					w.Byte(sub);
					return OK;
				}
				case 201501: // SanguoNetMaze.getCurrentMaze(long owner) -> MazePanel.returnInit: owner's name, closed, the maze
				{
					PlayerState owner = RoleById(r.Long()) ?? role;
					Maze m;
					mazes.TryGetValue(owner, out m);
					w.Byte(sub).Str(owner.Nickname).Bool(m == null);
					if (m != null) WriteMaze(w, m);
					return OK;
				}
				case 201502: // newMaze(byte difficulty) -> returnStartNewMaze: the maze of that difficulty
				{
					int difficulty = r.Byte();
					int terrain = 0;
					foreach (KeyValuePair<int, System.Text.Json.JsonElement> row in server.Data.Rows("MazeTemplate"))
					{
						if (server.Data.Int(row.Value, "difficult", 0) == difficulty) { terrain = row.Key; break; }
					}
					System.Text.Json.JsonElement rule;
					if (terrain == 0 || !server.Data.Rows("MazeMonsterTemplate").TryGetValue(difficulty, out rule) || server.Data.Int(rule, "openLv", 1) > role.Level) return ERR_TRIAL;
					if (role.MazeUsed >= 1 + role.MazeBought) return ERR_TRIAL; // MazePanel: one maze a day, plus those bought
					role.MazeUsed++;
					PushMazeCounts(role);
					Maze m = new Maze { Terrain = terrain, Difficulty = difficulty };
					mazes[role] = m;
					w.Byte(sub);
					WriteMaze(w, m);
					return OK;
				}
				case 201503: // enterBox(long owner) -> BattleMaze.enterBoxReturn: one chest, the difficulty's reward item
				{
					Maze m = MazeOf(r.Long());
					if (m == null || m.Boxes >= MazeCount(m, "box")) return ERR_TRIAL;
					m.Boxes++;
					int item = MazeRewardItem(m);
					w.Byte(sub).Byte(1).Bool(item > 0);
					if (item > 0)
					{
						PushItems(role, new List<Item> { Give(role, item, ItemKind(item), 1) });
						WriteItemReward(w, item, 1);
					}
					return OK;
				}
				case 201504: // enterEvent(long owner) -> enterEventReturn: the talk (TalkTemplate sid) and its gold
				{
					Maze m = MazeOf(r.Long());
					if (m == null || m.Events >= MazeCount(m, "mazeevent") || role.Stamina < 5) return ERR_TRIAL;
					m.Events++;
					role.Stamina -= 5;
					role.Gold += 1000 * m.Difficulty;
					TrialPushNumbers(role);
					int talk = 0;
					foreach (int sid in server.Data.Rows("TalkTemplate_EN").Keys) { talk = sid; break; }
					w.Byte(sub).Int(talk);
					PlayerState.WriteReward(w, 1000 * m.Difficulty, 0);
					return OK;
				}
				case 201505: // enterBattle(long owner, bool boss, byte team) -> enterBattleReturn: the fight may start
				{
					Maze m = MazeOf(r.Long());
					bool isBoss = r.Bool();
					int team = r.Byte();
					if (m == null || team >= role.Teams.Count || role.Teams[team].Count == 0 || role.Stamina < 5) return ERR_TRIAL;
					if (!isBoss && m.Monsters >= MazeCount(m, "monster")) return ERR_TRIAL;
					role.Stamina -= 5;
					TrialPushNumbers(role);
					m.Fighting = isBoss ? 2 : 1;
					w.Byte(sub);
					return OK;
				}
				case 201506: // BuyOneChance -> returnBuyOneChance: another maze today (50 diamonds, doubling every two; as many as the VIP level allows)
				{
					int cost = 50 << (role.MazeBought / 2);
					if (role.Diamond < cost || role.MazeBought >= VipPrivilege(role, 9)) return ERR_TRIAL; // VipPriviType.VPT_mgCount
					role.Diamond -= cost;
					role.MazeBought++;
					TrialPushNumbers(role);
					PushMazeCounts(role);
					w.Byte(sub);
					return OK;
				}
				case 201508: // getAssistFriendList -> returnFriendList: the other roles with a maze
				{
					List<PlayerState> owners = new List<PlayerState>();
					foreach (KeyValuePair<PlayerState, Maze> kv in mazes)
					{
						if (kv.Key != role) owners.Add(kv.Key);
					}
					w.Byte(sub).Byte(owners.Count);
					foreach (PlayerState p in owners)
					{
						WriteFriend(w, p);
						WriteMaze(w, mazes[p]);
					}
					return OK;
				}
				case 201109: // SanguoNetStage.battleEndMaze(win) -> Field.battleEndReturn: sub, win, the reward
				{
					r.Str();
					bool win = r.Bool();
					Maze m;
					mazes.TryGetValue(role, out m);
					w.Byte(sub).Bool(win);
					if (!win) return OK;
					int gold = 0;
					if (m != null && m.Fighting == 1) { m.Monsters++; gold = 2000 * m.Difficulty; }
					else if (m != null && m.Fighting == 2) { mazes.Remove(role); gold = 10000 * m.Difficulty; }
					if (m != null) m.Fighting = 0;
					role.Gold += gold;
					TrialPushNumbers(role);
					PlayerState.WriteReward(w, gold, 0);
					return OK;
				}
				case 201401: // SanguoNetGameInvasion.getIntoInvasion(long finder, byte team) -> UiInvasion.HandleMsgOfIntoInvasion
				{
					long finder = r.Long();
					int team = r.Byte();
					Invasion inv;
					PlayerState owner = RoleById(finder);
					if (owner == null || !invasions.TryGetValue(owner, out inv) || inv.Killed || team >= role.Teams.Count || role.Teams[team].Count == 0) return ERR_TRIAL;
					if (InvasionCd(role) > 0) return ERR_TRIAL;
					inv.Fights++;
					invasionFights[role] = inv;
					int heroBlood = 0;
					foreach (long id in role.Teams[team])
					{
						Hero h = role.Heroes.Find(x => x.Id == id);
						if (h != null) heroBlood += h.Level * 100;
					}
					w.Byte(sub).Short(Math.Min(heroBlood, short.MaxValue)).Short(inv.Blood.Count);
					foreach (int[] m in inv.Blood) w.Int(m[0]).Int(FightBlood(m[0], m[1], false));
					return OK;
				}
				case 201403: // getClearInvasionCdTime -> HandleMsgOfClearInvasionCdTime: the price UiInvasion asks (a diamond a started 4 minutes, 15 an hour; none with no cooldown running)
				{
					int cd = InvasionCd(role), cost = (cd % 3600 + 239) / 240 + cd / 3600 * 15;
					if (role.Diamond < cost) return ERR_NO_DIAMOND;
					role.Diamond -= cost;
					invasionCd.Remove(role);
					TrialPushNumbers(role);
					w.Byte(sub);
					return OK;
				}
				case 201108: // SanguoNetStage.battleEndShenmiruqin(win, lost: the monsters' hp left) -> Field.battleEndReturn
				{
					r.Str();
					bool win = r.Bool();
					Invasion inv;
					invasionFights.TryGetValue(role, out inv);
					invasionFights.Remove(role);
					if (inv != null)
					{
						inv.LastHurt = role.Nickname;
						// A loss sends the living monsters' hp left; an invader with none left is killed,
						// unpaid.
						List<int[]> left = new List<int[]>();
						int n = win ? 0 : r.Byte(), blood = 0;
						for (int i = 0; i < n; i++) left.Add(new int[] { r.Int(), Math.Max(0, r.Int()) });
						foreach (int[] m in left) blood += m[1];
						inv.Blood = left;
						inv.Killed = blood == 0;
						if (!inv.Killed)
						{
							inv.Due = true;
							invasionCd[role] = Now() / 1000 + InvasionCdSeconds;
						}
					}
					w.Byte(sub).Bool(win);
					if (!win) return OK;
					int gold = 5000 * (inv == null ? 1 : inv.Level);
					role.Gold += gold;
					TrialPushNumbers(role);
					PlayerState.WriteReward(w, gold, 0);
					return OK;
				}
				case 201102: // SanguoNetStage.battleEndPVPAreba(2, win, 1), passed on by Battle while a rival is fought -> Field.battleEndReturn: sub, win, the reward (honour)
				{
					r.Str();
					bool win = r.Bool();
					ArenaState a = ArenaOf(role);
					PlayerState foe = a.Target;
					if (foe == null) return ERR_ARENA;
					a.Target = null;
					int mine = arenaRanks.IndexOf(role), theirs = arenaRanks.IndexOf(foe);
					if (win && theirs < mine)
					{
						arenaRanks[theirs] = role;
						arenaRanks[mine] = foe;
					}
					arenaReports.Add(new ArenaReport { Attacker = role, Defender = foe, AttackerRank = arenaRanks.IndexOf(role) + 1, DefenderRank = arenaRanks.IndexOf(foe) + 1, Win = win, Time = Now() / 1000 });
					int honour = win ? ArenaWinHonour : ArenaLoseHonour;
					role.Honor += honour;
					if (win && a.OneWinEnd <= Now() / 1000) a.OneWinReady = true;
					if (!win) a.DareCD = Now() / 1000 + ArenaCdSeconds;
					TrialPushNumbers(role);
					w.Byte(sub).Bool(win);
					if (win) PlayerState.WriteReward(w, 0, 0, honor: honour);
					return OK;
				}
				case 201103: // SanguoNetStage.battleEndActive(3 gold mine, 4 library; win) -> Field.battleEndReturn: sub, win, the reward
				case 201104:
				{
					r.Str();
					bool win = r.Bool();
					int index;
					if (!trialFights.TryGetValue(role, out index)) return ERR_TRIAL;
					trialFights.Remove(role);
					w.Byte(sub).Bool(win);
					if (!win) return OK;
					if (sub == 3)
					{
						int gold = 5000 * (index + 1);
						role.Gold += gold;
						TrialPushNumbers(role);
						PlayerState.WriteReward(w, gold, 0);
						return OK;
					}
					int book = 0;
					foreach (int sid in server.Data.Rows("ExpMaterialTemplate").Keys) { book = sid; break; }
					PushItems(role, new List<Item> { Give(role, book, ItemKind(book), 2 * (index + 1)) });
					WriteItemReward(w, book, 2 * (index + 1));
					return OK;
				}
				case 201105: // SanguoNetStage.battleEndPVPQiangduo(5, win) -> Field.battleEndReturn: sub, the fragments won
				{
					r.Str();
					bool win = r.Bool();
					Loot l = LootOf(role);
					if (l.Target == null) return ERR_TRIAL;
					l.Target = null;
					int won = win ? LootFragments : 0;
					role.Fragment += won;
					TrialPushNumbers(role);
					w.Byte(sub).Int(won);
					return OK;
				}
				case 201106: // SanguoNetStage.battleEndShilian(win; lost: per monster its sid and blood left) -> Field.battleEndReturn: sub, the reward
				{
					r.Str();
					bool win = r.Bool();
					Drill d = DrillOf(role);
					if (!d.Fighting) return ERR_TRIAL;
					d.Fighting = false;
					int gold = 0, blood = 0;
					if (win)
					{
						gold = 3000 * (d.Boss + 1);
						role.Gold += gold;
						TrialPushNumbers(role);
					}
					else
					{
						// The blood left, sent in ten-thousandths of each monster's hp.
						int n = r.Byte();
						d.Blood = new List<int[]>();
						for (int i = 0; i < n; i++)
						{
							int sid = r.Int();
							d.Blood.Add(new int[] { sid, FightBlood(sid, Math.Max(0, r.Int()), true) });
							blood += d.Blood[i][1];
						}
					}
					// The master beaten (a loss that leaves it no blood beats it unpaid), the next one
					// waits at full blood; the last ends the chain.
					if (win || blood == 0)
					{
						if (d.Boss + 1 >= d.Chain.Count) d.Won = true;
						else d.Blood = RobotPets(d.Chain[++d.Boss]);
					}
					w.Byte(sub);
					PlayerState.WriteReward(w, gold, 0);
					return OK;
				}
				case 202122: // SanguoNetGameActivity.getMianzhanpai -> GameActivityLoot.returnMianzhanpai: a protection token used
				{
					Item token = role.Items.Find(i => i.Sid == ProtectionToken);
					if (token == null) return ERR_TRIAL;
					Take(role, token, 1);
					int end;
					role.Daily.TryGetValue(19, out end); // DailyState.SNATCH_MZP_CD: the protection's end (seconds)
					role.Daily[19] = (int)Math.Max(end, Now() / 1000) + ProtectionSeconds;
					PushItems(role, new List<Item> { token });
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 202128: // SanguoNetGameActivity.getZhishiJS(byte right answers) -> returnZhishiJS: the quiz's reward
				{
					int right = r.Byte();
					int used, bought;
					role.Daily.TryGetValue(QuizCount, out used);
					role.Daily.TryGetValue(QuizBought, out bought);
					if (right > 10 || used >= 2 + bought) return ERR_TRIAL; // GameActivityZhishiJS: two a day and those bought
					role.Daily[QuizCount] = used + 1;
					int total;
					role.Daily.TryGetValue(QuizTotalRight, out total);
					role.Daily[QuizTotalRight] = total + right;
					int gold = 1000 + 500 * right;
					role.Gold += gold;
					TrialPushNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					PlayerState.WriteReward(w, gold, 0);
					return OK;
				}
				case 202127: // getLink(byte rows right) -> GameActivityLink.returnLink: the puzzle's reward
				{
					int right = r.Byte();
					int used, bought;
					role.Daily.TryGetValue(LinkCount, out used);
					role.Daily.TryGetValue(LinkBought, out bought);
					if (right > 3 || used >= 5 + bought) return ERR_TRIAL; // GameActivityLink: five a day and those bought
					role.Daily[LinkCount] = used + 1;
					int gold = 1000 + 1000 * right;
					role.Gold += gold;
					TrialPushNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					PlayerState.WriteReward(w, gold, 0);
					return OK;
				}
				case 202135: // getLLK -> GameActivityLink's buy: one more puzzle (50 diamonds, doubling every two)
				{
					int bought;
					role.Daily.TryGetValue(LinkBought, out bought);
					int cost = 50 << (bought / 2); // SanguoPlayer.getBuyCountLLK
					if (role.Diamond < cost || bought >= VipPrivilege(role, 11)) return ERR_TRIAL; // VipPriviType.VPT_llkCount
					role.Diamond -= cost;
					role.Daily[LinkBought] = bought + 1;
					TrialPushNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
				case 202136: // getZSJS -> returnBuy: one more quiz (50 diamonds, doubling every two)
				{
					int bought;
					role.Daily.TryGetValue(QuizBought, out bought);
					int cost = 50 << (bought / 2); // SanguoPlayer.getBuyCountZSJS
					if (role.Diamond < cost || bought >= VipPrivilege(role, 12)) return ERR_TRIAL; // VipPriviType.VPT_dtCount
					role.Diamond -= cost;
					role.Daily[QuizBought] = bought + 1;
					TrialPushNumbers(role);
					PushDaily(role);
					w.Byte(sub);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// DailyState keys of the quiz: quizzes done, quizzes bought, right answers in all.
		/// </summary>
		const int QuizCount = 16, QuizBought = 17, QuizTotalRight = 18;

		/// <summary>
		/// DailyState keys of the daily puzzle: puzzles done and bought.
		/// </summary>
		const int LinkCount = 14, LinkBought = 15;

		/// <summary>
		/// An invader a role found on a stage sweep: a master of MonsterRobotTemplate with its
		/// monsters' blood left (monster sid, blood).
		/// </summary>
		public class Invasion
		{
			public long Id;
			public PlayerState Finder;
			public int Type = 1, Level = 1, Robot, Head, Fights, FindTime;
			public string LastHurt = string.Empty;
			public bool Killed, Due;
			public List<int[]> Blood = new List<int[]>();
		}

		const int InvasionCdSeconds = 300;
		readonly Dictionary<PlayerState, Invasion> invasions = new Dictionary<PlayerState, Invasion>();
		readonly Dictionary<PlayerState, Invasion> invasionFights = new Dictionary<PlayerState, Invasion>();
		readonly Dictionary<PlayerState, long> invasionCd = new Dictionary<PlayerState, long>();

		int InvasionCd(PlayerState role)
		{
			long end;
			return invasionCd.TryGetValue(role, out end) ? (int)Math.Max(0, end - Now() / 1000) : 0;
		}

		/// <summary>
		/// The end of a stage sweep reply (StageDetail.returnSaodang): whether an invader shows
		/// up, then the cooldown and the invader (showDaozhe's layout). The role's living invader
		/// shows up again; with none, a new one: the last master of the data, at the role's level.
		/// </summary>
		public void WriteSweepInvasion(PlayerState role, MsgWriter w)
		{
			Invasion inv;
			if (!invasions.TryGetValue(role, out inv) || inv.Killed)
			{
				int robot = 0;
				foreach (int sid in server.Data.Rows("MonsterRobotTemplate").Keys) robot = sid;
				if (robot == 0)
				{
					w.Bool(false);
					return;
				}
				inv = new Invasion { Id = PlayerState.NewId(), Finder = role, Level = role.Level, Robot = robot, FindTime = (int)(Now() / 1000), Blood = RobotPets(robot) };
				System.Text.Json.JsonElement row;
				if (server.Data.Rows("MonsterRobotTemplate").TryGetValue(robot, out row)) inv.Head = server.Data.Int(row, "head", 0);
				invasions[role] = inv;
			}
			inv.Due = true;
			WriteStageInvasion(role, w);
		}

		/// <summary>
		/// The invasion flag of a stage start (StageDetail/HaoyouPopup.readBattleMessage) and, when
		/// set, the cooldown and the invader (showDaozhe's layout) in place of the stage's fight. The
		/// role's living invader shows so once after each fight lost to it, at a stage start or a
		/// sweep. True when it shows.
		/// </summary>
		public bool WriteStageInvasion(PlayerState role, MsgWriter w)
		{
			Invasion inv;
			if (!invasions.TryGetValue(role, out inv) || inv.Killed || !inv.Due)
			{
				w.Bool(false);
				return false;
			}
			inv.Due = false;
			w.Bool(true).Int(InvasionCd(role));
			WriteInvasion(w, inv);
			return true;
		}

		/// <summary>
		/// An invasion as showDaozhe reads it: id, type, level, finder id, monster head, master
		/// sid, finder name, finder head, last to hurt it, blood left, fights, found time, cooldown.
		/// </summary>
		void WriteInvasion(MsgWriter w, Invasion inv)
		{
			int blood = 0;
			foreach (int[] m in inv.Blood) blood += m[1];
			Hero captain = inv.Finder.Heroes.Find(h => h.Id == inv.Finder.CaptainId);
			w.Long(inv.Id).Int(inv.Type).Int(inv.Level).Long(inv.Finder.Id).Short(inv.Head).Short(inv.Robot).Str(inv.Finder.Nickname)
				.Short(captain == null ? 0 : captain.Sid).Str(inv.LastHurt).Int(blood).Int(inv.Fights).Int(inv.FindTime).Int(InvasionCd(inv.Finder));
		}

		/// <summary>
		/// A maze being explored: its MazeTemplate, difficulty, monsters beaten, chests opened,
		/// events met, the fight going on (1 a guard, 2 the lord) and the helpers' lines.
		/// </summary>
		public class Maze
		{
			public int Terrain, Difficulty, Monsters, Boxes, Events, Fighting;
			public List<string> Help = new List<string>();
		}

		readonly Dictionary<PlayerState, Maze> mazes = new Dictionary<PlayerState, Maze>();

		/// <summary>
		/// A privilege's value at the role's VIP level (VipConfigTemplate: Privilege "id,value;..."); 0 when not listed.
		/// </summary>
		int VipPrivilege(PlayerState role, int id)
		{
			foreach (System.Text.Json.JsonElement row in server.Data.Rows("VipConfigTemplate").Values)
			{
				if (server.Data.Int(row, "level", 0) != role.Vip) continue;
				foreach (string pair in row.GetProperty("Privilege").ToString().Split(';'))
				{
					string[] v = pair.Split(',');
					if (v.Length == 2 && int.Parse(v[0]) == id) return int.Parse(v[1]);
				}
			}
			return 0;
		}

		bool ArenaFighting(PlayerState role)
		{
			ArenaState a;
			return arenas.TryGetValue(role, out a) && a.Target != null;
		}

		Maze MazeOf(long owner)
		{
			PlayerState p = RoleById(owner);
			Maze m;
			return p != null && mazes.TryGetValue(p, out m) ? m : null;
		}

		int MazeCount(Maze m, string field)
		{
			System.Text.Json.JsonElement row;
			return server.Data.Rows("MazeTemplate").TryGetValue(m.Terrain, out row) ? server.Data.Int(row, field, 0) : 0;
		}

		/// <summary>
		/// A chest's item: the first reward item of the difficulty (MazeMonsterTemplate).
		/// </summary>
		int MazeRewardItem(Maze m)
		{
			System.Text.Json.JsonElement row;
			if (!server.Data.Rows("MazeMonsterTemplate").TryGetValue(m.Difficulty, out row)) return 0;
			string list = row.GetProperty("rewardItem").ToString();
			return list.Length == 0 ? 0 : int.Parse(list.Split(',')[0]);
		}

		/// <summary>
		/// The item kind of a sid by the table that holds it (1 material, 2 gem, 3 equipment, 5 hero fragment, 7 exp book).
		/// </summary>
		int ItemKind(int sid)
		{
			string[] tables = { "MaterialTemplate", "GemTemplate", "EquipTemplate", "PetFragmentTemplate", "ExpMaterialTemplate" };
			int[] kinds = { 1, 2, 3, 5, 7 };
			for (int i = 0; i < tables.Length; i++)
			{
				if (server.Data.Rows(tables[i]).ContainsKey(sid)) return kinds[i];
			}
			return 1;
		}

		/// <summary>
		/// MazeModel.readMaze (and returnFriendList's maze): terrain, monsters, chests and events
		/// done, the helpers' lines.
		/// </summary>
		static void WriteMaze(MsgWriter w, Maze m)
		{
			w.Short(m.Terrain).Byte(m.Monsters).Byte(m.Boxes).Byte(m.Events).Byte(m.Help.Count);
			foreach (string line in m.Help) w.Str(line);
		}

		/// <summary>
		/// ReadReward with one item: the amounts at 0, itemSIDs = { sid, count }.
		/// </summary>
		static void WriteItemReward(MsgWriter w, int sid, int count)
		{
			w.Int(0);
			for (int i = 0; i < 10; i++) w.Int(0);
			w.Byte(0).Int(2).Int(sid).Int(count).Byte(0).Byte(0);
		}

		/// <summary>
		/// The world boss of the day (BossBloodTemplate sid, level, blood left) and its fighters.
		/// </summary>
		public class Boss
		{
			public int Sid, Level = 1, Blood;
			public List<BossFighter> Fighters = new List<BossFighter>();
		}

		public class BossFighter
		{
			public PlayerState Role;
			public int Hurt;
			/// <summary>
			/// When the next fight is allowed (seconds).
			/// </summary>
			public long CdEnd;
		}

		const int BossCdSeconds = 60;
		Boss boss;

		/// <summary>
		/// The first boss of the data at level 1 and full blood.
		/// </summary>
		Boss TheBoss()
		{
			if (boss != null) return boss;
			boss = new Boss();
			foreach (KeyValuePair<int, System.Text.Json.JsonElement> row in server.Data.Rows("BossBloodTemplate"))
			{
				boss.Sid = row.Key;
				boss.Blood = int.Parse(row.Value.GetProperty("bloods").ToString().Split(',')[0]);
				break;
			}
			return boss;
		}

		BossFighter BossFighterOf(PlayerState role)
		{
			Boss b = TheBoss();
			BossFighter f = b.Fighters.Find(x => x.Role == role);
			if (f == null) b.Fighters.Add(f = new BossFighter { Role = role });
			return f;
		}

		static int BossCd(BossFighter f) { return (int)Math.Max(0, f.CdEnd - Now() / 1000); }

		/// <summary>
		/// The boss stays until the end of the day (UTC).
		/// </summary>
		static int BossSecondsLeft() { return 86400 - (int)(Now() / 1000 % 86400); }

		List<BossFighter> BossRanking()
		{
			List<BossFighter> ranks = TheBoss().Fighters.FindAll(x => x.Hurt > 0);
			ranks.Sort((x, y) => y.Hurt.CompareTo(x.Hurt));
			return ranks;
		}

		int BossRank(BossFighter f) { return BossRanking().IndexOf(f) + 1; }

		/// <summary>
		/// Fragments one plunder wins.
		/// </summary>
		const int LootFragments = 2;

		/// <summary>
		/// Plunder attempts used and bought today, the role being plundered.
		/// </summary>
		public class Loot
		{
			public int Used, Bought;
			public PlayerState Target;
		}

		/// <summary>
		/// The protection token (an item) and the hours of protection from plunder it gives.
		/// </summary>
		const int ProtectionToken = 106, ProtectionSeconds = 7200;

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
		/// A role's power: the strength the game sent for the team (the default one, or the arena one as
		/// ArenaTeam picks it), else the stand-in's own (a role no game plays).
		/// </summary>
		static int RolePower(PlayerState p, bool arena)
		{
			int team = !arena ? p.DefaultTeam : p.Teams[p.Teams.Count - 1].Count > 0 ? p.Teams.Count - 1 : 0;
			if (team < p.Powers.Length && p.Powers[team] >= 0) return p.Powers[team];
			return TeamPower(!arena ? p.Heroes.FindAll(h => p.Teams[team].Contains(h.Id)) : ArenaTeam(p));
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
		/// beat, its monsters' blood left (monster sid, blood), resets, attempts used and bought,
		/// whether a fight with it is going on.
		/// </summary>
		public class Drill
		{
			public List<int> Chain = new List<int>();
			public int Boss, Resets, Used, Bought;
			public bool Won, Fighting;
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
		/// monsters (int sid, int blood: its hp, or for a fight (returnDrillBat) as FightBlood gives it).
		/// </summary>
		void WriteDrill(MsgWriter w, Drill d, bool fight)
		{
			w.Bool(d.Won).Byte(d.Boss).Byte(d.Chain.Count);
			foreach (int sid in d.Chain) w.Short(sid);
			w.Int(d.Resets).Int(d.Used).Int(d.Bought).Byte(d.Blood.Count);
			foreach (int[] m in d.Blood) w.Int(m[0]).Int(fight ? FightBlood(m[0], m[1], false) : m[1]);
		}

		/// <summary>
		/// Blood as the fights read and send it (Character.init, Field.playLose's trial branch): in
		/// ten-thousandths of the monster's hp (MonsterTemplate), from the plain hp that the stand-in
		/// keeps and the screens show against the master's pets, or back to hp (toHp).
		/// </summary>
		int FightBlood(int sid, int blood, bool toHp)
		{
			System.Text.Json.JsonElement row;
			int hp = server.Data.Rows("MonsterTemplate").TryGetValue(sid, out row) ? server.Data.Int(row, "hp", 0) : 0;
			if (hp <= 0) return blood;
			return (int)(toHp ? ((long)blood * hp + 5000) / 10000 : ((long)blood * 10000 + hp / 2) / hp);
		}

		public const int ERR_TRIAL = 32;

		/// <summary>
		/// Attempts each role has used today, by the init sub-operation of the trial.
		/// </summary>
		readonly Dictionary<PlayerState, Dictionary<int, int>> trialsUsed = new Dictionary<PlayerState, Dictionary<int, int>>();

		/// <summary>
		/// The stage index of each role's gold-mine or library fight going on.
		/// </summary>
		readonly Dictionary<PlayerState, int> trialFights = new Dictionary<PlayerState, int>();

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
		/// Seconds between two one-win gifts.
		/// </summary>
		const int OneWinSeconds = 3600;

		/// <summary>
		/// A role's arena day: challenges left, challenges bought, cooldown end (seconds), the
		/// one-win gift (ready, the end of its cooldown in seconds), the rival being fought, and its
		/// shop (sid, count, honour price, item kind; sids bought).
		/// </summary>
		public class ArenaState
		{
			public int DareNumber = 5, Bought5;
			public long DareCD, OneWinEnd;
			public PlayerState Target;
			public bool OneWinReady;
			public List<int[]> Goods = new List<int[]>();
			public HashSet<int> Bought = new HashSet<int>();
		}

		/// <summary>
		/// Honour a won and a lost challenge give; the wait after a lost one (seconds).
		/// </summary>
		const int ArenaWinHonour = 50, ArenaLoseHonour = 10, ArenaCdSeconds = 600;

		/// <summary>
		/// A challenge fought: who attacked whom, both ranks after it, whether the attacker won, when (seconds).
		/// </summary>
		public class ArenaReport
		{
			public PlayerState Attacker, Defender;
			public int AttackerRank, DefenderRank;
			public bool Win;
			public long Time;
		}

		readonly List<ArenaReport> arenaReports = new List<ArenaReport>();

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
				.Int(p.Level).Int(RolePower(p, true)).Byte(team.Count);
			foreach (Hero h in team) w.Short(h.Sid).Short(0).Int(h.Level); // no hat worn
		}

		/// <summary>
		/// returnArenaInit: sub, an int, challenges bought, challenges left, cooldown seconds, the
		/// role itself, its last ten reports (readArenaReport), up to three roles ranked just above it (below for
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
			List<ArenaReport> reports = arenaReports.FindAll(x => x.Attacker == role || x.Defender == role);
			if (reports.Count > 10) reports.RemoveRange(0, reports.Count - 10);
			w.Byte(reports.Count);
			foreach (ArenaReport x in reports)
			{
				Hero captain = x.Attacker.Heroes.Find(h => h.Id == x.Attacker.CaptainId) ?? x.Attacker.Heroes[0];
				w.Byte(0).Str(x.Attacker.Nickname).Str(x.Defender.Nickname).Long(x.Attacker.Id).Long(x.Defender.Id)
					.Int(x.AttackerRank).Int(x.DefenderRank).Bool(x.Win).Long(x.Time).Str(string.Empty).Short(captain.Sid);
			}
			w.Byte(enemies.Count);
			foreach (PlayerState e in enemies) WriteArenaEnemy(w, e);
			w.Bool(a.OneWinReady).Int((int)Math.Max(0, a.OneWinEnd - Now() / 1000));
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

		const int FeastSeconds = 7200, FeastStamina = 30;

		static long FeastDay(long ms) { return ms / 86400000; }

		/// <summary>
		/// NetMessageModel.ReadFeast: the opener's id (0 none), its end (seconds), the guests, when
		/// it was opened (ms).
		/// </summary>
		static void WriteFeast(MsgWriter w, Guild g)
		{
			bool running = g.FeastEnd > Now() / 1000;
			w.Long(running ? g.FeastId : 0).Int((int)g.FeastEnd).Byte(g.FeastGuests.Count);
			foreach (long id in g.FeastGuests) w.Long(id);
			w.Long(g.FeastOpened);
		}

		/// <summary>
		/// A guild's minesweeper board (12 x 8 cells, x-major indexes): cells opened, the mines,
		/// and per role the cells and the mines it opened.
		/// </summary>
		public class GuildMine
		{
			public const int Cells = 96;
			public bool[] Opened = new bool[Cells];
			public HashSet<int> Mines = new HashSet<int>();
			public Dictionary<PlayerState, int[]> Touches = new Dictionary<PlayerState, int[]>();
		}

		readonly Dictionary<Guild, GuildMine> guildMines = new Dictionary<Guild, GuildMine>();

		/// <summary>
		/// The guild's board; a new one has 12 mines spread from the guild's id.
		/// </summary>
		GuildMine MineOf(Guild g)
		{
			GuildMine m;
			if (guildMines.TryGetValue(g, out m)) return m;
			m = new GuildMine();
			Random rnd = new Random((int)g.Id);
			while (m.Mines.Count < 12) m.Mines.Add(rnd.Next(GuildMine.Cells));
			guildMines[g] = m;
			return m;
		}

		/// <summary>
		/// createCleanMineInit: short cell count, a byte per cell (1 opened), byte mine count, the
		/// mines' short indexes, short count, per role name, byte cells, byte mines it opened.
		/// </summary>
		static void WriteMineBoard(MsgWriter w, GuildMine m)
		{
			w.Short(GuildMine.Cells);
			foreach (bool open in m.Opened) w.Bool(open);
			w.Byte(m.Mines.Count);
			foreach (int c in m.Mines) w.Short(c);
			w.Short(m.Touches.Count);
			foreach (KeyValuePair<PlayerState, int[]> kv in m.Touches) w.Str(kv.Key.Nickname).Byte(kv.Value[0]).Byte(kv.Value[1]);
		}

		/// <summary>
		/// A guild build of the day (0 gold, 1 diamonds, 2 diamonds for VIPs), with the costs and
		/// gains UIGuildLevelWidget shows: guild exp and the member's contribution. Reply: sub,
		/// level, exp, exp of the level, exp added, cost, contribution added.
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
				if (role.Gold < cost[0]) return ERR_NO_GOLD;
				role.Gold -= cost[0];
			}
			else
			{
				if (role.Diamond < cost[type]) return ERR_NO_DIAMOND;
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
			SocialPushDaily(role, 22);
			w.Byte(sub).Int(g.Level).Long(g.Exp).Long(GuildLevelExp(g.Level)).Int(exp[type]).Int(cost[type]).Int(contribution[type]);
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
		/// Each role's guild skills: by GuildSkillTemplate sid its level (from 1) and exp in it.
		/// </summary>
		readonly Dictionary<PlayerState, Dictionary<int, int[]>> guildSkills = new Dictionary<PlayerState, Dictionary<int, int[]>>();

		Dictionary<int, int[]> GuildSkillsOf(PlayerState role)
		{
			Dictionary<int, int[]> skills;
			if (!guildSkills.TryGetValue(role, out skills))
			{
				guildSkills[role] = skills = new Dictionary<int, int[]>();
				foreach (int sid in server.Data.Rows("GuildSkillTemplate").Keys) skills[sid] = new int[] { 1, 0 };
			}
			return skills;
		}

		/// <summary>
		/// A role's guild cards: the level of each card open (from 1) and the cards set up.
		/// </summary>
		public class GuildCards
		{
			public SortedDictionary<int, int> Levels = new SortedDictionary<int, int>();
			public List<int> Top = new List<int>();
		}

		readonly Dictionary<PlayerState, GuildCards> guildCards = new Dictionary<PlayerState, GuildCards>();

		/// <summary>
		/// The role's cards, with each card the guild's level opened (GuildCardTemplate openLevel) at level 1.
		/// </summary>
		GuildCards GuildCardsOf(PlayerState role, Guild g)
		{
			GuildCards cards;
			if (!guildCards.TryGetValue(role, out cards)) guildCards[role] = cards = new GuildCards();
			foreach (KeyValuePair<int, System.Text.Json.JsonElement> kv in server.Data.Rows("GuildCardTemplate"))
			{
				if (server.Data.Int(kv.Value, "openLevel", 1) <= g.Level && !cards.Levels.ContainsKey(kv.Key)) cards.Levels[kv.Key] = 1;
			}
			return cards;
		}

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

		/// <summary>The day's maze counts, before the reply that shows them (MazePanel's explorations left).</summary>
		void PushMazeCounts(PlayerState role)
		{
			server.Broadcast(role, new MsgWriter().Short(13).Int(role.MazeUsed).Int(role.MazeBought).ToArray());
		}

		static long Now() { return Server.Clock.ToUnixTimeMilliseconds(); }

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
			SocialBot(); // its guild is there from the start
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
			GuildMember leader = g.Members.Find(m => m.Position == 3) ?? g.Members[0];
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
