/*
 * End-to-end xUnit tests that play the game through Session. Each test starts the menu with chosen
 * PlayerPrefs and clicks through to a stage's game scene (level 3). It then aims and fires with
 * host commands and checks the on-screen texts, the saved progress and the coins. The rule tests
 * instead call game objects directly, using reflection for private members, to pin down the
 * scoring, star, pay and equipment rules. The static output gathers what the host printed so a
 * test can scan it for errors; Stage empties it, so it covers a single test's run.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>Everything the host printed during the test's game commands.</summary>
	static string output;

	/// <summary>
	/// Runs the host commands in order and returns what the host printed for them, also appending
	/// it to output so a later check can scan the whole test.
	/// </summary>
	static string Run(params string[] commands)
	{
		string o = Session.Run(commands);
		output += o;
		return o;
	}

	/// <summary>
	/// The player is looked up on each read, so it refers to the player of whichever game scene is
	/// loaded at that moment.
	/// </summary>
	static PlayerAiming Aiming { get { return Session.Find("game/player").GetComponent<PlayerAiming>(); } }

	static Vector3 TargetPos { get { return Session.Find("game/target").transform.position; } }

	/// <summary>
	/// GetField with these flags searches only the runtime type itself and not its base classes; a
	/// name that is not found there gives null, and the GetValue call then throws.
	/// </summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>Menu, Play, the first world, stage `small` (from 0), Start: the game scene of that stage.</summary>
	static void Stage(int small, Action prefs = null)
	{
		// The log and the gift flag are cleared first, so neither an earlier test's output nor a
		// trial arrow carries into this stage.
		output = string.Empty;
		DialogReady.useingame = false;
		// The prefs action runs after the two fixed keys, so it can override them. Setting
		// LevelSmallUnlock0 to small opens stages 0 to small; for example, Stage(9) opens stages
		// 0–9.
		Session.StartMenu(() => { PlayerPrefs.SetInt("ChristmasNotice", 1); PlayerPrefs.SetInt("LevelSmallUnlock0", small); if (prefs != null) prefs(); });
		Run("click menu/buttonPlay", "wait 0.5", "click levelScene/worlds/world(Clone)#0", "wait 0.3", "click levelScene/stages/stage(Clone)#" + small, "click levelScene/dialogReady/buttonStart");
		// Level 3 is the game scene; if it never loads, WaitFor's false result fails the test here
		// rather than in a later lookup.
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 3));
		Run("wait 0.3");
	}

	static void Aim(Vector3 world)
	{
		// Aims through Session at a world point (with 2 as the second argument) and logs the
		// host's output in the same way Run does.
		output += Session.Aim(world, 2f);
	}

	/// <summary>The balloon or bottle nearest the sight.</summary>
	static Transform Nearest(Transform list)
	{
		// The search starts from the first child, so the list must not be empty; on a tie the
		// earlier child is kept, because the comparison is strict.
		Transform best = list.GetChild(0);
		foreach (Transform t in list) if (Session.Off(t.position).magnitude < Session.Off(best.position).magnitude) best = t;
		return best;
	}

	/// <summary>Fires; returns the shot's result once shown, then waits till the next shot may start.</summary>
	static string Fire(float show, float rest)
	{
		// show is the wait before shootResult is read and rest is the wait after it; both waits go
		// through Run, so their output is logged.
		Run("click game/ui/BtFire", "wait " + show);
		string result = Session.Text("game/ui/shootResult");
		Run("wait " + rest);
		return result;
	}

	[Fact]
	public void J12_StageScoresRingsAndMissesThenSavesUnlocksPaysAndReturnsToTheList()
	{
		// 100 starting coins make the final check of 111 read as 100 plus the stage's award of 11.
		Stage(1, () => PlayerPrefs.SetInt("UserCoins", 100));
		DataLevel data = LevelLoader.getLevel(0, 1);
		Assert.Same(data, GameVar.dataLevel);
		// The wind may blow either way, so only its size is checked against the stage's range; the
		// label shows the signed value with one decimal.
		Assert.InRange(Math.Abs(GameVar.airSpeed), data.airSpeedMin, data.airSpeedMax);
		Assert.Equal(GameVar.airSpeed.ToString("0.0"), Session.Text("game/ui/wind"));
		// The target stands at the stage's targetPosX on world X and its targetPosY on world Z;
		// only its height comes from the scene.
		Assert.Equal(new Vector3(data.targetPosX, TargetPos.y, data.targetPosY), TargetPos);
		Assert.Equal("5", Session.Text("game/ui/arrows"));
		int score = 0;
		for (int i = 0; i < 5; i++)
		{
			// The second arrow is aimed a metre beside the target.
			Aim(TargetPos + (i == 1 ? Vector3.right : Vector3.zero));
			// 1.2 s lets the result show, and 2.5 s more lets the next arrow become ready.
			string result = Fire(1.2f, 2.5f);
			if (i == 1) Assert.Equal("MISS", result);
			else Assert.InRange(int.Parse(result), 8, 10);
			// A miss adds nothing; for example, 10, MISS, 9, 8, 10 sums to 37.
			score += i == 1 ? 0 : int.Parse(result);
			Assert.Equal("" + score, Session.Text("game/ui/score"));
			// The arrows left count down from 5, so after arrow i (counting from 0) there are 4 −
			// i.
			Assert.Equal("" + (4 - i), Session.Text("game/ui/arrows"));
		}
		// Four hits of 8 to 10 give 32 to 40, so under this rule (35 or more is 3 stars, 30 or
		// more is 2) the expected count here is 2 or 3.
		int stars = score >= 35 ? 3 : score >= 30 ? 2 : 1;
		Assert.Equal("Score " + score + "  Stars " + stars + "  Coins +11", Session.Text("game/ui/gameOver/result"));
		// The stage is over: the fire button takes no more shots.
		Run("click game/ui/BtFire");
		Assert.Equal("0", Session.Text("game/ui/arrows"));
		// Once the game-over screen is done, the game returns to the stage list in level 2.
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 2 && GameObject.Find("levelScene/stages") != null));
		Assert.Equal(stars, GameVar.GetLevelSmallStarCount(0, 1));
		Assert.Equal(score, GameVar.GetLevelHighestScore(0, 1));
		// The pass raises world 0's unlock count from 1 to 2, which is why stage 2's lock sprite
		// is off.
		Assert.Equal(2, GameVar.GetLevelSmallUnlockCount(0));
		Assert.False(Session.Find("levelScene/stages").transform.GetChild(2).Find("lock").GetComponent<UISprite>().enabled);
		Assert.Equal(111, GameVar.GetUserCoins());
	}

	[Fact]
	public void J13_QuiverAddsArrowsSightHitsTheCentreStabiliserSpeedsOneShotBothSpent()
	{
		// Category 2 holds the parts: part 0, the quiver, is set to level 2, and parts 1 and 2,
		// the sight and the stabiliser, are set to status 2, which the shop shows as EQUIPPED.
		Stage(1, () => { GameVar.SetEquipStatus(2, 0, 2); GameVar.SetEquipStatus(2, 1, 2); GameVar.SetEquipStatus(2, 2, 2); });
		// The count is 7 here, against 5 without the quiver.
		Assert.Equal("7", Session.Text("game/ui/arrows"));
		PlayerAiming aiming = Aiming;
		Assert.True(aiming.HasEquipNavigator());
		// With the stabiliser the aim speed is bowAimSpeedRatio[1] × 10; once it is spent the
		// speed drops to ratio 0 × 10.
		Assert.Equal(Var.bowAimSpeedRatio[1] * 10f, aiming.aimTargetSpeed);
		Aim(TargetPos + Vector3.right);
		// The sight pulls an aim that is a metre off onto the centre, so this shot scores 10.
		Assert.Equal("10", Fire(1.2f, 2.5f));
		Assert.False(aiming.HasEquipNavigator() || aiming.HasEquipStabilizer());
		// One shot spends both parts, and their status drops to 0 rather than back to owned (1).
		Assert.Equal(0, GameVar.GetPartsStatus(1));
		Assert.Equal(0, GameVar.GetPartsStatus(2));
		Assert.Equal(Var.bowAimSpeedRatio[0] * 10f, aiming.aimTargetSpeed);
		// Without the sight the next arrow goes where it is aimed.
		Aim(TargetPos + Vector3.right);
		Assert.Equal("MISS", Fire(1.2f, 2.5f));
		// 7 arrows less the two fired leaves 5.
		Assert.Equal("5", Session.Text("game/ui/arrows"));
	}

	[Fact]
	public void J14_BalloonsAndBottlesPayTheirColoursCoinsAndTheStageEndsWhenArrowsRunOut()
	{
		// Coins per balloon colour, indexed by the balloon's UniqueIds id.
		int[] coins = { 5, 2, 1 };
		Stage(9);
		Assert.Equal(GameMode.Reward, GameVar.gameMode);
		Transform balloons = Session.Find("game/target/targetReward").transform;
		Assert.Equal(9, balloons.childCount);
		int paid = 0;
		for (int i = 0; i < 5; i++)
		{
			// Two balloons aimed at, then the last arrows shot off unaimed.
			Transform balloon = Nearest(balloons);
			// The pay is read before the shot, while the balloon is certainly still in the list.
			int pay = coins[balloon.GetComponent<UniqueIds>().id];
			if (i < 2) Aim(balloon.position);
			string result = Fire(0.2f, 2.3f);
			if (i < 2) Assert.Equal("+" + pay, result);
			// Unaimed shots may still hit a balloon, so the paid total is built from each shown
			// result.
			paid += result == "MISS" ? 0 : int.Parse(result);
			Assert.Equal("" + paid, Session.Text("game/ui/score"));
		}
		Assert.True(GameController.Instance().IsGameOver());
		// Over, the bow does not fire by itself.
		Run("wait 1");
		Assert.Equal("0", Session.Text("game/ui/arrows"));
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 2));
		// The balloon score is paid out as coins.
		Assert.Equal(paid, GameVar.GetUserCoins());
		// Playing stage 9 raises world 0's unlock count from 9 to 10.
		Assert.Equal(10, GameVar.GetLevelSmallUnlockCount(0));

		Stage(19, () => PlayerPrefs.SetInt("UserCoins", 0));
		Assert.Equal(GameMode.Gift, GameVar.gameMode);
		Transform bottles = Session.Find("game/target/targetGift").transform;
		Assert.Equal(6, bottles.childCount);
		Aim(Nearest(bottles).position);
		// A bottle pays 8 × (world + 1), which is 8 in world 0.
		Assert.Equal("+8", Fire(0.2f, 0.9f));
		// The bottle that was hit leaves the list, so 6 become 5.
		Assert.Equal(5, bottles.childCount);
		Assert.Equal("8", Session.Text("game/ui/score"));
	}

	[Fact]
	public void Rule_TheLastBottleEndsTheStageWithArrowsLeft()
	{
		Stage(19);
		// Telling the aiming that only one bottle is left makes this hit the last.
		Aiming.SetBalloonCount(1);
		Aim(Nearest(Session.Find("game/target/targetGift").transform).position);
		Assert.Equal("+8", Fire(0.2f, 0.9f));
		Assert.True(GameController.Instance().IsGameOver());
		Assert.Equal("5", Session.Text("game/ui/arrows"));
		Run("wait 2.2");
		// A gift stage gives no stars, and its coins equal the bottle's 8.
		Assert.Equal("Score 8  Stars 0  Coins +8", Session.Text("game/ui/gameOver/result"));
	}

	[Fact]
	public void J15_HelpPlaysStageOneWithTheTutorialUntilTheFirstShot()
	{
		// isTutorialShowed is set beforehand, yet the Help button still shows the tutorial.
		Session.StartMenu(() => { PlayerPrefs.SetInt("ChristmasNotice", 1); PlayerPrefs.SetInt("LevelSmallUnlock0", 5); GameHelper.isTutorialShowed = true; });
		Session.Run("click menu/buttonHelp");
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 3));
		Session.Run("wait 0.3");
		// Help opened world 0, stage 0.
		Assert.Equal(0, GameVar.levelBig);
		Assert.Equal(0, GameVar.levelSmall);
		Assert.True(Session.Find("game/ui/tutorial").activeSelf);
		Assert.Equal(Var.tutorialText[0], Session.Text("game/ui/tutorial/text"));
		// This touch is at the centre of the host's default 800 × 480 screen, and one frame lets
		// the text change.
		Session.Run("touch 400 240", "frames 1");
		Assert.Equal(Var.tutorialText[1], Session.Text("game/ui/tutorial/text"));
		// Holding the touch for 1.1 s brings up the third text.
		Session.Run("wait 1.1");
		Assert.Equal(Var.tutorialText[2], Session.Text("game/ui/tutorial/text"));
		Session.Run("release");
		// Unaimed, the sight (for this background's camera) still lies on the target.
		Assert.InRange(int.Parse(Fire(1.2f, 2.5f)), 8, 10);
		Assert.False(Session.Find("game/ui/tutorial").activeSelf);
		Assert.True(GameHelper.isTutorialShowed);
		Assert.False(GameHelper.isTutorialFromHelpButton);
	}

	[Fact]
	public void J25_EffectsRunInTheMenuAndTheGameAndTheShotIsPhotographed()
	{
		Stage(0);
		Run("wait 2");
		// The camera's image effect ran as the camera drew (its material is made on first use).
		Assert.NotNull(typeof(ImageEffectBase).GetField("m", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Camera.main.GetComponent<ColorCorrectionEffect>()));
		Aim(TargetPos);
		// The rest is only 0.1 s, so the photo is still on show when it is checked.
		Fire(1.2f, 0.1f);
		UITexture photo = Session.Find("game/ui/photo").GetComponent<UITexture>();
		Assert.True(photo.gameObject.activeSelf);
		Assert.NotNull(photo.mainTexture);
		Assert.Same(PhotographObj.GetInstance().curPhoto, photo.mainTexture);
		// Escape leaves the game for the stage list (level 2), and the two Back clicks below lead
		// to the menu (level 1).
		Run("wait 3", "key Escape", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Run("click levelScene/buttonBack", "click levelScene/buttonBack", "wait 3");
		Assert.Equal(1, Application.loadedLevel);
		// Checking for "rror" catches both "Error" and "error" anywhere in what the host printed
		// since Stage.
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("rror", output);
	}

	[Fact]
	public void Rule_RingNScoresElevenMinusNAndOffTheTargetIsAMiss()
	{
		Stage(0);
		PlayerAiming aiming = Aiming;
		// ProcessHit is private, so it is invoked by reflection with the hit object, or with null
		// when nothing was hit.
		MethodInfo hit = typeof(PlayerAiming).GetMethod("ProcessHit", BindingFlags.NonPublic | BindingFlags.Instance);
		// A shot square to the target, in the middle of ring 3.
		RaycastHit h;
		// The ray starts 10 m in front of the target and runs along +Z, 0.061 × 2.5 = 0.1525 m
		// above its centre.
		Assert.True(Physics.Raycast(TargetPos + new Vector3(0f, 0.061f * 2.5f, -10f), Vector3.forward, out h, 100f));
		hit.Invoke(aiming, new object[] { h.transform.gameObject });
		Assert.Equal("neikuang3", h.transform.name);
		// Ring n scores 11 − n, so neikuang3 gives 8.
		Assert.Equal(8, Field<int>(aiming, "score"));
		hit.Invoke(aiming, new object[] { null });
		// -1 marks a miss, both for null and for an object that is not a ring, such as dankong0.
		Assert.Equal(-1, Field<int>(aiming, "score"));
		hit.Invoke(aiming, new object[] { Session.Find("game/target/dankong0") });
		Assert.Equal(-1, Field<int>(aiming, "score"));
	}

	[Fact]
	public void Rule_StarsAgainstTheTargetsAndOnlyAPassUnlocksAndPays()
	{
		Stage(1);
		GameController game = GameController.Instance();
		// These are running totals; each step adds only the difference, so the stage score walks
		// through them.
		int[] scores = { 24, 25, 30, 35 };
		for (int i = 0; i < scores.Length; i++)
		{
			// For example, the third step adds 30 − 25 = 5.
			game.AddScore(scores[i] - (i > 0 ? scores[i - 1] : 0));
			game.CheckGameEnd();
			// The panel is hidden again before the next CheckGameEnd.
			game.panelGameOver.SetActive(false);
			// The stars go 0, 1, 2, 3, with 25, 30 and 35 as the thresholds.
			Assert.Equal(i, GameVar.GetLevelSmallStarCount(0, 1));
			Assert.Equal(scores[i], GameVar.GetLevelHighestScore(0, 1));
			// Only a pass with at least one star opens stage 2, so the count stays 1 at a score of
			// 24 and is 2 from 25 on.
			Assert.Equal(i > 0 ? 2 : 1, GameVar.GetLevelSmallUnlockCount(0));
			// Each check with stars pays 11 more, giving 0, 11, 22, 33.
			Assert.Equal(11 * i, GameVar.GetUserCoins());
		}
	}

	[Fact]
	public void Rule_BalloonColoursPayFiveTwoOneBottlesEightTimesTheWorld()
	{
		Stage(9);
		PlayerAiming aiming = Aiming;
		GameVar.levelBig = 1;
		// In world 1 colours 0–2 pay 5, 2, 1 × (world + 1) = 10, 4, 2, and colour 3 gives -1, a
		// miss.
		int[] balloon = { 10, 4, 2, -1 };
		for (int color = 0; color < 4; color++)
		{
			aiming.BalloonShoot(color);
			Assert.Equal(balloon[color], Field<int>(aiming, "score"));
		}
		GameVar.gameMode = GameMode.Gift;
		aiming.BalloonShoot(0);
		// A bottle in world 1 pays 8 × 2 = 16.
		Assert.Equal(16, Field<int>(aiming, "score"));
		aiming.BalloonShoot(3);
		Assert.Equal(-1, Field<int>(aiming, "score"));
		Assert.Equal(3, aiming.GetBalloonCount());
	}

	[Fact]
	public void Rule_OwnedButUnequippedSightAndStabiliserNeitherHelpNorGetSpent()
	{
		// Status 1 means owned but not equipped.
		Stage(1, () => { GameVar.SetEquipStatus(2, 1, 1); GameVar.SetEquipStatus(2, 2, 1); });
		Assert.False(Aiming.HasEquipNavigator() || Aiming.HasEquipStabilizer());
		Assert.Equal(10f, Aiming.aimTargetSpeed);
		Aim(TargetPos + Vector3.right);
		Assert.Equal("MISS", Fire(1.2f, 0.1f));
		// Both parts stay at 1 after the shot, so owned parts that are not equipped are not spent.
		Assert.Equal(1, GameVar.GetPartsStatus(1));
		Assert.Equal(1, GameVar.GetPartsStatus(2));
	}
}
