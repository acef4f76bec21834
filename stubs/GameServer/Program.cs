// Stand-in for the game server: a console program on 127.0.0.1:5678 (args: [port] [robot patience seconds])
// that speaks the client's framing (request [length][api][transaction id][message], answer
// [length][api][message], big-endian, the length counting what follows it), keeps its players in
// memory and plays a robot opponent in matches. Answers are built with the zenradex messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using zenradex;

/// <summary>
/// Runs a TCP server that gives each accepted connection its own thread: Serve reads
/// length-prefixed frames, skips the transaction id and passes each API number and body to Handle
/// under the single sync lock, which the Watch thread also takes once a second. Player records live
/// only in memory, keyed by user id. Login (api 1) must come first on a connection; before it,
/// every other request is answered at api + 100 with a failed status. A match has 2 * SCORE_COUNT
/// rounds (10) taken in turns by the player and a robot opponent, and the robot shoots right after
/// each player shot. Each shot is scored by its distance from the target centre. After the last
/// round, Finish totals both rows and EndMatch updates the player's streak, coins and experience.
/// Watch ends any match idle for more than patience seconds.
/// </summary>
class Rec
{
	public string id, name, tasks = "", rings = "0#0#0#0";
	public long exp, coin = 1000, award;
	public int wins, games, icon, bow, streak, maxStreak;
	public bool robot;
}

class Match
{
	public Rec robot;
	public int contest, fee, reward, turn;
	public bool myFirst, over;
	public int lastResult = -1;
	public CCRoundData[] rounds = new CCRoundData[2 * Program.SCORE_COUNT];
	public int[,] scores = new int[2, Program.SCORE_COUNT];
	public DateTime last = DateTime.Now;
}

class Conn
{
	public Socket socket;
	public string user;
	public Match match;

	public void Send(int api, ProtoMessage msg)
	{
		byte[] body = msg == null ? new byte[0] : msg.ToByteArray();
		byte[] frame = new byte[8 + body.Length];
		Program.PutBE(frame, 0, 4 + body.Length, 4);
		Program.PutBE(frame, 4, api, 4);
		Array.Copy(body, 0, frame, 8, body.Length);
		Console.WriteLine("[server] -> " + user + " api " + api + " (" + body.Length + " bytes)");
		try { socket.Send(frame); } catch (Exception e) { Console.WriteLine("[server] send failed: " + e.Message); }
	}
}

