/*
 * Drives the menu scene through Session and checks what the player would see and what gets saved.
 * Each test starts the menu with Start, which passes an optional prefs action and a bonus-due flag
 * to Session.StartMenu, then clicks, presses keys, pauses or waits through Session.Run. It checks
 * active objects, sprite names, audio sources, labels, PlayerPrefs and GameVar. A value is carried
 * across a restart only by reading the pref and writing it back in the next Start's action, as J2,
 * J3 and J23 do. InThaiLocale wraps steps whose date handling must hold under another calendar and
 * date order.
 */
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Returns the scene's MenuScene component so that tests can open panels directly with
	/// ShowPanel instead of clicking through to them.
	/// </summary>
	static MenuScene Start(Action prefs = null, bool bonusDue = false)
	{
		Session.StartMenu(prefs, bonusDue);
		return Session.Find("menu").GetComponent<MenuScene>();
	}

	static bool Active(string path) { return Session.Find(path).activeInHierarchy; }

	static string Sprite(string path) { return Session.Find(path).GetComponent<UISprite>().spriteName; }

	static bool Playing(string path) { return Session.Find(path).GetComponent<AudioSource>().isPlaying; }

	/// <summary>Runs the steps with the phone set to the Thai locale (day/month order, Buddhist-era years).</summary>
	static void InThaiLocale(Action steps)
	{
		// The culture is saved here and put back in finally, so a failing assertion inside steps
		// cannot leave the later tests running under th-TH.
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
		try
		{
			steps();
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	/// <summary>
	/// Puts a bow on sale with the given seconds left; J4_Rule passes -5 and 0 to check that the
	/// sale button stays hidden.
	/// </summary>
	static void Offer(int bow, long seconds)
	{
		GameVar.SetOnSaleBowIndex(bow);
		GameVar.SetTimeOnSale(seconds);
	}

	[Fact]
	public void J2_MusicAndSoundSwitchesFlipSaveAndSilence()
	{
		Start();
		// Both switches are on by default.
		Assert.Equal("yinyue1", Sprite("menu/buttonMusic/Sprite"));
		Assert.Equal("shengyin1", Sprite("menu/buttonSound/Sprite"));
		Assert.True(Playing("MusicManager"));
		Session.Run("click menu/buttonMusic");
		// Sound is still on at this point, so the music click plays its click sound; sound is only
		// switched off by the next click.
		Assert.True(Playing("menu/sounds/button"));
		Assert.Equal("yinyue2", Sprite("menu/buttonMusic/Sprite"));
		Session.Run("click menu/buttonSound");
		Assert.Equal("shengyin2", Sprite("menu/buttonSound/Sprite"));
		Assert.False(Playing("MusicManager"));
		// The click sound has ended (the stand-in keeps a source playing until stopped); the next
		// click plays nothing.
		Session.Find("menu/sounds/button").GetComponent<AudioSource>().Stop();
		Session.Run("click menu/buttonDailyBonus");
		Assert.True(Active("menu/dailyBonus"));
		Assert.False(Playing("menu/sounds/button"));
		// Both prefs default to 1 when missing, so a sum of 0 proves that both were stored as 0.
		int sound = PlayerPrefs.GetInt("SoundOn", 1), music = PlayerPrefs.GetInt("MusicOn", 1);
		Assert.Equal(0, sound + music);

		// Restarts with only the two saved switches, so the off sprites and the silent music must
		// come from those prefs.
		Start(() => { PlayerPrefs.SetInt("SoundOn", sound); PlayerPrefs.SetInt("MusicOn", music); });
		Assert.Equal("yinyue2", Sprite("menu/buttonMusic/Sprite"));
		Assert.Equal("shengyin2", Sprite("menu/buttonSound/Sprite"));
		Assert.False(Playing("MusicManager"));
	}

	[Fact]
	public void J3_DailyBonusClaimedOnceADayAndOpensByItself()
	{
		// With coins at 10 and the bonus due, the 1.5 s wait lets the panel open by itself with
		// day 1 lit.
		Start(() => PlayerPrefs.SetInt("UserCoins", 10), true);
		Session.Run("wait 1.5");
		Assert.True(Active("menu/dailyBonus"));
		Assert.True(Active("menu/dailyBonus/day1/light"));
		Session.Run("click menu/dailyBonus/day1", "wait 0.5");
		// Claiming day 1 pays dailyReward[0], e.g. 10 + reward, and stores CanreceiveDays as 0.
		Assert.Equal(10 + Var.dailyReward[0], PlayerPrefs.GetInt("UserCoins", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("CanreceiveDays", -1));
		Assert.False(Active("menu/dailyBonus"));
		// Reopened the same day: every day is shut and a click adds nothing.
		Session.Run("click menu/buttonDailyBonus", "click menu/dailyBonus/day1", "click menu/dailyBonus/day2");
		Assert.True(Active("menu/dailyBonus/day1/obtained"));
		Assert.Equal(10 + Var.dailyReward[0], PlayerPrefs.GetInt("UserCoins", -1));

		// The saved claim time is written back on restart; since the claim was today, the panel
		// must not open by itself.
		string last = PlayerPrefs.GetString("LastReceiveTime", "");
		Start(() => { PlayerPrefs.SetString("LastReceiveTime", last); PlayerPrefs.SetInt("CanreceiveDays", 0); }, true);
		Session.Run("wait 1.5");
		Assert.False(Active("menu/dailyBonus"));

		// The phone's locale changed since the claim (another date order and calendar): still claimed.
		InThaiLocale(() =>
		{
			// Coins are reset to 10, so a balance still at 10 after both day clicks shows that
			// nothing was paid under th-TH.
			Start(() => { PlayerPrefs.SetString("LastReceiveTime", last); PlayerPrefs.SetInt("CanreceiveDays", 0); PlayerPrefs.SetInt("UserCoins", 10); }, true);
			Session.Run("wait 1.5", "click menu/buttonDailyBonus", "click menu/dailyBonus/day1", "click menu/dailyBonus/day2");
			Assert.Equal(10, PlayerPrefs.GetInt("UserCoins", -1));
		});
	}

	[Fact]
	public void J3_Rule_DaysFollowOnWrapAfterSevenAndLoginRunResetsAfterAMissedDay()
	{
		// The date string is made with the current culture's ToString(), the same form a claim
		// would save.
		string yesterday = DailyBonusManager.GetToday().AddDays(-1).ToString();
		string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
		// CanreceiveDays 2 with a claim yesterday means day 3 is obtained and day 4 is next;
		// LoginRun 3 with LoginDate yesterday continues the run.
		Start(() => { PlayerPrefs.SetString("LastReceiveTime", yesterday); PlayerPrefs.SetInt("CanreceiveDays", 2); PlayerPrefs.SetString("LoginDate", DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd")); PlayerPrefs.SetInt("LoginRun", 3); PlayerPrefs.SetInt("LoginDays", 3); });
		Session.Run("click menu/buttonDailyBonus");
		Assert.True(Active("menu/dailyBonus/day4/light"));
		Assert.True(Active("menu/dailyBonus/day3/obtained"));
		// Claimed under another locale (Buddhist-era years), the day still follows yesterday's.
		InThaiLocale(() => Session.Run("click menu/dailyBonus/day4"));
		// Day 4 pays dailyReward[3], the run goes from 3 to 4 and the longest run rises to 4.
		Assert.Equal(Var.dailyReward[3], PlayerPrefs.GetInt("UserCoins", -1));
		Assert.Equal(4, PlayerPrefs.GetInt("LoginRun", -1));
		Assert.Equal(4, GameVar.GetMaxLoginDays());
		Assert.Equal(1, GameVar.GetBonusCount());

		// After the seventh day the row starts again at day 1; three days away break the login run.
		Start(() => { PlayerPrefs.SetString("LastReceiveTime", DailyBonusManager.GetToday().AddDays(-3).ToString()); PlayerPrefs.SetInt("CanreceiveDays", 6); PlayerPrefs.SetString("LoginDate", DateTime.UtcNow.AddDays(-3).ToString("yyyy-MM-dd")); PlayerPrefs.SetInt("LoginRun", 5); PlayerPrefs.SetInt("LoginDays", 5); });
		Session.Run("click menu/buttonDailyBonus", "click menu/dailyBonus/day1");
		Assert.Equal(Var.dailyReward[0], PlayerPrefs.GetInt("UserCoins", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("LoginRun", -1));
		Assert.Equal(5, GameVar.GetMaxLoginDays());
		// LoginDate is stored as today's UTC date in yyyy-MM-dd form.
		Assert.Equal(today, PlayerPrefs.GetString("LoginDate", ""));
	}

	[Fact]
	public void J4_OnSaleBowBoughtAtHalfPriceOrPurchasePanel()
	{
		// The half price of 6000 against a 12000 list price leaves 7000 - 6000 = 1000 coins, and
		// the bow is bought and equipped.
		Start(() => { PlayerPrefs.SetInt("UserCoins", 7000); Offer(2, 3600); });
		Assert.True(Active("menu/buttonOnSale"));
		Session.Run("click menu/buttonOnSale");
		Assert.True(Active("menu/onSale"));
		Assert.Equal("6000", Session.Text("menu/onSale/coinCost"));
		Assert.Equal("12000", Session.Text("menu/onSale/coinBefore"));
		Session.Run("click menu/onSale/buttonBuy");
		Assert.Equal(1000, GameVar.GetUserCoins());
		Assert.True(GameVar.GetBowsBuyStatus(2));
		Assert.Equal(2, GameVar.GetBowEquipIndex());
		Assert.False(Active("menu/buttonOnSale"));
		Assert.True(Active("menu/onSale/buttonEquip"));
		Assert.False(Active("menu/onSale/buttonBuy"));

		// With 100 coins the purchase panel replaces the offer, and neither coins nor bow status
		// change.
		Start(() => { PlayerPrefs.SetInt("UserCoins", 100); Offer(2, 3600); });
		Session.Run("click menu/buttonOnSale", "click menu/onSale/buttonBuy", "wait 0.5");
		Assert.False(Active("menu/onSale"));
		Assert.True(Active("menu/purchase"));
		Assert.Equal(100, GameVar.GetUserCoins());
		Assert.False(GameVar.GetBowsBuyStatus(2));
	}

	[Fact]
	public void J4_Rule_OfferTimerCountsDownAndEndsWhenTimeLeftGoesNegative()
	{
		Start(() => Offer(3, -5));
		Assert.False(Active("menu/buttonOnSale"));
		// Zero seconds left, together with SetEquipStatus(0, 3, 1), keeps the button hidden as
		// well.
		Start(() => { Offer(3, 0); GameVar.SetEquipStatus(0, 3, 1); });
		Assert.False(Active("menu/buttonOnSale"));

		// With 2 s left the label reads 00:00:0x; after 1.1 s and one frame it must differ, and
		// 2.1 s later the time left is negative, so the panel and the button close.
		Start(() => Offer(3, 2));
		Session.Run("click menu/buttonOnSale");
		string shown = Session.Text("menu/onSale/timeLeft");
		Assert.StartsWith("00:00:0", shown);
		Thread.Sleep(1100);
		Session.Run("frames 1");
		Assert.NotEqual(shown, Session.Text("menu/onSale/timeLeft"));
		Thread.Sleep(2100);
		Session.Run("wait 0.5");
		Assert.False(Active("menu/onSale"));
		Assert.False(Active("menu/buttonOnSale"));
	}

	[Fact]
	public void J5_BuyCoinsIsUnpaidAndLabelsShowPacks()
	{
		MenuScene menu = Start(() => PlayerPrefs.SetInt("UserCoins", 100));
		menu.ShowPanel(MenuScene.PANEL_PURCHASE, true);
		Assert.Equal("$1.99", Session.Text("menu/purchase/coin1/Sprite/money"));
		Assert.Equal("X5000", Session.Text("menu/purchase/coin1/coin"));
		Assert.Equal("COINS", Session.Text("menu/purchase/coin1/desp"));
		Assert.Equal("$99.99", Session.Text("menu/purchase/coin6/Sprite/money"));
		Assert.Equal("X350000", Session.Text("menu/purchase/coin6/coin"));
		// The click only logs an unpaid billing call, with no error.
		string output = Session.Run("click menu/purchase/coin1/Sprite", "wait 0.5");
		Assert.Contains("[billing] Pay 0: unpaid", output);
		Assert.DoesNotContain("error", output);
		// A typed purchase answer is no payment either.
		Session.Run("send Platform OnPurchaseSuccess coin_9999");
		Assert.Equal(100, GameVar.GetUserCoins());
		Assert.True(Active("menu/purchase"));
		Session.Run("click menu/purchase/buttonClose", "wait 0.5");
		Assert.False(Active("menu/purchase"));
	}

	[Fact]
	public void J6_VideoGivesFiftyCoinsThenCoolsDown()
	{
		Start(() => PlayerPrefs.SetInt("UserCoins", 5));
		// One reward ad adds 50 coins: 5 becomes 55, after which the button is disabled and shows
		// a countdown.
		Assert.Contains("[ads] ShowRewardAd 1", Session.Run("click menu/watchVideo"));
		Assert.Equal(55, GameVar.GetUserCoins());
		Session.Run("frames 1");
		Assert.False(Session.Find("menu/watchVideo").GetComponent<UIButton>().isEnabled);
		Assert.True(Active("menu/watchVideo/timeleft"));
		Assert.StartsWith("00:0", Session.Text("menu/watchVideo/timeleft"));
		Assert.DoesNotContain("[ads]", Session.Run("click menu/watchVideo"));
		Assert.Equal(55, GameVar.GetUserCoins());
		// Once the minute has gone by the button is open again.
		PlayerPrefs.SetString("nextBonusDate", DateTime.UtcNow.AddSeconds(-1).ToString());
		Session.Run("frames 1");
		Assert.True(Session.Find("menu/watchVideo").GetComponent<UIButton>().isEnabled);
		Assert.True(Active("menu/watchVideo/des"));
		Session.Run("click menu/watchVideo");
		Assert.Equal(105, GameVar.GetUserCoins());
	}

	[Fact]
	public void J7_EscapeClosesTopmostInOrderThenExitsAndExitNoHides()
	{
		MenuScene menu = Start(() => Offer(1, 3600));
		// The panels are opened in this order, and Escape must close them most recent first,
		// leaving every panel later in the order open.
		Session.Find("menu/exit").SetActive(true);
		GameHelper.getInstance().showDialog(1);
		menu.ShowPanel(MenuScene.PANEL_DAILY_BONUS, true);
		menu.ShowPanel(MenuScene.PANEL_ONSALE, true);
		menu.ShowPanel(MenuScene.PANEL_PURCHASE, true);
		// One frame lets the panels shown through ShowPanel become active before the checks.
		Session.Run("frames 1");
		string[] order = { "menu/purchase", "menu/onSale", "menu/dailyBonus", "menu/warning", "menu/exit" };
		for (int i = 0; i < order.Length; i++)
		{
			Assert.True(Active(order[i]), "not open " + order[i]);
			Session.Run("key Escape", "wait 0.3");
			Assert.True(!Active(order[i]), "still open " + order[i]);
			for (int j = i + 1; j < order.Length; j++)
			{
				Assert.True(Active(order[j]), "closed " + order[j] + " at " + i);
			}
		}
		Assert.False(EngineHost.quit);
		// With every panel closed, Escape goes to the exit step, which logs the ads exit call and
		// sets EngineHost.quit.
		Assert.Contains("[ads] OnExit", Session.Run("key Escape"));
		Assert.True(EngineHost.quit);

		Start();
		Session.Find("menu/exit").SetActive(true);
		Session.Run("click menu/exit/buttonNo", "wait 0.3");
		Assert.False(Active("menu/exit"));
		Assert.False(EngineHost.quit);
	}

	[Fact]
	public void J23_ChristmasInSeasonShowsSceneObjectsAndOneTimeNotice()
	{
		// The season comes from the system clock (GameHelper.GetFestivalType); only today's side runs.
		bool season = DateTime.Now.Month == 12;
		// The season check must give the same scene index under Buddhist-era years as it does
		// under the default culture.
		InThaiLocale(() => Start());
		Assert.Equal(season, SceneManager.Instance().GetSceneIndex() == 4);
		Start();
		Assert.Equal(season, SceneManager.Instance().GetSceneIndex() == 4);
		Assert.Equal(season, Active("menu/christmas"));
		Assert.Equal(season, Active("menu/christmas/christmasMan"));
		Session.Run("click menu/buttonPlay", "wait 0.5");
		Assert.Equal(season, Active("levelScene/dialogWarning"));
		if (!season)
		{
			return;
		}
		Assert.Contains("Christmas", Session.Text("levelScene/dialogWarning/panel/content"));
		Session.Run("click levelScene/dialogWarning/panel/BtClose", "wait 0.5");
		Assert.False(Active("levelScene/dialogWarning"));
		// Closing the notice stores ChristmasNotice as 1, and a restart carrying it shows no
		// notice on Play.
		int notice = PlayerPrefs.GetInt("ChristmasNotice", -1);
		Assert.Equal(1, notice);
		Start(() => PlayerPrefs.SetInt("ChristmasNotice", notice));
		Session.Run("click menu/buttonPlay", "wait 0.5");
		Assert.False(Active("levelScene/dialogWarning"));
	}

	[Fact]
	public void J24_ResumeShowsAnAdEveryOtherTimeAndShopShowsOne()
	{
		Start();
		// The menu flags its own ad, so the first resume after it shows none.
		Assert.DoesNotContain("[ads] ShowAd", Session.Run("pause", "resume", "wait 2.5"));
		Assert.Contains("[ads] ShowAd custom", Session.Run("pause", "resume", "wait 2.5"));
		// The ad's own pause, then the next home-key resume, show none; the one after shows one.
		Assert.DoesNotContain("[ads] ShowAd", Session.Run("pause", "resume", "wait 2.5"));
		Assert.DoesNotContain("[ads] ShowAd", Session.Run("pause", "resume", "wait 2.5"));
		Assert.Contains("[ads] ShowAd custom", Session.Run("pause", "resume", "wait 2.5"));

		// Opening the shop shows an ad, so the resume that follows shows none.
		Assert.Contains("[ads] ShowAd custom", Session.Run("click menu/buttonShop"));
		Assert.DoesNotContain("[ads] ShowAd", Session.Run("pause", "resume", "wait 2.5"));
	}
}
