using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// J17/J18: the online match against the stand-in server's robot, played through the host.
public class MatchTests : OnlineTests
{
	/// <summary>The server (args: port, robot patience), a fresh start with isolated network singletons, logged in.</summary>
	void Begin(int coins, string args = "")
	{
		Connect(args);
		Session.StartMenu(() => PlayerPrefs.SetInt("UserCoins", coins));
		Assert.True(Until(() => ItemManager.Instance().GetMap(1) != null, 30), "no login");
	}

	static bool On(string path) { return Session.Find(path).activeInHierarchy; }

	static bool Over() { return On("game/ui/gameOver"); }

	void ToGame()
	{
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonPlay");
		Assert.True(Until(() => Application.loadedLevel == 3 && GameObject.Find("game") != null, 40), "no match");
		Run("wait 0.2");
	}

	/// <summary>Plays until `done`: on each of my turns aims at the target and fires.</summary>
	static void Play(Func<bool> done, Action<int, bool> turnStarted = null)
	{
		int round = -1;
		Assert.True(Until(() =>
		{
			if (GameVar.roundIndex != round && !Over()) { round = GameVar.roundIndex; if (turnStarted != null) turnStarted(round, GameVar.isMyTurn); }
			if (GameVar.isMyTurn && GameController.Instance().IsInState(GameState.Idle) && !Over())
			{
				Aim();
				Run("click game/ui/BtFire");
			}
			return done();
		}, 200), "match stalled at turn " + GameVar.roundIndex);
	}

	/// <summary>Aims as a player does: holds the touch pushed until the sight is on the target, upwind by the wind's drift.</summary>
	static void Aim()
	{
		float drift = Math.Max(0f, Math.Abs(GameVar.airSpeed) - Var.arrowStability[GameVar.GetArrowIndex()]) * 0.061f * Math.Sign(GameVar.airSpeed);
		sync.Write(Session.Aim(Session.Find("game/target").transform.position + new Vector3(drift, 0f, 0f), 0.3f));
	}

	static int Cell(int row, int i) { return int.Parse(Session.Text("game/ui/vsOnline/scoreboard/" + (row == 0 ? "boardMe" : "boardOppo") + "/score" + i)); }

	[Fact]
	public void J17_VsShowsTheMapsAndPlayMatchesTheOpponentAndLoadsTheGame()
	{
		Begin(5000);
		Run("click menu/buttonVS", "wait 1");
		Assert.Equal(new[] { "100", "180", "1" }, new[] { 1, 2, 3 }.Select(i => Session.Text("vsOnline/select/map0/Bottom/text" + i)));
		Assert.Equal("2000", Session.Text("vsOnline/select/map4/Bottom/text1"));
		Assert.Contains("queue:  2 ", Run("click vsOnline/buttonPlay"));
		Assert.True(On("vsOnline/matching/wheel"));
		Assert.True(Until(() => Session.Text("vsOnline/matching/playerOppo/playerName").StartsWith("Robot")), "no opponent shown");
		Assert.True(Until(() => Application.loadedLevel == 3 && GameObject.Find("game") != null, 20), "no game scene");
		Run("wait 0.5");
		Assert.Equal(GameMode.VsOnline, GameVar.gameMode);
		Assert.StartsWith("Robot", Session.Text("game/ui/vsOnline/players/playerOppo/name"));
		Assert.Equal(4900, GameVar.GetUserCoins());
	}

