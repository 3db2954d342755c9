// Stand-in game server: the requests of the recruit, shops, mail, friends, chat, leaderboards. Answers like Ops.Answer: the payload after
// the status, and the status; null where the request is not one of these. Changes of the role's
// numbers, heroes and bag reach the client as pushes on port 4444 (SanguoPlayer.boardcastHandler).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// A mail in a role's mailbox (NetMessageModel.ReadMail); a reward of gold and diamonds when HasReward.
	/// </summary>
	public class Mail
	{
		public long Id;
		public int Type;
		public string From = string.Empty;
		public string Title = string.Empty;
		public string Content = string.Empty;
		public int Time;
		public bool HasReward;
		public int Gold, Diamond;
	}

	/// <summary>
	/// A role's mailbox, friends, leaderboard likes, shop and recruit state.
	/// </summary>
	public class SocialState
	{
		/// <summary>
		/// Set once the welcome mails (and the server-held role's friendship) were given.
		/// </summary>
		public bool Welcomed;
		public List<Mail> Mails = new List<Mail>();
		public List<long> Friends = new List<long>();
		/// <summary>
		/// When each friendship began (unix seconds): SanguoFriend.time of the friend list.
		/// </summary>
		public Dictionary<long, int> FriendSince = new Dictionary<long, int>();
		/// <summary>
		/// Roles that asked to befriend this one.
		/// </summary>
		public List<long> Requests = new List<long>();
		/// <summary>
		/// Friends this role sent stamina to, with the day (days since 1970) it was sent.
		/// </summary>
		public Dictionary<long, int> GiftSentDay = new Dictionary<long, int>();
		/// <summary>
		/// Stamina gifts from friends: claimed or not.
		/// </summary>
		public Dictionary<long, bool> GiftsReceived = new Dictionary<long, bool>();
		/// <summary>
		/// Likes received on the leaderboards, and the day this role last gave one (-1 never).
		/// </summary>
		public int Likes;
		public int LikedDay = -1;
		/// <summary>
		/// Recruits done so far (picks the next hero once the role has them all), free recruits used and the time (unix
		/// seconds) the next free one is ready, per kind: 0 gold, 1 diamond, 2 super diamond.
		/// </summary>
		public int Recruits;
		public int[] FreeUsed = new int[3];
		public int[] FreeAt = new int[3];
		/// <summary>
		/// The gift and item shops' current offers (ShopTemplate sids), what was bought of them,
		/// and the diamonds the next refresh costs.
		/// </summary>
		public List<int> GiftOffers, ToolOffers;
		public List<int> GiftBought = new List<int>(), ToolBought = new List<int>();
		/// <summary>
		/// Gems bought, by ShopTemplate sid (their purchase limits).
		/// </summary>
		public Dictionary<int, int> GemBought = new Dictionary<int, int>();
		/// <summary>
		/// The activity shop's offers (ShopTemplate sids) and the indexes bought of them.
		/// </summary>
		public List<int> ActivityOffers;
		public List<int> ActivityBought = new List<int>();
		public int ActivityRefreshes;
	}

	public partial class Ops
	{
		/// <summary>
		/// The role the server holds itself (no client plays it): a friend of every new role, it
		/// takes every request made to it and leads a guild.
		/// </summary>
		public const string SocialBotUser = "server-friend";
		public const string SocialBotName = "Sun Quan";
		public const string SocialBotGuild = "Kingdom of Wu";
		/// <summary>
		/// A second role the server holds, whose friend request waits for every new role.
		/// </summary>
		public const string SocialAskerUser = "server-asker";
		public const string SocialAskerName = "Ling Tong";

		/// <summary>
		/// Free recruits per kind (gold, diamond, super diamond) and the wait after each.
		/// </summary>
		static readonly int[] RecruitFreeMax = { 5, 1, 1 };
		static readonly int[] RecruitFreeWait = { 600, 86400, 86400 };
		const int RecruitYQ = 200;

		readonly HashSet<Session> socialGreeted = new HashSet<Session>();
		/// <summary>
		/// Likes given to each hero (by sid) on the hero board.
		/// </summary>
		readonly Dictionary<int, int> heroLikes = new Dictionary<int, int>();

		static int SocialNow() { return (int)Server.Clock.ToUnixTimeSeconds(); }

		static int SocialToday() { return (int)(Server.Clock.ToUnixTimeSeconds() / 86400); }

		int? Social(Session s, PlayerState role, int port, int sub, MsgReader r, MsgWriter w)
		{
			switch (port * 100 + sub)
			{
				case 200302: // SanguoNetMail.getMailGet(long id) -> MailSystemPanel.returnMailGet: the sub byte
				{
					long id = r.Long();
					Mail mail = role.Social.Mails.Find(m => m.Id == id);
					if (mail != null)
					{
						role.Social.Mails.Remove(mail);
						SocialClaim(role, mail);
					}
					w.Byte(sub);
					return OK;
				}
				case 200303: // getMailAllGet -> returnMailAllGet: sub, byte n, n mail ids claimed
				{
					List<Mail> claimed = role.Social.Mails.FindAll(m => m.HasReward);
					if (claimed.Count > 255) claimed.RemoveRange(255, claimed.Count - 255);
					w.Byte(sub).Byte(claimed.Count);
					foreach (Mail m in claimed)
					{
						role.Social.Mails.Remove(m);
						SocialClaim(role, m);
						w.Long(m.Id);
					}
					return OK;
				}
				case 201701: // SanguoNetChatSend.send(short type, text, dest name, long dest id) -> SystemChatPanel.returnSend
					SocialChat(s, role, r.Short(), r.Str(), r.Str(), r.Long());
					return OK;
				case 200701: // SanguoNetAllRank.getAllRank(int type) -> AllRankPanel.returnRankData
					SocialRank(role, sub, r.Int(), w);
					return OK;
				case 200702: // getDianzan(int type, name, int sid) -> returnRankPrefab: sub, no award; a hero by sid, a guild or a role by name
				{
					int type = r.Int();
					string name = r.Str();
					int sid = r.Int();
					PlayerState target = SocialRoleByName(name);
					Guild guild = Guilds.Find(g => g.Name == name);
					bool ofGuild = type == 256 || type == 512 || type == 2048;
					bool known = type == 4096 ? server.Data.Rows("HeroTemplate").ContainsKey(sid) : ofGuild ? guild != null : target != null;
					if (!known || role.Social.LikedDay == SocialToday()) return ERR_SOCIAL;
					role.Social.LikedDay = SocialToday();
					if (type == 4096) heroLikes[sid] = SocialHeroLikes(sid) + 1;
					else if (ofGuild) guild.Likes++;
					else target.Social.Likes++;
					w.Byte(sub).Bool(false);
					return OK;
				}
			}
			if (port == 2019) return SocialFriend(s, role, sub, r, w);
			if (port == 2004) return SocialShop(role, sub, r, w);
			return null;
		}

		/// <summary>
		/// A refused request of these parts (a second like on the same day, a purchase over its
		/// limit or without the money).
		/// </summary>
		public const int ERR_SOCIAL = 40;

		/// <summary>
		/// After a sign-in reply with the role's state: a new role first gets its welcome mails,
		/// the server-held role as a friend and the other server-held role's request; then the mailbox, the waiting friend requests and the
		/// server's notices come as pushes (kinds 6, 7, 9 and 10), once per connection.
		/// </summary>
		void SocialAfterSignIn(Session s, int port)
		{
			PlayerState role = s.Role;
			if ((port != 1996 && port != 1997 && port != 1998) || role == null) return;
			lock (server.sync)
			{
				if (!socialGreeted.Add(s)) return;
				if (!role.Social.Welcomed)
				{
					role.Social.Welcomed = true;
					role.Social.Mails.Add(new Mail
					{
						Id = PlayerState.NewId(), Type = 1, From = SocialBotName, Time = SocialNow(),
						Title = "Welcome", Content = "Welcome to the Three Kingdoms! Here is a gift for the road.",
						HasReward = true, Gold = 5000, Diamond = 50,
					});
					role.Social.Mails.Add(new Mail
					{
						Id = PlayerState.NewId(), Type = 1, From = SocialBotName, Time = SocialNow() - 1,
						Title = "Guild news", Content = "My guild welcomes new members. Look for it in the guild list!",
					});
					// The server-held role is a friend from the day before, with its stamina gift waiting.
					PlayerState bot = SocialBot();
					if (bot != role && !role.Social.Friends.Contains(bot.Id))
					{
						SocialBefriend(role, bot);
						role.Social.FriendSince[bot.Id] = bot.Social.FriendSince[role.Id] = SocialNow() - 86400;
					}
					PlayerState asker = SocialAsker();
					if (asker != role && !role.Social.Requests.Contains(asker.Id)) role.Social.Requests.Add(asker.Id);
				}
				foreach (Mail m in role.Social.Mails)
				{
					MsgWriter w = new MsgWriter().Short(6);
					SocialWriteMail(w, m);
					s.Send(Frame.Broadcast(w.ToArray()));
				}
				foreach (long id in role.Social.Requests)
				{
					PlayerState from = SocialRole(id);
					if (from == null) continue;
					MsgWriter w = new MsgWriter().Short(7);
					SocialWriteFriend(w, from, 0);
					s.Send(Frame.Broadcast(w.ToArray()));
				}
				foreach (string[] texts in new[] { server.Marquee, server.DropDown })
				{
					if (texts.Length == 0) continue;
					MsgWriter w = new MsgWriter().Short(texts == server.Marquee ? 9 : 10).Byte(texts.Length);
					foreach (string t in texts) w.Str(t);
					s.Send(Frame.Broadcast(w.ToArray()));
				}
			}
		}

		static void SocialWriteMail(MsgWriter w, Mail m)
		{
			w.Long(m.Id).Int(m.Type).Byte(0).Str(m.From).Str(string.Empty).Int(m.Time).Str(m.Title).Str(m.Content).Bool(m.HasReward);
			if (m.HasReward) PlayerState.WriteReward(w, m.Gold, m.Diamond);
		}

		void SocialClaim(PlayerState role, Mail m)
		{
			if (!m.HasReward) return;
			role.Gold += m.Gold;
			role.Diamond += m.Diamond;
			SocialPushNumbers(role);
		}

		/// <summary>
		/// Push kind 1: the role's numbers (gold, diamonds, stamina...).
		/// </summary>
		void SocialPushNumbers(PlayerState role)
		{
			MsgWriter w = new MsgWriter().Short(1);
			role.WriteNumbers(w);
			Push(role, Frame.Broadcast(w.ToArray()));
		}

		/// <summary>
		/// The server-held role, made on first need.
		/// </summary>
		PlayerState SocialBot()
		{
			Account a = server.Accounts.GetOrAdd(SocialBotUser, u => new Account { User = u });
			if (a.Role == null)
			{
				a.Role = PlayerState.Create(SocialBotName, server.Data, null);
				a.Role.Level = 5;
				a.Role.Social.Welcomed = true;
				Guild g = new Guild { Id = PlayerState.NewId(), Name = SocialBotGuild, Notice = "Sun Quan's guild welcomes every lord." };
				Guilds.Add(g);
				AddMember(g, a.Role, 3);
			}
			return a.Role;
		}

		/// <summary>
		/// The server-held role that asks every new role to be friends, made on first need.
		/// </summary>
		PlayerState SocialAsker()
		{
			Account a = server.Accounts.GetOrAdd(SocialAskerUser, u => new Account { User = u });
			if (a.Role == null)
			{
				a.Role = PlayerState.Create(SocialAskerName, server.Data, null);
				a.Role.Social.Welcomed = true;
			}
			return a.Role;
		}

		PlayerState SocialRole(long id)
		{
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role.Id == id) return a.Role;
			}
			return null;
		}

		PlayerState SocialRoleByName(string name)
		{
			foreach (Account a in server.Accounts.Values)
			{
				if (a.Role != null && a.Role.Nickname == name) return a.Role;
			}
			return null;
		}

		bool SocialOnline(PlayerState p)
		{
			lock (sessions)
			{
				foreach (Session s in sessions)
				{
					if (s.Role == p) return true;
				}
			}
			return false;
		}

		static int SocialCaptainSid(PlayerState p)
		{
			foreach (Hero h in p.Heroes)
			{
				if (h.Id == p.CaptainId) return h.Sid;
			}
			return p.Heroes.Count > 0 ? p.Heroes[0].Sid : 0;
		}

		/// <summary>
		/// NetMessageModel.ReadFriend: id, name, level, hero sid, rank, guild id and name, time, online.
		/// </summary>
		void SocialWriteFriend(MsgWriter w, PlayerState p, int time)
		{
			w.Long(p.Id).Str(p.Nickname).Int(p.Level).Short(SocialCaptainSid(p)).Int(0).Long(p.GuildId).Str(string.Empty).Int(time).Bool(SocialOnline(p));
		}

		#region 聊天
		/// <summary>
		/// A line said: world (3) goes to every other signed-in role, private (4) to the named
		/// role, guild (5) to the other members of the guild; as push kind 11 (NetMessageModel.ReadChat).
		/// </summary>
		void SocialChat(Session from, PlayerState role, int type, string text, string destName, long destId)
		{
			MsgWriter w = new MsgWriter().Short(11);
			w.Short(type).Str(role.Nickname).Long(role.Id).Str(text).Str(destName).Long(destId).Short(SocialCaptainSid(role));
			byte[] frame = Frame.Broadcast(w.ToArray());
			Session[] all;
			lock (sessions) all = sessions.ToArray();
			foreach (Session s in all)
			{
				PlayerState p = s.Role;
				if (p == null || p == role) continue;
				if ((type == 4 && p.Id != destId) || (type == 5 && (role.GuildId <= 0 || p.GuildId != role.GuildId))) continue;
				s.Send(frame);
			}
		}
		#endregion

		#region 排行榜
		/// <summary>
		/// returnRankData: sub, whether this role gave its like today, a long more on the like
		/// boards and one on the hero board, a long, byte n rows (name, icon hero sid, value, likes).
		/// The role boards rank every role: level (1), power (2), arena place (4, first place
		/// first), arena power (8), stars (16), stages cleared (32), bandits killed (64), world boss
		/// damage (128), likes (1024), quiz answers (8192); the guild boards every guild: level
		/// (256), today's contribution (512), likes (2048); the hero board (4096) the heroes of
		/// PlayerTemplate 3005 by their likes.
		/// </summary>
		void SocialRank(PlayerState role, int sub, int type, MsgWriter w)
		{
			w.Byte(sub).Bool(role.Social.LikedDay == SocialToday());
			if (type == 1024 || type == 2048) w.Long(0);
			if (type == 4096) w.Long(0);
			w.Long(0);
			SocialBot();
			EnsureArenaRanks();
			// name, icon, value, likes, order among equals
			List<Tuple<string, int, int, int, long>> rows = new List<Tuple<string, int, int, int, long>>();
			if (type == 256 || type == 512 || type == 2048)
			{
				foreach (Guild g in Guilds)
				{
					int value = type == 256 ? g.Level : type == 2048 ? g.Likes : 0;
					foreach (GuildMember m in g.Members) value += type == 512 ? m.TodayContribution : 0;
					PlayerState leader = (g.Members.Find(m => m.Position == 3) ?? g.Members[0]).Role;
					rows.Add(Tuple.Create(g.Name, SocialCaptainSid(leader), value, g.Likes, g.Id));
				}
			}
			else if (type == 4096)
			{
				foreach (int sid in Ints(Text(server.Data.Rows("PlayerTemplate")[3005], "levelUpExps")))
				{
					rows.Add(Tuple.Create(SocialHeroName(sid), sid, SocialHeroLikes(sid), SocialHeroLikes(sid), (long)sid));
				}
			}
			else
			{
				foreach (Account a in server.Accounts.Values)
				{
					PlayerState p = a.Role;
					if (p != null) rows.Add(Tuple.Create(p.Nickname, SocialCaptainSid(p), SocialRankValue(p, type), p.Social.Likes, p.Id));
				}
			}
			int order = type == 4 ? -1 : 1;
			rows.Sort((a, b) => a.Item3 != b.Item3 ? order * b.Item3.CompareTo(a.Item3) : a.Item5.CompareTo(b.Item5));
			if (rows.Count > 50) rows.RemoveRange(50, rows.Count - 50);
			w.Byte(rows.Count);
			foreach (Tuple<string, int, int, int, long> row in rows) w.Str(row.Item1).Int(row.Item2).Int(row.Item3).Int(row.Item4);
		}

		int SocialRankValue(PlayerState p, int type)
		{
			switch (type)
			{
				case 1: return p.Level;
				case 2: return RolePower(p, false);
				case 8: return RolePower(p, true);
				case 4: return arenaRanks.IndexOf(p) + 1;
				case 16:
				{
					int stars = 0;
					foreach (StageState st in p.Stages) foreach (int star in st.Stars) stars += star;
					return stars;
				}
				case 32: return p.Stages.FindAll(st => st.Played).Count;
				case 64:
				{
					int killed = 0;
					foreach (Invasion inv in invasions.Values) if (inv.Killed && inv.LastHurt == p.Nickname) killed++;
					return killed;
				}
				case 128:
				{
					BossFighter f = TheBoss().Fighters.Find(x => x.Role == p);
					return f == null ? 0 : f.Hurt;
				}
				case 8192:
				{
					int right;
					p.Daily.TryGetValue(QuizTotalRight, out right);
					return right;
				}
			}
			return p.Social.Likes;
		}
		int SocialHeroLikes(int sid)
		{
			int likes;
			heroLikes.TryGetValue(sid, out likes);
			return likes;
		}

		/// <summary>
		/// A hero's name: the text of its HeroTemplate name in the texts beside the data (lang1.txt).
		/// </summary>
		string SocialHeroName(int sid)
		{
			JsonElement row;
			string file = Path.Combine(server.DataDir, "..", "Localization", "lang1.txt");
			if (!server.Data.Rows("HeroTemplate").TryGetValue(sid, out row) || !File.Exists(file)) return string.Empty;
			string id = server.Data.Int(row, "name", 0) + "\t";
			foreach (string line in File.ReadLines(file)) if (line.StartsWith(id)) return line.Substring(id.Length);
			return string.Empty;
		}
		#endregion

		#region 好友
		int SocialFriend(Session s, PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			SocialState me = role.Social;
			switch (sub)
			{
				case 1: // getFriendInit -> SanguoPlayer.setFriendState: friends, requests, gifts received, gifts sent today
				{
					w.Byte(sub).Byte(me.Friends.Count);
					foreach (long id in me.Friends) SocialWriteFriend(w, SocialRole(id), me.FriendSince[id]);
					List<PlayerState> asking = new List<PlayerState>();
					foreach (long id in me.Requests)
					{
						PlayerState p = SocialRole(id);
						if (p != null) asking.Add(p);
					}
					w.Byte(asking.Count);
					foreach (PlayerState p in asking) SocialWriteFriend(w, p, 0);
					w.Byte(me.GiftsReceived.Count);
					foreach (KeyValuePair<long, bool> kv in me.GiftsReceived) w.Long(kv.Key).Bool(kv.Value);
					List<long> sent = new List<long>();
					foreach (KeyValuePair<long, int> kv in me.GiftSentDay)
					{
						if (kv.Value == SocialToday()) sent.Add(kv.Key);
					}
					w.Byte(sent.Count);
					foreach (long id in sent) w.Long(id);
					return OK;
				}
				case 3: // getFriendReq(long id, name) -> returnFriendReq; the server-held role takes it at once
				{
					PlayerState target = SocialRole(r.Long());
					if (target != null && target != role && !me.Friends.Contains(target.Id))
					{
						if (target == SocialBot())
						{
							SocialBefriend(role, target);
						}
						else if (!target.Social.Requests.Contains(role.Id))
						{
							target.Social.Requests.Add(role.Id);
							MsgWriter push = new MsgWriter().Short(7);
							SocialWriteFriend(push, role, 0);
							Push(target, Frame.Broadcast(push.ToArray()));
						}
					}
					w.Byte(sub);
					return OK;
				}
				case 4: // getFriendDel(long id) -> returnFriendDel
				{
					long id = r.Long();
					PlayerState other = SocialRole(id);
					me.Friends.Remove(id);
					me.FriendSince.Remove(id);
					if (other != null)
					{
						other.Social.Friends.Remove(role.Id);
						other.Social.FriendSince.Remove(role.Id);
					}
					w.Byte(sub);
					return OK;
				}
				case 5: // getFriendAdd(long id) -> returnFriendAdd: the asker becomes a friend
				{
					long id = r.Long();
					PlayerState other = SocialRole(id);
					if (me.Requests.Remove(id) && other != null) SocialBefriend(role, other);
					w.Byte(sub);
					return OK;
				}
				case 6: // getFriendDelreq(long id) -> returnFriendDelreq
					me.Requests.Remove(r.Long());
					w.Byte(sub);
					return OK;
				case 8: // getFriendSelList(key) -> returnFriendSelList: roles whose name holds the key
				{
					string key = r.Str();
					List<PlayerState> found = new List<PlayerState>();
					SocialBot();
					foreach (Account a in server.Accounts.Values)
					{
						if (a.Role != null && a.Role != role && a.Role.Nickname.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0) found.Add(a.Role);
					}
					SocialWriteFriendList(w, sub, found);
					return OK;
				}
				case 9: // getRecommend -> returnRecommend: roles not yet friends, the server-held one first
				{
					List<PlayerState> found = new List<PlayerState>();
					PlayerState bot = SocialBot();
					if (bot != role && !me.Friends.Contains(bot.Id)) found.Add(bot);
					foreach (Account a in server.Accounts.Values)
					{
						if (a.Role != null && a.Role != role && a.Role != bot && !me.Friends.Contains(a.Role.Id) && found.Count < 10) found.Add(a.Role);
					}
					SocialWriteFriendList(w, sub, found);
					return OK;
				}
				case 11: // getZengsong(byte n, n ids) -> returnZSClicked: stamina sent to each friend once a day
				{
					int n = r.Byte();
					for (int i = 0; i < n; i++)
					{
						long id = r.Long();
						PlayerState other = SocialRole(id);
						int day;
						if (other == null || !me.Friends.Contains(id) || (me.GiftSentDay.TryGetValue(id, out day) && day == SocialToday())) continue;
						me.GiftSentDay[id] = SocialToday();
						other.Social.GiftsReceived[role.Id] = false;
					}
					w.Byte(sub);
					return OK;
				}
				case 12: // getLingqu(byte n, n ids) -> returnLQClicked: sub, the stamina gained (2 a gift)
				{
					int n = r.Byte();
					int gained = 0;
					for (int i = 0; i < n; i++)
					{
						long id = r.Long();
						bool claimed;
						if (!me.GiftsReceived.TryGetValue(id, out claimed) || claimed) continue;
						me.GiftsReceived[id] = true;
						int add = Math.Min(2, Math.Max(0, role.TiliMaxMax - role.Stamina));
						role.Stamina += add;
						gained += add;
					}
					if (gained > 0) SocialPushNumbers(role);
					w.Byte(sub).Int(gained);
					return OK;
				}
			}
			return Unhandled(2019, sub);
		}

		void SocialWriteFriendList(MsgWriter w, int sub, List<PlayerState> roles)
		{
			if (roles.Count > 255) roles.RemoveRange(255, roles.Count - 255);
			w.Byte(sub).Byte(roles.Count);
			foreach (PlayerState p in roles) SocialWriteFriend(w, p, 0);
		}

		/// <summary>
		/// Makes the two roles friends; the server-held role sends its new friend stamina at once.
		/// </summary>
		void SocialBefriend(PlayerState a, PlayerState b)
		{
			int now = SocialNow();
			foreach (PlayerState[] pair in new[] { new[] { a, b }, new[] { b, a } })
			{
				SocialState st = pair[0].Social;
				st.Requests.Remove(pair[1].Id);
				if (!st.Friends.Contains(pair[1].Id)) st.Friends.Add(pair[1].Id);
				st.FriendSince[pair[1].Id] = now;
			}
			PlayerState bot = SocialBot();
			if (a == bot || b == bot)
			{
				PlayerState other = a == bot ? b : a;
				bot.Social.GiftSentDay[other.Id] = SocialToday();
				other.Social.GiftsReceived[bot.Id] = false;
			}
		}
		#endregion

		#region 招募 商店
		/// <summary>
		/// The recruits (7 gold, 8 diamond, 19 super diamond, 18 friendship points) and the shops:
		/// gems (1, 2), gift packs (20-22), items (23-25), the mystery shop (11-13).
		/// </summary>
		int? SocialShop(PlayerState role, int sub, MsgReader r, MsgWriter w)
		{
			switch (sub)
			{
				case 7:
				case 8:
				case 19:
					return SocialRecruit(role, sub, sub == 7 ? 0 : sub == 8 ? 1 : 2, r.Bool(), w);
				case 18:
					return SocialRecruit(role, sub, -1, false, w);
				case 1: // getGemShopInit -> SanguoNetShop.returnGemShopInit
					SocialWriteGemShop(role, sub, w);
					return OK;
				case 2: // getGemShopBuy(short sid, int num) -> ShopLayer.returnGaomaiShop: sub, int n, n x (short sid, int num)
				{
					int sid = r.Short();
					int num = r.Int();
					JsonElement row;
					int bought;
					role.Social.GemBought.TryGetValue(sid, out bought);
					if (num <= 0 || !SocialGoods("GemTemplate").TryGetValue(sid, out row) || bought + num > GemDailyMax) return ERR_SOCIAL;
					if (!SocialPay(role, 2, server.Data.Int(row, "buyPrice", 0) * num)) return ERR_SOCIAL;
					role.Social.GemBought[sid] = bought + num;
					SocialGive(role, sid, num, 2);
					w.Byte(sub).Int(1).Short(sid).Int(num);
					return OK;
				}
				case 20: // getGiftShopInit -> returnGiftShopInit
				case 23: // getToolShopInit -> returnToolShopInit
					SocialWriteOffers(role, sub, sub == 20, w);
					return OK;
				case 21: // getGiftShopBuy(short sid) -> returnGiftShopBuy: the sub byte
				case 24: // getToolShopBuy(short sid) -> returnToolShopBuy
				{
					bool gift = sub == 21;
					int sid = r.Short();
					List<int> offers = SocialOffers(role, gift);
					List<int> bought = gift ? role.Social.GiftBought : role.Social.ToolBought;
					JsonElement row;
					if (!offers.Contains(sid) || bought.Contains(sid) || !SocialGoods(gift ? "GiftTemplate" : "MaterialTemplate").TryGetValue(sid, out row)) return ERR_SOCIAL;
					if (!SocialPay(role, 2, (int)Math.Ceiling(server.Data.Int(row, "buyPrice", 0) * (ShopDisc / 100.0f)))) return ERR_SOCIAL;
					bought.Add(sid);
					SocialGive(role, sid, 1, gift ? 4 : 1);
					w.Byte(sub);
					return OK;
				}
				case 22: // getGiftShopUp -> returnGiftShopUp (the init layout); costs diamonds by today's refreshes
				case 25: // getToolShopUp -> returnToolShopUp
				{
					bool gift = sub == 22;
					int key = gift ? 26 : 27; // DailyState.REFRESHDISCOUNT_SHOP_GIFT/PROP_REFRESH_COUNT
					int done;
					role.Daily.TryGetValue(key, out done);
					if (!SocialPay(role, 2, (int)(20 * Math.Pow(2, done / 2)))) return ERR_SOCIAL;
					role.Daily[key] = done + 1;
					SocialPushDaily(role, key);
					List<int> offers = SocialOffers(role, gift);
					if (offers.Count > 1)
					{
						offers.Add(offers[0]);
						offers.RemoveAt(0);
					}
					(gift ? role.Social.GiftBought : role.Social.ToolBought).Clear();
					SocialWriteOffers(role, sub, gift, w);
					return OK;
				}
				case 11: // requestGetShopList -> ActivityShopWidget.retunRequretGetList
					SocialWriteActivityShop(role, sub, w);
					return OK;
				case 13: // requestRefreshShopList -> retunRequretRefresh: 50 diamonds, the offers turn
				{
					if (!SocialPay(role, 2, 50)) return ERR_SOCIAL;
					role.Social.ActivityRefreshes++;
					List<int> offers = SocialActivityOffers(role);
					if (offers.Count > 1)
					{
						offers.Add(offers[0]);
						offers.RemoveAt(0);
					}
					role.Social.ActivityBought.Clear();
					SocialWriteActivityShop(role, sub, w);
					return OK;
				}
				case 12: // requestBuy(byte index) -> FunCallBackBuyReturn: sub, the reward (the item bought)
				{
					int index = r.Byte();
					List<int> offers = SocialActivityOffers(role);
					if (index >= offers.Count || role.Social.ActivityBought.Contains(index)) return ERR_SOCIAL;
					int sid = offers[index];
					int moneyType, price, rawType;
					SocialActivityPrice(sid, out moneyType, out price, out rawType);
					if (!SocialPay(role, moneyType, price)) return ERR_SOCIAL;
					role.Social.ActivityBought.Add(index);
					SocialGive(role, sid, 1, rawType);
					w.Byte(sub).Int(0).Int(0).Int(0);
					for (int i = 0; i < 8; i++) w.Int(0);
					w.Byte(0).Int(2).Int(sid).Int(1).Byte(0).Byte(0);
					return OK;
				}
			}
			return null;
		}

		/// <summary>
		/// Gift and item shop discount (percent of the price), and how many of a gem may be bought a day.
		/// </summary>
		const int ShopDisc = 80;
		const int GemDailyMax = 5;

		/// <summary>
		/// The shops' goods: the rows of an item table with sids 500-599.
		/// </summary>
		SortedDictionary<int, JsonElement> SocialGoods(string table)
		{
			SortedDictionary<int, JsonElement> goods = new SortedDictionary<int, JsonElement>();
			foreach (KeyValuePair<int, JsonElement> kv in server.Data.Rows(table))
			{
				if (kv.Key >= 500 && kv.Key < 600) goods[kv.Key] = kv.Value;
			}
			return goods;
		}

		List<int> SocialOffers(PlayerState role, bool gift)
		{
			List<int> offers = gift ? role.Social.GiftOffers : role.Social.ToolOffers;
			if (offers == null)
			{
				offers = new List<int>(SocialGoods(gift ? "GiftTemplate" : "MaterialTemplate").Keys);
				if (gift) role.Social.GiftOffers = offers;
				else role.Social.ToolOffers = offers;
			}
			return offers;
		}

		/// <summary>
		/// returnGiftShopInit/returnToolShopInit: sub, byte n offers (short sid, int num, int price,
		/// int discount), byte n sids bought.
		/// </summary>
		void SocialWriteOffers(PlayerState role, int sub, bool gift, MsgWriter w)
		{
			SortedDictionary<int, JsonElement> goods = SocialGoods(gift ? "GiftTemplate" : "MaterialTemplate");
			List<int> offers = SocialOffers(role, gift);
			List<int> bought = gift ? role.Social.GiftBought : role.Social.ToolBought;
			w.Byte(sub).Byte(offers.Count);
			foreach (int sid in offers) w.Short(sid).Int(1).Int(server.Data.Int(goods[sid], "buyPrice", 0)).Int(ShopDisc);
			w.Byte(bought.Count);
			foreach (int sid in bought) w.Short(sid);
		}

		/// <summary>
		/// returnGemShopInit: sub, short n gems (sid, name, desc, sprite, kind, index, money type,
		/// price, price paid, lifetime limit and bought, daily limit and bought, icon kind,
		/// quality, no time window).
		/// </summary>
		void SocialWriteGemShop(PlayerState role, int sub, MsgWriter w)
		{
			SortedDictionary<int, JsonElement> goods = SocialGoods("GemTemplate");
			w.Byte(sub).Short(goods.Count);
			int index = 0;
			foreach (KeyValuePair<int, JsonElement> kv in goods)
			{
				int price = server.Data.Int(kv.Value, "buyPrice", 0);
				int bought;
				role.Social.GemBought.TryGetValue(kv.Key, out bought);
				string sprite = kv.Value.TryGetProperty("sprite", out JsonElement e) ? e.GetString() : string.Empty;
				w.Short(kv.Key).Int(server.Data.Int(kv.Value, "name", 0)).Int(server.Data.Int(kv.Value, "desc", 0)).Str(sprite)
					.Int(4).Int(index++).Int(2).Int(price).Int(price).Int(0).Int(0).Int(GemDailyMax).Int(bought).Int(0)
					.Int(server.Data.Int(kv.Value, "quality", 1)).Bool(false);
			}
		}

		/// <summary>
		/// The mystery shop's eight slots: the shops' goods in turn, gift packs first.
		/// </summary>
		List<int> SocialActivityOffers(PlayerState role)
		{
			if (role.Social.ActivityOffers == null)
			{
				List<int> offers = new List<int>();
				List<int> goods = new List<int>();
				foreach (string table in new[] { "GiftTemplate", "GemTemplate", "MaterialTemplate" }) goods.AddRange(SocialGoods(table).Keys);
				for (int i = 0; i < 8 && goods.Count > 0; i++) offers.Add(goods[i % goods.Count]);
				role.Social.ActivityOffers = offers;
			}
			return role.Social.ActivityOffers;
		}

		/// <summary>
		/// A mystery shop slot's price: gift packs and gems in diamonds (their price), the rest in gold
		/// (ten times theirs); and the item kind.
		/// </summary>
		void SocialActivityPrice(int sid, out int moneyType, out int price, out int rawType)
		{
			JsonElement row;
			if (SocialGoods("GiftTemplate").TryGetValue(sid, out row)) { moneyType = 2; rawType = 4; price = server.Data.Int(row, "buyPrice", 0); return; }
			if (SocialGoods("GemTemplate").TryGetValue(sid, out row)) { moneyType = 2; rawType = 2; price = server.Data.Int(row, "buyPrice", 0); return; }
			SocialGoods("MaterialTemplate").TryGetValue(sid, out row);
			moneyType = 1;
			rawType = 1;
			price = server.Data.Int(row, "buyPrice", 0) * 10;
		}

		/// <summary>
		/// retunRequretGetList/retunRequretRefresh: sub, int refreshes, byte n slots (short sid, int
		/// num, int money type, int price), byte n slot indexes bought.
		/// </summary>
		void SocialWriteActivityShop(PlayerState role, int sub, MsgWriter w)
		{
			List<int> offers = SocialActivityOffers(role);
			w.Byte(sub).Int(role.Social.ActivityRefreshes).Byte(offers.Count);
			foreach (int sid in offers)
			{
				int moneyType, price, rawType;
				SocialActivityPrice(sid, out moneyType, out price, out rawType);
				w.Short(sid).Int(1).Int(moneyType).Int(price);
			}
			w.Byte(role.Social.ActivityBought.Count);
			foreach (int index in role.Social.ActivityBought) w.Byte(index);
		}

		/// <summary>
		/// Takes money of a kind (1 gold, 2 diamonds, 10 friendship points); false when short.
		/// </summary>
		bool SocialPay(PlayerState role, int moneyType, int amount)
		{
			if (moneyType == 1)
			{
				if (role.Gold < amount) return false;
				role.Gold -= amount;
			}
			else if (moneyType == 2)
			{
				if (role.Diamond < amount) return false;
				role.Diamond -= amount;
			}
			else
			{
				if (role.FriendshipDot < amount) return false;
				role.FriendshipDot -= amount;
			}
			SocialPushNumbers(role);
			return true;
		}

		/// <summary>
		/// Puts num of item sid into the bag (RawType the item kind) and pushes the changed entry (kind 2).
		/// </summary>
		void SocialGive(PlayerState role, int sid, int num, int rawType)
		{
			Item item = role.Items.Find(i => i.Sid == sid && i.RawType == rawType);
			if (item == null)
			{
				item = new Item { Sid = sid, Id = PlayerState.NewId(), Num = 0, RawType = rawType };
				role.Items.Add(item);
			}
			item.Num += num;
			MsgWriter w = new MsgWriter().Short(2).Short(1);
			PlayerState.WriteItem(w, item);
			Push(role, Frame.Broadcast(w.ToArray()));
		}

		/// <summary>
		/// Push kind 5: one daily state.
		/// </summary>
		void SocialPushDaily(PlayerState role, int key)
		{
			MsgWriter w = new MsgWriter().Short(5).Byte(1).Short(key).Int(role.Daily[key]);
			Push(role, Frame.Broadcast(w.ToArray()));
		}

		/// <summary>
		/// TavrenLayer.returnZhaomuGet: sub, for a paid kind the free recruits used and the seconds
		/// until the next free one, then byte n results (short 6, int hero sid). A single recruit is
		/// free when one is left and its wait is over; else it costs the price the login gave
		/// (SanguoPlayer PT/GJ/CJ/YQ money), and brings a bonus item a recruit. Heroes come from HeroTemplate, those the role lacks first; a new one joins
		/// the role (push kind 3), one it has turns into its stones (HeroTemplate stoneSid x
		/// stoneConvertNum, push kind 2).
		/// </summary>
		int SocialRecruit(PlayerState role, int sub, int kind, bool ten, MsgWriter w)
		{
			SocialState st = role.Social;
			int now = SocialNow();
			if (kind < 0)
			{
				if (!SocialPay(role, 10, RecruitYQ)) return ERR_SOCIAL;
			}
			else if (!ten && st.FreeUsed[kind] < RecruitFreeMax[kind] && now >= st.FreeAt[kind])
			{
				st.FreeUsed[kind]++;
				st.FreeAt[kind] = now + RecruitFreeWait[kind];
				role.Daily[28 + kind] = st.FreeAt[kind]; // DailyState.SHOP_FREE_MONEY/GOLD/SUPER_GOLD_PET_CD
				SocialPushDaily(role, 28 + kind);
			}
			else
			{
				int[][] prices = { new[] { 10000, 90000 }, new[] { 280, 2500 }, new[] { 500, 4500 } };
				if (!SocialPay(role, kind == 0 ? 1 : 2, prices[kind][ten ? 1 : 0])) return ERR_SOCIAL;
			}
			w.Byte(sub);
			if (kind >= 0) w.Int(st.FreeUsed[kind]).Int(Math.Max(0, st.FreeAt[kind] - now));
			SortedDictionary<int, JsonElement> heroes = server.Data.Rows("HeroTemplate");
			List<int> sids = new List<int>(heroes.Keys);
			int count = ten ? 10 : 1;
			w.Byte(count);
			List<Hero> joined = new List<Hero>();
			for (int i = 0; i < count && sids.Count > 0; i++)
			{
				// A hero the role lacks first (in sid order), else the heroes in turn.
				int sid = sids.Find(x => !role.Heroes.Exists(h => h.Sid == x));
				if (sid == 0) sid = sids[st.Recruits % sids.Count];
				st.Recruits++;
				w.Short(6).Int(sid);
				if (role.Heroes.Exists(h => h.Sid == sid))
				{
					JsonElement row = heroes[sid];
					SocialGive(role, server.Data.Int(row, "stoneSid", 0), server.Data.Int(row, "stoneConvertNum", 1), 5);
					continue;
				}
				Hero hero = new Hero { Sid = sid, Id = PlayerState.NewId(), Star = Math.Max(1, server.Data.Int(heroes[sid], "star", 1)) };
				foreach (string f in new[] { "skillsid1", "skillsid2", "skillsid3" })
				{
					int skill = server.Data.Int(heroes[sid], f, -1);
					if (skill > 0) hero.Skills.Add(new[] { skill, 1 });
				}
				role.Heroes.Add(hero);
				joined.Add(hero);
			}
			// Each recruit also brings the kind's bonus item that RecruitShowPanel names (the
			// exp books 23000-23002, the friendship token 111).
			if (kind < 0) SocialGive(role, 111, count, 1);
			else SocialGive(role, 23000 + kind, count, 7);
			if (joined.Count > 0)
			{
				MsgWriter push = new MsgWriter().Short(3).Short(joined.Count);
				foreach (Hero h in joined) PlayerState.WriteHero(push, h);
				Push(role, Frame.Broadcast(push.ToArray()));
			}
			return OK;
		}
		#endregion
	}
}
