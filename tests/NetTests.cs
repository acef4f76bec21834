using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetTests : OnlineTests
{
	/// <summary>The stand-in server and a fresh app start (no logged-in player) that waits for login and rank.</summary>
	void Begin(Action prefs = null)
	{
		Connect();
		Session.Start(prefs);
		// Player 0's rank turning positive is taken as the sign that both the login answer and the
		// rank answer arrived; this may take up to 60 s.
		Assert.True(Until(() => ItemManager.Instance().GetRank(0) > 0, 60), "no login");
	}

	static bool Seen(string text)
	{
		// Network threads write into the log between host commands, so reads lock the shared
		// synchronized writer.
		lock (sync) return log.ToString().Contains(text);
	}

	static int Count(string text)
	{
		// Splitting gives one more piece than there are occurrences: "a-b-a" split on "a" gives
		// three pieces, so the count is 2.
		lock (sync) return log.ToString().Split(new[] { text }, StringSplitOptions.None).Length - 1;
	}

	static byte[] Be(long v, int n)
	{
		byte[] b = new byte[n];
		// Most significant byte first: the loop fills from the last index while shifting v right a
		// byte, so Be(18, 4) is 00 00 00 12 and bytes of v beyond n are dropped.
		for (int i = n - 1; i >= 0; i--, v >>= 8) b[i] = (byte)v;
		return b;
	}

	static byte[] LoginFrame(string id)
	{
		byte[] body = zenradex.CCLoginRequest.CreateBuilder().SetUserId(id).Build().ToByteArray();
		// Request layout: a 4-byte length counting the 4-byte api code, the 8-byte field and the
		// body, then those parts; here api code and 8-byte field are both 1.
		return Be(12 + body.Length, 4).Concat(Be(1, 4)).Concat(Be(1, 8)).Concat(body).ToArray();
	}

	[Fact]
	public void J16_LoginWithTheSavedIdBringsPlayerMapsSaleAndTheHeartbeatEvery30s()
	{
		Begin(() => PlayerPrefs.SetString("UUID", "saved-id"));
		ItemManager im = ItemManager.Instance();
		Assert.Equal("saved-id", im.GetUniqueId());
		Assert.StartsWith("Archer", im.GetName(0));
		Assert.Equal(2000, im.GetMap(5).EntryFee);
		Assert.InRange(GameVar.GetOnSaleBowIndex(), 1, 5);
		Assert.InRange(GameVar.GetTimeOnSaleLeft(), 1, 86400);
		// The first heartbeat shows after 31 s and a second only after 30 s more, so the count
		// goes from 1 to 2.
		Assert.Contains("queue:  23 ", Run("wait 31"));
		Assert.Equal(1, Count("queue:  23 "));
		Run("wait 30");
		Assert.Equal(2, Count("queue:  23 "));
		// Each answer restarts the wait for one (unanswered, it would be 30 s and more by now, and drop the connection at 45 s).
		FieldInfo waited = typeof(NetManager).GetField("time_heart_beat_response_last", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Until(() => (float)waited.GetValue(NetManager.Instance()) < 5f), "no heartbeat answer");
	}

	[Fact]
	public void J19_ChatFromThePhonesDialogIsSentAndShownInBothBubbles()
	{
		Begin(() => PlayerPrefs.SetInt("UserCoins", 5000));
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonPlay");
		Assert.True(Until(() => Application.loadedLevel == 3 && GameObject.Find("game") != null, 40), "no match");
		// The text shows in the local bubble at once but in the other bubble only later, so that
		// one is polled.
		Assert.Contains("queue:  17 ", Run("send Platform TextMessage hello"));
		Assert.Equal("hello", Session.Text("game/ui/chat0"));
		Assert.True(Until(() => Session.Text("game/ui/chat1") == "hello"));
	}

	[Fact]
	public void J20_ProfileShowsThePlayerAndConfirmsIconAndNameChanges()
	{
		Begin(() => PlayerPrefs.SetInt("Ring11", 4));
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonHead", "wait 1");
		Assert.Equal("Lv.1", Session.Text("vsOnline/profile/level"));
		Assert.Equal(0f, Session.Find("vsOnline/profile/levelProgress").GetComponent<UISprite>().fillAmount);
		Assert.Equal("Archer1", Session.Text("vsOnline/profile/name"));
		Assert.Equal("0", Session.Text("vsOnline/profile/totalAward"));
		Assert.Equal("0%", Session.Text("vsOnline/profile/winRate"));
		Assert.Equal("4", Session.Text("vsOnline/profile/bullEyes"));

		Run("click vsOnline/profile/head");
		Assert.Contains("queue:  13 ", Run("click vsOnline/profile/buttonConfirm"));
		Assert.Equal(1, ItemManager.Instance().GetIconIndex(0));
		Assert.False(Session.Find("vsOnline/profile/buttonConfirm").activeSelf);

		Assert.Contains("[phone] ShowOriginalDialog 502", Run("click vsOnline/profile/buttonEdit"));
		Assert.Contains("queue:  15 ", Run("send Platform TextUserName Robin"));
		Assert.True(Until(() => Session.Text("vsOnline/profile/name") == "Robin"));
		Assert.True(Seen("[phone] ShowToast 105"));
	}

	[Fact]
	public void J21_AFinishedTasksRewardIsCollectedOnce()
	{
		Begin(() => { PlayerPrefs.SetInt("Ring8", 12); PlayerPrefs.SetInt("UserCoins", 100); });
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonAchievements", "wait 1");
		Transform grid = Session.Find("vsOnline/achievements/grid").transform;
		Assert.Equal("12/10", grid.GetChild(5).Find("coin").GetComponent<UILabel>().text);
		Assert.Equal("0/5", grid.GetChild(0).Find("coin").GetComponent<UILabel>().text);
		string button = "vsOnline/achievements/grid/" + grid.GetChild(5).name + "#5/Sprite";
		// The second click must pay nothing: coins rise from 100 to 300 once, and the label moves
		// to the next goal, 12/50, keeping the count.
		Run("click " + button, "click " + button);
		Assert.Equal(300, PlayerPrefs.GetInt("UserCoins", 0));
		Assert.Equal(61, PlayerPrefs.GetInt("achievements0", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("achievements_cnt", 0));
		Assert.Equal("12/50", grid.GetChild(5).Find("coin").GetComponent<UILabel>().text);
	}

	[Fact]
	public void J22_MyRankAskedAfterLoginShowsInTheProfile()
	{
		Begin();
		Run("click menu/buttonVS", "wait 1", "click vsOnline/buttonHead", "wait 1");
		Assert.Equal("Rank: 1", Session.Text("vsOnline/profile/rank"));
		Assert.Equal(140f, Session.Find("vsOnline/profile/headPos").transform.localPosition.y);
	}

	[Fact]
	public void Framing_RequestsAndAnswersCarryTheirLengthsAndApiCodes()
	{
		NewConnection();
		EngineHost.Reset();
		TcpListener listener = new TcpListener(IPAddress.Loopback, 5678);
		listener.Start();
		Socket s = null;
		try
		{
			Assert.True(NetConnect.Instance().Connect());
			Assert.True(Session.WaitFor(() => listener.Pending()), "no connection");
			// Reconnect attempts left over from earlier sessions may have come before ours: take the last.
			Thread.Sleep(200);
			while (listener.Pending())
			{
				if (s != null) s.Close();
				s = listener.AcceptSocket();
			}
			s.ReceiveTimeout = 10000;
			byte[] body = zenradex.CCPVPRankByIdRequest.CreateBuilder().SetUserId("me").SetQueryId("you").Build().ToByteArray();
			NetConnect.Instance().call(false, 0x0102030405060708L, 18, body, null);
			byte[] got = new byte[16 + body.Length];
			// Reads until the whole expected frame is in or Receive returns 0 when the peer
			// closes, as TCP may deliver it in pieces.
			for (int n = 0, k = 1; n < got.Length && k > 0; n += k) k = s.Receive(got, n, got.Length - n, SocketFlags.None);
			// Expected: length 12 plus the body, api 18, the bytes 01 to 08 in order, then the
			// body.
			Assert.Equal(Be(12 + body.Length, 4).Concat(Be(18, 4)).Concat(Be(0x0102030405060708L, 8)).Concat(body), got);

			// Answers carry a 4-byte length counting the api code and body, then the api code,
			// with no 8-byte field.
			byte[] answer = zenradex.CCPVPRankByIdResponse.CreateBuilder().SetUserId("you").SetRank(7).Build().ToByteArray();
			// Between them a message outside the accepted api range, with a body: dropped, body and all.
			s.Send(Be(4 + answer.Length, 4).Concat(Be(118, 4)).Concat(answer).Concat(Be(7, 4)).Concat(Be(10001, 4)).Concat(new byte[] { 1, 2, 3 }).Concat(Be(4, 4)).Concat(Be(123, 4)).ToArray());
			ResponseMessage r = null;
			// The 10001 message declares length 7, its api code plus three body bytes, so skipping
			// it whole leaves the next frame aligned.
			Assert.True(Session.WaitFor(() => (r = NetConnect.Instance().On_Message()) != null));
			Assert.Equal(118, r.api);
			Assert.Equal(7, zenradex.CCPVPRankByIdResponse.ParseFrom(r.content).Rank);
			Assert.True(Session.WaitFor(() => (r = NetConnect.Instance().On_Message()) != null));
			Assert.Equal(123, r.api);
			// A length of 4 covers only the api code, so this answer has no body and its content
			// is null.
			Assert.Null(r.content);
		}
		finally
		{
			NetConnect.Dispose();
			if (s != null) s.Close();
			listener.Stop();
		}
	}

	[Fact]
	public void Connection_LostWhenTheServerGoesAndBackWithALoginWhenItReturns()
	{
		Begin();
		// Kept so the check after reconnecting can tell by reference that a new login answer
		// replaced the maps.
		zenradex.CCMap map = ItemManager.Instance().GetMap(1);
		server.Dispose();
		Assert.True(Until(() => !NetConnect.Instance().GetStatus()));
		server = new Server();
		// The login answer after the reconnect brings the maps again.
		Assert.True(Until(() => NetConnect.Instance().GetStatus() && ItemManager.Instance().GetMap(1) != map), "no reconnect");
	}

	[Fact]
	public void Connection_ASecondLoginWithMyIdKicksMeOffAndLogsTheEvent()
	{
		Begin();
		using (System.Net.Sockets.TcpClient other = new System.Net.Sockets.TcpClient("127.0.0.1", 5678))
		{
			byte[] frame = LoginFrame(ItemManager.Instance().GetUniqueId());
			other.GetStream().Write(frame, 0, frame.Length);
			// The status is checked while the second client, logged in with the same id, is still
			// connected.
			Assert.True(Until(() => Seen("[phone] flurryLogEvent 4000")));
			Assert.False(NetConnect.Instance().GetStatus());
		}
	}
}