	[Fact]
	public void J18_AMatchIsPlayedToItsEndAndTheResultPaysCoinsAndExperience()
	{
		Begin(5000);
		ToGame();
		int[] replayed = { -1, -1, -1, -1, -1 };
		Play(Over, (r, mine) => { for (int i = 0; i < 5; i++) replayed[i] = GameVar.scoreArray[1, i]; });
		// The game-over panel may open on my own count before the server's result (api 105) has paid.
		Assert.True(Until(() => GameVar.GetUserCoins() != 4900), "no result from the server");
		Run("wait 0.5");
		// The opponent's shots replayed here scored (within a ring: the scene's rings are spheres) what the server scored.
		// The outer spheres lie deepest behind the face, so a slanted ray meant for ring 8 or 9 (3 or 2) may pass them all.
		for (int i = 0; i < 5; i++) Assert.True(replayed[i] < 0 || Math.Abs(replayed[i] - Cell(1, i)) <= 2 || (replayed[i] == 0 && Cell(1, i) <= 3), "opponent's arrow " + i + ": " + replayed[i] + " vs " + Cell(1, i));
		int[] total = new int[2];
		for (int j = 0; j < 2; j++)
		{
			for (int i = 0; i < Var.SCORE_COUNT; i++) { Assert.InRange(Cell(j, i), 0, 12); total[j] += Cell(j, i); }
			Assert.Equal("" + total[j], Session.Text("game/ui/vsOnline/scoreboard/" + (j == 0 ? "boardMe" : "boardOppo") + "/totalScore"));
		}
		// Aimed at the target upwind, my arrows outscore the robot's.
		Assert.True(total[0] > total[1], "lost " + total[0] + " to " + total[1]);
		Assert.Equal(Var.PVP_RESULT_WIN, GameVar.gameResult);
		Assert.Equal("WIN", Session.Text("game/ui/gameOver/result"));
		Assert.Equal(4900 + 180, GameVar.GetUserCoins());
		Assert.Equal(30, ItemManager.Instance().GetPlayer(0).exp_total);
		// The robot that lost asks for a rematch; accepting it starts a new match, which pays its fee again.
		Assert.True(Until(() => On("game/ui/rematch")), "no rematch request");
		Run("click game/ui/rematch/BtAccept");
		Assert.True(Until(() => GameVar.GetUserCoins() == 4800 + 180 && Application.loadedLevel == 3 && GameObject.Find("game") != null, 40), "no rematch");
		Run("wait 0.2");
		Assert.False(Over());
	}

	[Fact]
	public void Rematch_RefusingTheOpponentsRequestHidesItAndTheServersRejectEndsRematches()
	{
		Begin(5000);
		ToGame();
		Play(Over);
		Assert.True(Until(() => On("game/ui/rematch")), "no rematch request");
		Run("click game/ui/rematch/BtRefuse");
		Assert.False(On("game/ui/rematch"));
		Assert.True(Until(() => !Session.Find("game/ui/gameOver/BtRematch").GetComponent<UIButton>().isEnabled));
		Assert.Equal(4900 + 180, GameVar.GetUserCoins());
	}

	[Fact]
	public void Turns_AlternateAndEachShotFillsTheShootersCellOfItsRound()
	{
		Begin(5000);
		ToGame();
		var seen = new List<bool>();
		Play(() => GameVar.roundIndex >= 4, (r, mine) =>
		{
			seen.Add(mine);
			Assert.Equal(r, Enumerable.Range(0, 10).Count(k => GameVar.scoreArray[k / 5, k % 5] >= 0));
		});
		Assert.Equal(5, seen.Count);
		for (int r = 1; r < seen.Count; r++) Assert.NotEqual(seen[r - 1], seen[r]);
		// Turn t is shot by me when it has my first turn's parity; its score sits in column t / 2 of my row.
		for (int t = 0; t < 10; t++)
		{
			bool mine = (t % 2 == 0) == seen[0];
			Assert.Equal(t < 4, GameVar.scoreArray[mine ? 0 : 1, t / 2] >= 0);
		}
		Assert.Equal("" + (Var.SCORE_COUNT - 2), Session.Text("game/ui/arrows"));
	}

	[Fact]
	public void Target_EachRoundStandsOrSweepsWhereTheServerPutsIt()
	{
		Begin(5000);
		// The third stage (50 m, with moving targets) and a bow that reaches it.
		PlayerPrefs.SetInt("BowEquip", 2);
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonRight", "wait 1", "click vsOnline/buttonRight", "wait 1", "click vsOnline/buttonPlay");
		Assert.True(Until(() => Application.loadedLevel == 3 && GameObject.Find("game") != null, 40), "no match");
		Play(() =>
		{
			zenradex.CCRoundData r = GameVar.vsOnlineData;
			if (r != null && GameController.Instance().IsInState(GameState.Idle))
			{
				float x = Session.Find("game/target").transform.position.x;
				Assert.True(Math.Abs(x - r.Posx) <= (r.Type == 0 ? 0.01f : 2.51f), "round " + GameVar.roundIndex + " type " + r.Type + ": target at " + x + ", placed at " + r.Posx);
			}
			return Over();
		});
	}