class Program
{
	public const int SCORE_COUNT = 5;
	const float RING_WIDTH = 0.061f, CENTRE = 0.031f;
	const int WIN = 1, LOSE = 2, DRAW = 3;
	static readonly int[] FEES = { 100, 200, 500, 1000, 2000 }, DISTANCES = { 30, 40, 50, 60, 70 };
	static readonly object sync = new object();
	static readonly Dictionary<string, Rec> players = new Dictionary<string, Rec>();
	static readonly List<Conn> conns = new List<Conn>();
	static readonly System.Random rnd = new System.Random();
	static int robotCount, patience = 60;

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5678;
		if (args.Length > 1) patience = int.Parse(args[1]);
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("[server] listening on 127.0.0.1:" + port);
		new Thread(Watch) { IsBackground = true }.Start();
		while (true)
		{
			Conn c = new Conn { socket = listener.AcceptSocket() };
			lock (sync) conns.Add(c);
			new Thread(() => Serve(c)) { IsBackground = true }.Start();
		}
	}

	public static void PutBE(byte[] b, int at, long v, int n)
	{
		for (int i = n - 1; i >= 0; i--, v >>= 8) b[at + i] = (byte)v;
	}

	static long GetBE(byte[] b, int at, int n)
	{
		long v = 0;
		for (int i = 0; i < n; i++) v = (v << 8) | b[at + i];
		return v;
	}

	static bool ReadFull(Socket s, byte[] b)
	{
		for (int got = 0, n; got < b.Length; got += n)
			if ((n = s.Receive(b, got, b.Length - got, SocketFlags.None)) <= 0) return false;
		return true;
	}

	static void Serve(Conn c)
	{
		try
		{
			byte[] head = new byte[4];
			while (ReadFull(c.socket, head))
			{
				int length = (int)GetBE(head, 0, 4);
				if (length < 12) break;
				byte[] frame = new byte[length];
				if (!ReadFull(c.socket, frame)) break;
				int api = (int)GetBE(frame, 0, 4);
				byte[] body = new byte[length - 12];
				Array.Copy(frame, 12, body, 0, body.Length);
				lock (sync) Handle(c, api, body);
			}
		}
		catch (Exception e) { Console.WriteLine("[server] connection error: " + e.Message); }
		lock (sync) conns.Remove(c);
		c.socket.Close();
		Console.WriteLine("[server] closed " + c.user);
	}

	static CCStatus Ok(bool ok) { return CCStatus.CreateBuilder().SetStatus(ok ? 1 : 0).Build(); }

	static CCPlayer Cc(Rec r)
	{
		return CCPlayer.CreateBuilder().SetUserId(r.id).SetUserName(r.name).SetExpTotal(r.exp).SetCoin(r.coin)
			.SetWins(r.wins).SetTotalGame(r.games).SetIconIndex(r.icon).SetBowIndex(r.bow).SetIsRobot(r.robot)
			.SetTotalAward(r.award).SetWinsStreak(r.streak).SetMaxWinsStreak(r.maxStreak).SetTasks(r.tasks)
			.SetRingCount(r.rings).Build();
	}

	static void Handle(Conn c, int api, byte[] body)
	{
		Console.WriteLine("[server] <- " + c.user + " api " + api);
		Rec me = c.user != null ? players[c.user] : null;
		if (api == 1)
		{
			CCLoginRequest req = CCLoginRequest.ParseFrom(body);
			if (!players.TryGetValue(req.UserId, out me))
				players[req.UserId] = me = new Rec { id = req.UserId, name = "Archer" + (players.Count + 1), icon = players.Count % 7 };
			if (req.RingCount.Length > 0) me.rings = req.RingCount;
			foreach (Conn old in conns.Where(o => o != c && o.user == me.id).ToList())
			{
				old.Send(401, null);
				old.user = null;
				old.match = null;
			}
			c.user = me.id;
			long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
			long day = now / 86400000L;
			CCLoginResponse.Builder b = CCLoginResponse.CreateBuilder().SetStatus(Ok(true)).SetPlayer(Cc(me))
				.SetCurrTimestamp(now).SetIsShowOnlinePlayer(true).SetIsShowRank(true)
				.SetOnsaleType((int)(day % 1000)).SetOnsaleBowIndex(1 + (int)(day % 5)).SetOnsaleTime(86400L - now / 1000 % 86400L);
			for (int i = 1; i <= 5; i++)
				b.AddMaps(CCMap.CreateBuilder().SetContestType(i).SetEntryFee(FEES[i - 1]).SetReward(FEES[i - 1] * 9 / 5)
					.SetDistance(DISTANCES[i - 1]).SetOnlinePlayerCount(conns.Count(o => o.user != null) + conns.Count(o => o.match != null && o.match.contest == i)).Build());
			c.Send(101, b.Build());
		}
		else if (me == null)
		{
			c.Send(api + 100, CCXResponse.CreateBuilder().SetStatus(Ok(false)).Build());
		}
		else if (api == 23)
		{
			c.Send(123, null);
		}
		else if (api == 9 || api == 13)
		{
			int index = CCUpdatePlayerRequest.ParseFrom(body).Index;
			if (api == 13) me.icon = index;
			else if (!me.tasks.Split('#').Contains("" + index)) me.tasks += (me.tasks.Length > 0 ? "#" : "") + index;
			c.Send(api + 100, CCUpdatePlayerResponse.CreateBuilder().SetStatus(Ok(true)).SetPlayer(Cc(me)).Build());
		}
		else if (api == 15)
		{
			string name = CCChangeUserNameRequest.ParseFrom(body).UserName.Trim();
			if (name.Length > 0) me.name = name;
			c.Send(115, CCXResponse.CreateBuilder().SetStatus(Ok(name.Length > 0)).Build());
		}
		else if (api == 17)
		{
			CCChatRequest req = CCChatRequest.ParseFrom(body);
			c.Send(117, CCChatResponse.CreateBuilder().SetStatus(Ok(c.match != null)).SetUserId(c.match != null ? c.match.robot.id : "")
				.SetChatId(req.ChatId).SetMessage(req.Message).Build());
		}
		else if (api == 18)
		{
			string id = CCPVPRankByIdRequest.ParseFrom(body).QueryId;
			List<Rec> all = players.Values.Concat(conns.Where(o => o.match != null).Select(o => o.match.robot)).ToList();
			Rec who = all.FirstOrDefault(r => r.id == id);
			c.Send(118, CCPVPRankByIdResponse.CreateBuilder().SetStatus(Ok(who != null)).SetUserId(id)
				.SetRank(who == null ? 0 : 1 + all.Count(r => r.exp > who.exp)).Build());
		}
		else if (api == 2)
		{
			CCMatchRequest req = CCMatchRequest.ParseFrom(body);
			me.bow = req.BowIndex;
			int contest = Math.Max(1, Math.Min(5, req.ContestType));
			Rec robot = new Rec { id = "robot-" + (++robotCount), name = "Robot" + robotCount, icon = rnd.Next(7), robot = true,
				exp = Math.Max(0, me.exp + rnd.Next(-200, 201)), wins = rnd.Next(50), games = 50 + rnd.Next(50) };
			StartMatch(c, me, robot, contest);
		}
		else if (api == 11 || (api == 4 && c.match != null))
		{
			if (api == 4 && CCLeaveRoomRequest.ParseFrom(body).Type == 1 && !c.match.over)
				EndMatch(c, me, LOSE);
			c.match = null;
		}
		else if (api == 7 || api == 8)
		{
			Match m = c.match;
			bool wants = api == 7 || CCAcceptRequest.ParseFrom(body).IsAccept;
			if (m != null && m.over && wants && m.lastResult != LOSE && me.coin >= m.fee)
				StartMatch(c, me, m.robot, m.contest);
			else
				c.Send(108, null);
		}
		else if (api == 3 && c.match != null && !c.match.over)
		{
			CCPVPRequest req = CCPVPRequest.ParseFrom(body);
			Match m = c.match;
			m.last = DateTime.Now;
			if (req.Type != 2 || !MyTurn(m)) return;
			int score = Score(m.rounds[m.turn], req.AimPx, req.AimPy);
			m.scores[0, m.turn / 2] = score;
			if (++m.turn >= m.rounds.Length) { Finish(c, me); return; }
			c.Send(110, CCShootResponse.CreateBuilder().SetStatus(Ok(true)).SetIsTurn(false).SetRound(m.turn)
				.SetData(m.rounds[m.turn]).SetScore(score).SetScoreA(Scores(m, 0)).SetScoreB(Scores(m, 1)).Build());
			RobotTurn(c, me);
		}
	}

	static bool MyTurn(Match m) { return m.turn % 2 == (m.myFirst ? 0 : 1); }

	static string Scores(Match m, int who)
	{
		string s = "";
		for (int i = 0; i < SCORE_COUNT; i++) s += (i > 0 ? "#" : "") + m.scores[who, i];
		return s;
	}

	/// <summary>
	/// The score of an aim point: ring N (radius RING_WIDTH * N, as the scene's neikuangN) around the target centre scores 11 - N,
	/// the centre 12, outside ring 9 nothing (0).
	/// </summary>
	static int Score(CCRoundData r, float x, float y)
	{
		double d = Math.Sqrt((x - r.Posx) * (x - r.Posx) + (y - r.Posy) * (y - r.Posy));
		int ring = (int)(d / RING_WIDTH) + 1;
		return d < CENTRE ? 12 : ring <= 9 ? 11 - ring : 0;
	}

	static void StartMatch(Conn c, Rec me, Rec robot, int contest)
	{
		Match m = new Match { robot = robot, contest = contest, fee = FEES[contest - 1], reward = FEES[contest - 1] * 9 / 5, myFirst = rnd.Next(2) == 0 };
		for (int i = 0; i < m.rounds.Length; i++)
		{
			bool moving = contest >= 3 && rnd.Next(2) == 0;
			m.rounds[i] = CCRoundData.CreateBuilder().SetType(moving ? 1 : 0).SetPosx((float)Math.Round(rnd.NextDouble() * 3 - 1.5, 2))
				.SetPosy((float)Math.Round(1.2 + rnd.NextDouble() * 0.6, 2)).SetPosz(DISTANCES[contest - 1])
				.SetSpeedx(moving ? (float)Math.Round(0.5 + rnd.NextDouble(), 2) * (rnd.Next(2) * 2 - 1) : 0f)
				.SetWindSpeed((float)Math.Round(rnd.NextDouble() * 6 - 3, 1)).Build();
			m.scores[i % 2, i / 2] = -1;
		}
		me.coin -= m.fee;
		c.match = m;
		CCMatchResponse.Builder b = CCMatchResponse.CreateBuilder().SetStatus(Ok(true)).SetIsNewGame(true).SetOpponent(Cc(robot))
			.SetIsTurn(m.myFirst).SetRound(0);
		foreach (CCRoundData r in m.rounds) b.AddData(r);
		c.Send(102, b.Build());
		c.Send(106, CCExchangeTurnResponse.CreateBuilder().SetStatus(Ok(true)).SetIsTurn(m.myFirst).SetRound(0).SetData(m.rounds[0])
			.SetScoreA(Scores(m, 0)).SetScoreB(Scores(m, 1)).Build());
		if (!m.myFirst) RobotTurn(c, me);
	}

	/// <summary>
	/// The robot aims (type 1, as euler angles) and shoots (type 2, a world point near the target).
	/// </summary>
	static void RobotTurn(Conn c, Rec me)
	{
		Match m = c.match;
		CCRoundData r = m.rounds[m.turn];
		double angle = rnd.NextDouble() * 2 * Math.PI, dist = Math.Pow(rnd.NextDouble(), 1.5) * 0.8;
		float x = r.Posx + (float)(Math.Cos(angle) * dist), y = r.Posy + (float)(Math.Sin(angle) * dist);
		int arrow = rnd.Next(3);
		float pitch = (float)(360 - Math.Atan2(y, r.Posz) * 180 / Math.PI) % 360, yaw = (float)(360 + Math.Atan2(x, r.Posz) * 180 / Math.PI) % 360;
		c.Send(103, CCPVPResponse.CreateBuilder().SetStatus(Ok(true)).SetType(1).SetUserId(m.robot.id).SetRound(m.turn + 1)
			.SetArrowIndex(arrow).SetAimPx(pitch).SetAimPy(yaw).SetAimPz(0f).Build());
		c.Send(103, CCPVPResponse.CreateBuilder().SetStatus(Ok(true)).SetType(2).SetUserId(m.robot.id).SetRound(m.turn + 1)
			.SetArrowIndex(arrow).SetAimPx(x).SetAimPy(y).SetAimPz(r.Posz).Build());
		m.scores[1, m.turn / 2] = Score(r, x, y);
		if (++m.turn >= m.rounds.Length) Finish(c, me);
	}

	static void Finish(Conn c, Rec me)
	{
		Match m = c.match;
		int a = 0, b = 0;
		for (int i = 0; i < SCORE_COUNT; i++) { a += m.scores[0, i]; b += m.scores[1, i]; }
		int result = a > b ? WIN : a < b ? LOSE : DRAW;
		CCPlayer before = EndMatch(c, me, result);
		c.Send(105, CCWinResponse.CreateBuilder().SetStatus(Ok(true)).SetPlayer(before).SetCoinAdd(Coins(m, result))
			.SetExprAdd(Exp(result)).SetGameResult(result).SetScoreA(Scores(m, 0)).SetScoreB(Scores(m, 1)).Build());
		if (result == WIN)
			c.Send(107, CCReMatchResponse.CreateBuilder().SetStatus(Ok(true)).SetUserId(m.robot.id).Build());
	}

	static int Coins(Match m, int result) { return result == WIN ? m.reward : result == DRAW ? m.fee : 0; }

	static int Exp(int result) { return result == WIN ? 30 : result == DRAW ? 15 : 10; }

	/// <summary>
	/// Counts the game (result as Var.PVP_RESULT_*: 1 win, 2 lose, 3 draw) and returns the player before its reward is added.
	/// </summary>
	static CCPlayer EndMatch(Conn c, Rec me, int result)
	{
		Match m = c.match;
		m.over = true;
		m.lastResult = result;
		m.last = DateTime.Now;
		me.games++;
		if (result == WIN) { me.wins++; me.maxStreak = Math.Max(me.maxStreak, ++me.streak); }
		else me.streak = 0;
		CCPlayer before = Cc(me);
		me.coin += Coins(m, result);
		me.award += Coins(m, result);
		me.exp += Exp(result);
		return before;
	}

	/// <summary>
	/// The robot leaves when the player keeps it waiting: in a game the player wins (104 type 1),
	/// after a game it is gone for rematches (104 type 2).
	/// </summary>
	static void Watch()
	{
		while (true)
		{
			Thread.Sleep(1000);
			lock (sync)
			{
				foreach (Conn c in conns.Where(o => o.match != null && (DateTime.Now - o.match.last).TotalSeconds > patience).ToList())
				{
					Match m = c.match;
					Rec me = players[c.user];
					bool inGame = !m.over;
					CCPlayer before = inGame ? EndMatch(c, me, WIN) : Cc(me);
					c.Send(104, CCLeaveRoomResponse.CreateBuilder().SetStatus(Ok(true)).SetType(inGame ? 1 : 2).SetPlayer(before)
						.SetCoinAdd(inGame ? m.reward : 0).SetExprAdd(inGame ? Exp(WIN) : 0).Build());
					c.match = null;
				}
			}
		}
	}
}
