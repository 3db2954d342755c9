// Stand-in game server: the TCP game port's requests and replies. Each request (port, then for
// most ports a sub-operation byte) is answered in the layout its client reader takes apart,
// from the request and the signed-in role. A request it does not answer gets a non-zero status
// (the client's error path) and is logged on stderr.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace GameServer
{
	public partial class Ops
	{
		/// <summary>
		/// Status codes of the replies (the int every reader opens with).
		/// </summary>
		public const int OK = 0;
		public const int ERR_UNHANDLED = 1;
		public const int ERR_NOT_SIGNED_IN = 2;
		public const int ERR_ACCOUNT_EXISTS = 3;
		public const int ERR_WRONG_PASSWORD = 4;
		public const int ERR_BAD_NAME = 5;
		/// <summary>
		/// The account has no role yet (SanguoUserLogin's no-role path).
		/// </summary>
		public const int ERR_NO_ROLE = 11;
		public const int ERR_ROLE_EXISTS = 12;
		public const int ERR_NAME_TAKEN = 13;
		public const int ERR_TASK = 14;

		/// <summary>
		/// One client connection and the account it signed in with.
		/// </summary>
		public class Session
		{
			public readonly Stream Stream;
			public Account Account;

			public Session(Stream stream) { Stream = stream; }

			public PlayerState Role { get { return Account == null ? null : Account.Role; } }

			public void Send(byte[] frame)
			{
				// While a request is answered, what it sends waits for its reply (see Handle).
				if (answering != null)
				{
					MemoryStream pending;
					if (!answering.TryGetValue(this, out pending)) answering[this] = pending = new MemoryStream();
					pending.Write(frame, 0, frame.Length);
					return;
				}
				Write(frame);
			}

			void Write(byte[] data)
			{
				lock (Stream)
				{
					Stream.Write(data, 0, data.Length);
					Stream.Flush();
				}
			}

			/// <summary>
			/// The frames each connection gets from the request being answered on this thread.
			/// </summary>
			[ThreadStatic]
			static Dictionary<Session, MemoryStream> answering;

			/// <summary>
			/// Runs the answer to one request; its pushes and its reply go out together at the end, in
			/// the order sent, one write per connection, as a server writes out its answer to a request.
			/// </summary>
			public static void Answering(Action answer)
			{
				answering = new Dictionary<Session, MemoryStream>();
				Dictionary<Session, MemoryStream> all = answering;
				try
				{
					answer();
				}
				finally
				{
					answering = null;
					foreach (KeyValuePair<Session, MemoryStream> kv in all)
					{
						// a connection that closed meanwhile ends its own read loop
						try { kv.Key.Write(kv.Value.ToArray()); }
						catch (IOException) { }
						catch (ObjectDisposedException) { }
					}
				}
			}
		}

		readonly Server server;
		readonly List<Session> sessions = new List<Session>();

		public Ops(Server server) { this.server = server; }

		public void Close(Session s)
		{
			lock (sessions) sessions.Remove(s);
		}

		public void Push(PlayerState role, byte[] frame)
		{
			Session[] all;
			lock (sessions) all = sessions.ToArray();
			foreach (Session s in all)
			{
				if (s.Role == role) s.Send(frame);
			}
		}

		/// <summary>
		/// Answers one request frame on its connection.
		/// </summary>
		public void Handle(Session session, byte[] body)
		{
			lock (sessions)
			{
				if (!sessions.Contains(session)) sessions.Add(session);
			}
			Session.Answering(() => Answer(session, body));
		}

		void Answer(Session session, byte[] body)
		{
			int port, num;
			MsgReader r = Frame.ParseRequest(body, out port, out num);
			MsgWriter w = new MsgWriter();
			int status;
			try
			{
				lock (server.sync)
				{
					PlayerState role = session.Role;
					int before = role == null ? 0 : role.Spent;
					status = Answer(session, port, r, w);
					// Every diamond a request costs counts toward the spending milestones (daily state 3), whatever it pays back.
					if (status == OK && role != null && role == session.Role && role.Spent > before)
					{
						int spent;
						role.Daily.TryGetValue(3, out spent);
						role.Daily[3] = spent + role.Spent - before;
						SocialPushDaily(role, 3);
					}
				}
			}
			catch (EndOfStreamException)
			{
				Console.Error.WriteLine("[GameServer] short request on port " + port);
				status = ERR_UNHANDLED;
				w = new MsgWriter();
			}
			if (status != OK)
			{
				// The status alone; a handler's partial payload is dropped.
				w = new MsgWriter();
			}
			byte[] payload = new MsgWriter().Int(status).Bytes(w.ToArray()).ToArray();
			session.Send(Frame.Reply(port, num, status, payload));
			if (status == OK) SocialAfterSignIn(session, port);
		}

		int Unhandled(int port, int sub)
		{
			Console.Error.WriteLine("[GameServer] unhandled request: port " + port + (sub >= 0 ? " sub " + sub : string.Empty));
			return ERR_UNHANDLED;
		}

		/// <summary>
		/// Writes the payload after the status and returns the status.
		/// </summary>
		int Answer(Session s, int port, MsgReader r, MsgWriter w)
		{
			switch (port)
			{
				case 1996: // SanguoUserLogin.userYanzheng: 13 strings, account and token first
				case 214:  // the same, on a reconnect
				{
					string account = r.Str();
					string token = r.Str();
					return SignIn(s, account.Length > 0 ? account : token, w);
				}
				case 1997: // SanguoUserLogin.userLogin: the game token Certify gave
					return SignIn(s, r.Str(), w);
				case 1998: // SanguoNetCreateUser.createUser: user name, nickname
					return CreateRole(s, r.Str(), r.Str(), w);
				case 3104: // SanguoNetGameOuter.userLoginVerify: name, password -> token
				{
					string name = r.Str();
					string password = r.Str();
					Account a;
					if (!server.Accounts.TryGetValue(name, out a) || a.Password != password) return ERR_WRONG_PASSWORD;
					s.Account = a;
					w.Str(a.User);
					return OK;
				}
				case 3105: // SanguoNetGameOuter.userZhuce: name, password, email, phone -> token
				{
					string name = r.Str();
					string password = r.Str();
					if (name.Trim().Length == 0) return ERR_BAD_NAME;
					Account a = new Account { User = name, Password = password };
					if (!server.Accounts.TryAdd(name, a)) return ERR_ACCOUNT_EXISTS;
					s.Account = a;
					w.Str(name);
					return OK;
				}
				case 212: // heartbeat (team strengths, an int a team) and the 10 s "echo" ping: HeartbeatFPort.heartbeatRead
				{
					PlayerState p = s.Role;
					if (p != null && r.Remaining % 4 == 0)
					{
						p.Powers = new int[r.Remaining / 4];
						for (int i = 0; i < p.Powers.Length; i++) p.Powers[i] = r.Int();
					}
					w.Int(p == null ? 0 : p.Diamond).Int(p == null ? 0 : p.Vip).Int(p == null ? 0 : p.ChargeCount);
					return OK;
				}
			}
			int sub = r.Remaining > 0 ? r.Byte() : -1;
			PlayerState role = s.Role;
			if (role == null)
			{
				Console.Error.WriteLine("[GameServer] port " + port + " sub " + sub + " before sign-in");
				return ERR_NOT_SIGNED_IN;
			}
			switch (port * 100 + sub)
			{
				case 200901: // SanguoNetTask.getTaskLoad -> TaskWidget.returnTaskLoad
					w.Byte(sub).Short(role.Tasks.Count);
					foreach (int[] t in role.Tasks) PlayerState.WriteTask(w, t);
					return OK;
				case 200902: // getTaskWait -> returnTaskWait
					w.Byte(sub).Byte(role.WaitingTasks.Count);
					foreach (int sid in role.WaitingTasks) w.Short(sid);
					return OK;
				case 200903: // getTaskGet(short sid) -> returnTaskGet: sub, the quest, no reward
				{
					int sid = r.Short();
					if (!role.WaitingTasks.Remove(sid)) return ERR_TASK;
					int[] task = new int[1 + ConditionCount(sid)];
					task[0] = sid;
					role.Tasks.Add(task);
					w.Byte(sub);
					PlayerState.WriteTask(w, task);
					w.Bool(false);
					return OK;
				}
				case 200904: // getTaskSubmit(short sid) -> returnTaskSubmit: sub, the reward (100 gold a role level), quests now open
				{
					int sid = r.Short();
					if (role.Tasks.RemoveAll(t => t[0] == sid) == 0) return ERR_TASK;
					int gold = 100 * role.Level;
					role.Gold += gold;
					SocialPushNumbers(role);
					List<int> open = new List<int>();
					foreach (int next in server.Data.Rows("TaskTemplate").Keys)
					{
						if (next > sid) { open.Add(next); break; }
					}
					role.WaitingTasks.AddRange(open);
					w.Byte(sub).Bool(true);
					PlayerState.WriteReward(w, gold, 0);
					w.Byte(open.Count);
					foreach (int next in open) w.Short(next);
					return OK;
				}
				case 200601: // SanguoNetOnline.getOnlineInit -> HomeLineWidget.returnOnlineInit
					WriteOnline(role, sub, w);
					return OK;
				case 200806: // SanguoNetFormations.setKeyValue: byte n, n x (int key, int value)
				{
					int n = r.Byte();
					for (int i = 0; i < n; i++)
					{
						int key = r.Int();
						role.Guide[key] = r.Int();
					}
					return OK;
				}
			}
			int? area = Battle(s, role, port, sub, r, w) ?? City(s, role, port, sub, r, w) ?? Heroes(s, role, port, sub, r, w)
				?? Items(s, role, port, sub, r, w) ?? Social(s, role, port, sub, r, w) ?? Trials(s, role, port, sub, r, w)
				?? Events(s, role, port, sub, r, w);
			return area ?? Unhandled(port, sub);
		}

		/// <summary>
		/// The login reply: the role's state, or the no-role code for an account without one.
		/// An unknown user gets an account (the SDK has signed it in).
		/// </summary>
		int SignIn(Session s, string user, MsgWriter w)
		{
			Account a = server.Accounts.GetOrAdd(user, u => new Account { User = u });
			s.Account = a;
			if (a.Role == null) return ERR_NO_ROLE;
			a.Role.WriteState(w, server.Accounts.Values);
			return OK;
		}

		int CreateRole(Session s, string user, string nickname, MsgWriter w)
		{
			Account a = user.Length > 0 ? server.Accounts.GetOrAdd(user, u => new Account { User = u }) : s.Account;
			if (a == null) return ERR_NOT_SIGNED_IN;
			if (a.Role != null) return ERR_ROLE_EXISTS;
			nickname = nickname.Trim();
			if (nickname.Length == 0) return ERR_BAD_NAME;
			foreach (Account other in server.Accounts.Values)
			{
				if (other.Role != null && other.Role.Nickname == nickname) return ERR_NAME_TAKEN;
			}
			// The guide's first fights (BattleTutorial) play the cards of the team's first three heroes:
			// a new role's three (the two start heroes and the second one given) all stand in its first team.
			a.Role = PlayerState.Create(nickname, server.Data, server.StartHeroSids ?? new int[] { 1, 3 });
			foreach (Hero h in a.Role.Heroes) if (!a.Role.Teams[0].Contains(h.Id)) a.Role.Teams[0].Add(h.Id);
			s.Account = a;
			a.Role.WriteState(w, server.Accounts.Values);
			return OK;
		}

		/// <summary>
		/// Number of conditions of a quest (TaskTemplate.conditionValues, a comma list): the
		/// count of progress values its entry carries.
		/// </summary>
		int ConditionCount(int sid)
		{
			System.Text.Json.JsonElement row, cond;
			if (!server.Data.Rows("TaskTemplate").TryGetValue(sid, out row) || !row.TryGetProperty("conditionValues", out cond)) return 0;
			if (cond.ValueKind == System.Text.Json.JsonValueKind.Array) return cond.GetArrayLength();
			string text = cond.ValueKind == System.Text.Json.JsonValueKind.String ? cond.GetString() : cond.GetRawText();
			return text.Length == 0 ? 0 : text.Split(',').Length;
		}

		/// <summary>
		/// returnOnlineInit: the sub byte, open flag, the reward steps (seconds, reward), the
		/// step now running and its seconds left (OnlineLeft). Closed once every step is taken.
		/// </summary>
		static void WriteOnline(PlayerState p, int sub, MsgWriter w)
		{
			bool open = p.OnlineIndex < p.Online.Count;
			w.Byte(sub).Bool(open);
			if (!open) return;
			w.Short(p.Online.Count);
			foreach (OnlineStep step in p.Online)
			{
				w.Int(step.Time);
				PlayerState.WriteReward(w, step.Gold, step.Diamond);
			}
			w.Short(p.OnlineIndex).Int(OnlineLeft(p));
		}
	}
}