	[Fact]
	public void Result_ComesFromTheScoresOnceAllArrowsAreShotUnlessTheServerSentIt()
	{
		int[][] rows = { new[] { 10, 9, 8, 7, 6 }, new[] { 12, 9, 8, 7, 3 } };
		Func<int[], int[], int> calc = (a, b) =>
		{
			for (int i = 0; i < Var.SCORE_COUNT; i++) { GameVar.scoreArray[0, i] = a[i]; GameVar.scoreArray[1, i] = b[i]; }
			return GameVar.CalcuGameResult();
		};
		GameVar.gameResult = -1;
		Assert.Equal(Var.PVP_RESULT_DRAW, calc(rows[0], rows[0]));
		Assert.Equal(-1, calc(rows[0], new[] { 12, 12, 12, 12, -1 }));
		GameVar.gameResult = Var.PVP_RESULT_LOSE;
		Assert.Equal(Var.PVP_RESULT_LOSE, calc(rows[0], rows[1]));
		GameVar.gameResult = -1;
	}

	[Fact]
	public void Fee_TooFewCoinsOpensPurchaseAndATooShortBowWarnsWithoutMatching()
	{
		Begin(99);
		Run("click menu/buttonVS", "wait 1");
		Assert.DoesNotContain("queue:  2 ", Run("click vsOnline/buttonPlay", "wait 0.5"));
		Assert.True(On("levelScene/purchase"));
		Assert.Equal(99, GameVar.GetUserCoins());
		PlayerPrefs.SetInt("UserCoins", 5000);
		Run("key Escape", "wait 0.5");
		Assert.False(On("levelScene/purchase"));
		Run("click vsOnline/buttonLeft", "wait 1");
		Assert.DoesNotContain("queue:  2 ", Run("click vsOnline/buttonPlay", "wait 0.5"));
		Assert.True(On("levelScene/dialogWarning"));
		Assert.Equal(5000, GameVar.GetUserCoins());
		// The sixth bow (index 5) reaches this stage's 70 m.
		PlayerPrefs.SetInt("BowEquip", 5);
		Assert.Contains("queue:  2 ", Run("click vsOnline/buttonPlay", "wait 0.5"));
	}

	[Fact]
	public void Leave_TheOpponentLeavingIsAWinAndMyLeavingInGameCountsAsALoss()
	{
		Begin(5000, "5678 4");
		ToGame();
		Assert.True(Until(() => Over(), 60), "the robot did not leave");
		Assert.Equal("WIN", Session.Text("game/ui/gameOver/result"));
		Assert.Equal(4900 + 180, GameVar.GetUserCoins());
		Assert.Equal(30, ItemManager.Instance().GetPlayer(0).exp_total);
		Run("click game/ui/vsOnline/BtLeave");
		Assert.True(Until(() => Application.loadedLevel == 2 && On("vsOnline")));

		// A second match left by me in game (leave type 1): the server counts it as a lost game.
		Run("click vsOnline/buttonPlay");
		Assert.True(Until(() => Application.loadedLevel == 3 && GameObject.Find("game") != null, 40));
		Run("wait 0.2");
		Assert.Contains("queue:  4 ", Run("click game/ui/vsOnline/BtLeave", "wait 0.5"));
		Thread.Sleep(300);
		zenradex.CCPlayer me = LoginAgain();
		Assert.Equal(2, me.TotalGame);
		Assert.Equal(1, me.Wins);
		Assert.Equal(0, me.WinsStreak);
	}

	/// <summary>Logs in with my id over a socket of its own and returns the player the server keeps.</summary>
	static zenradex.CCPlayer LoginAgain()
	{
		using (System.Net.Sockets.TcpClient c = new System.Net.Sockets.TcpClient("127.0.0.1", 5678))
		{
			byte[] body = zenradex.CCLoginRequest.CreateBuilder().SetUserId(GameVar.GetUUID()).Build().ToByteArray();
			byte[] frame = Be(12 + body.Length, 4).Concat(Be(1, 4)).Concat(Be(1, 8)).Concat(body).ToArray();
			NetworkStream s = c.GetStream();
			s.Write(frame, 0, frame.Length);
			byte[] head = Read(s, 8);
			int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
			return zenradex.CCLoginResponse.ParseFrom(Read(s, length - 4)).Player;
		}
	}

	static byte[] Read(NetworkStream s, int n)
	{
		byte[] b = new byte[n];
		for (int got = 0; got < n; ) got += s.Read(b, got, n - got);
		return b;
	}

	static byte[] Be(long v, int n)
	{
		byte[] b = new byte[n];
		for (int i = n - 1; i >= 0; i--, v >>= 8) b[i] = (byte)v;
		return b;
	}
}
