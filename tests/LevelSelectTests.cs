/*
 * xUnit tests of everything around play: the world and stage lists of scene 2, the ready dialog
 * with its gift arrow, the shop, and the GameVar rules behind locks, stars, purchases and
 * equipment. Play and Shop start the menu with the given PlayerPrefs and bring up the world list
 * or the shop. The small helpers read lock sprites, star sprites and labels by their object path
 * under levelScene or shop. Started checks that a stage start passes through the loading scene (0)
 * before the game scene (3). The rule tests call GameVar directly after StartMenu, with few or no
 * clicks.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	/// <summary>The menu, then Play: the world list of scene 2.</summary>
	static void Play(Action prefs = null)
	{
		DialogReady.useingame = false;
		// The Christmas notice (in season) is marked shown, so it does not cover the list.
		Session.StartMenu(() => { PlayerPrefs.SetInt("ChristmasNotice", 1); if (prefs != null) prefs(); });
		Session.Run("click menu/buttonPlay", "wait 0.5");
		Assert.True(On("levelScene/worlds"));
	}

	/// <summary>The menu, then Shop (through the loading scene): the shop's bow tab.</summary>
	static void Shop(Action prefs)
	{
		// Unlike Play, nothing is preset here: the Christmas notice flag is not set and
		// DialogReady.useingame is left as it is.
		Session.StartMenu(prefs);
		Session.Run("click menu/buttonShop");
		// The shop is reached through the loading scene, so the wait lasts until level 2 is loaded
		// and the shop object exists.
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 2 && GameObject.Find("shop") != null));
		Session.Run("wait 0.3");
	}

	/// <summary>
	/// activeInHierarchy is also false when any ancestor is inactive.
	/// </summary>
	static bool On(string path) { return Session.Find(path).activeInHierarchy; }

	static Transform Item(string list, int n) { return Session.Find("levelScene/" + list).transform.GetChild(n); }

	/// <summary>
	/// A world counts as locked when its Content/lock sprite is enabled; stages keep their lock
	/// directly under the item.
	/// </summary>
	static bool WorldLocked(int n) { return Item("worlds", n).Find("Content/lock").GetComponent<UISprite>().enabled; }

	static bool StageLocked(int n) { return Item("stages", n).Find("lock").GetComponent<UISprite>().enabled; }

	static string Sprite(Transform t, string child) { return t.Find(child).GetComponent<UISprite>().spriteName; }

	static string Equip() { return Session.Text("shop/buttonEquip/label"); }

	static void Started()
	{
		// The start must go through scene 0, so level 0 has to be current right after the click.
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Session.WaitFor(() => Application.loadedLevel == 3));
		Session.Run("wait 0.3");
	}

	[Fact]
	public void J8_LockedWorldAsksForCoinsUnlocksWithThemElsePurchasePanel()
	{
		// Var is read once scene 0 has set VersionManage up, so coins are set after the start.
		Play();
		// unlockCoins[1] + 5 leaves exactly 5 after world 1 is paid for.
		PlayerPrefs.SetInt("UserCoins", Var.unlockCoins[1] + 5);
		// There is one list item per world.
		Assert.Equal(Var.MAX_LEVEL_BIG_COUNT, Session.Find("levelScene/worlds").transform.childCount);
		Assert.False(WorldLocked(0));
		Assert.True(WorldLocked(1));
		Session.Run("click levelScene/worlds/world(Clone)#1");
		Assert.True(On("levelScene/dialogWarning"));
		// The price appears in the warning text with a space on each side.
		Assert.Contains(" " + Var.unlockCoins[1] + " ", Session.Text("levelScene/dialogWarning/panel/content"));
		Session.Run("click levelScene/dialogWarning/panel/BtClose");
		Assert.False(On("levelScene/dialogWarning"));
		Assert.True(On("levelScene/worlds"));
		// Closing the dialog pays nothing.
		Assert.Equal(Var.unlockCoins[1] + 5, GameVar.GetUserCoins());

		// OK with enough coins pays unlockCoins[1] and saves LevelBigUnlock1 = 1.
		Session.Run("click levelScene/worlds/world(Clone)#1", "click levelScene/dialogWarning/panel/BtOK");
		Assert.Equal(5, GameVar.GetUserCoins());
		Assert.Equal(1, PlayerPrefs.GetInt("LevelBigUnlock1", 0));
		Assert.True(On("levelScene/worlds"));
		Assert.False(WorldLocked(1));
		Assert.Equal("5", Session.Text("levelScene/coins"));
		// Too few coins for the next world: the purchase panel, nothing paid or opened.
		Session.Run("click levelScene/worlds/world(Clone)#2", "click levelScene/dialogWarning/panel/BtOK");
		Assert.True(On("levelScene/purchase"));
		Assert.False(On("levelScene/dialogWarning"));
		Assert.Equal(5, GameVar.GetUserCoins());
		Assert.True(GameVar.IsLevelBigLocked(2));
	}

	[Fact]
	public void J9_StageGridShowsProgressAndStartLoadsTheStage()
	{
		// Stages 0–4 are open; stage 0 has 3 stars and a best of 35, and stage 1 has 1 star and a
		// best of 26.
		Play(() => { PlayerPrefs.SetInt("LevelSmallUnlock0", 4); GameVar.SetLevelSmallStarCount(0, 0, 3); GameVar.SetLevelHighestScore(0, 0, 35); GameVar.SetLevelSmallStarCount(0, 1, 1); GameVar.SetLevelHighestScore(0, 1, 26); });
		Session.Run("click levelScene/worlds/world(Clone)#0", "wait 0.3");
		Assert.True(On("levelScene/stages"));
		// Each world lists 30 stages.
		Assert.Equal(30, Session.Find("levelScene/stages").transform.childCount);
		Transform s0 = Item("stages", 0), s1 = Item("stages", 1), s2 = Item("stages", 2);
		// An earned star shows stara and an unearned one starb; the cup is jiangpai1 for 3 stars
		// and jiangpai2 for 1 or 2.
		Assert.Equal("stara", Sprite(s0, "star3"));
		Assert.Equal("jiangpai1", Sprite(s0, "cup"));
		Assert.Equal("stara", Sprite(s1, "star1"));
		Assert.Equal("starb", Sprite(s1, "star2"));
		Assert.Equal("jiangpai2", Sprite(s1, "cup"));
		// A stage with no stars yet hides both its star row and its cup.
		Assert.False(s2.Find("star1").gameObject.activeSelf);
		Assert.False(s2.Find("cup").gameObject.activeSelf);
		// An unlock count of 4 opens stages 0 to 4 and leaves 5 to 29 locked.
		Assert.False(StageLocked(4));
		Assert.True(StageLocked(5));
		Assert.True(StageLocked(29));

		Session.Run("click levelScene/stages/stage(Clone)#3");
		Assert.True(On("levelScene/dialogReady"));
		Session.Run("click levelScene/dialogReady/buttonStart");
		Started();
		Assert.Equal(0, GameVar.levelBig);
		Assert.Equal(3, GameVar.levelSmall);
		// A normal stage starts in GameMode.Single with the level data of world 0, stage 3.
		Assert.Equal(GameMode.Single, GameVar.gameMode);
		Assert.Same(LevelLoader.getLevel(0, 3), GameVar.dataLevel);
	}

	[Fact]
	public void J10_GiftShowsATrialArrowUsedInTheNextGame()
	{
		// Arrow 2 is owned (status 1) and equipped, so the test can show that the gift replaces it
		// for one game only.
		Play(() => { PlayerPrefs.SetInt("LevelSmallUnlock0", 4); GameVar.SetEquipStatus(1, 2, 1); PlayerPrefs.SetInt("ArrowEquip", 2); });
		Session.Run("click levelScene/worlds/world(Clone)#0", "wait 0.3", "click levelScene/stages/stage(Clone)#1", "click levelScene/dialogReady/buttonGift");
		int id = DialogReady.Try_ArrowId;
		// The drawn id is only known to lie between 1 and 9.
		Assert.InRange(id, 1, 9);
		Assert.True(DialogReady.useingame);
		Assert.True(On("levelScene/dialogReady/arrow"));
		Assert.Equal(id, Session.Find("levelScene/dialogReady/arrow").GetComponent<ArrowTypeChanger>().arrowIndex);
		// The property text shows the gift arrow's stability value.
		Assert.Equal("" + Var.arrowStability[id], Session.Text("levelScene/dialogReady/property/text"));
		Session.Run("click levelScene/dialogReady/buttonStart");
		Started();
		// The player's arrow is the trial one: its model, and its stability against the wind.
		ArrowTypeChanger arrow = Session.Find("game/player/arrow").GetComponent<ArrowTypeChanger>();
		Assert.Equal(id, arrow.arrowIndex);
		Assert.Equal("arrowModel" + id + "(Clone)", arrow.arrowDefault.name);
		PlayerAiming aiming = Session.Find("game/player").GetComponent<PlayerAiming>();
		// equipArrowIndex is private, so it is read by reflection; the saved arrow choice stays 2.
		Assert.Equal(id, (int)typeof(PlayerAiming).GetField("equipArrowIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aiming));
		Assert.Equal(2, GameVar.GetArrowIndex());
		// Leaving the stage drops the gift: the next stage flies the equipped arrow.
		Session.Run("key Escape", "wait 1", "click levelScene/stages/stage(Clone)#1", "click levelScene/dialogReady/buttonStart");
		Started();
		Assert.False(DialogReady.useingame);
		Assert.Equal("arrowModel2(Clone)", Session.Find("game/player/arrow").GetComponent<ArrowTypeChanger>().arrowDefault.name);

		// Closing the dialog drops the gift, and reopening it offers none (no second draw).
		Play(() => PlayerPrefs.SetInt("LevelSmallUnlock0", 4));
		Session.Run("click levelScene/worlds/world(Clone)#0", "wait 0.3", "click levelScene/stages/stage(Clone)#1", "click levelScene/dialogReady/buttonGift", "click levelScene/dialogReady/buttonClose");
		Assert.False(DialogReady.useingame);
		Session.Run("click levelScene/stages/stage(Clone)#1");
		Assert.True(On("levelScene/dialogReady"));
		// On reopening, the gift button is hidden.
		Assert.False(On("levelScene/dialogReady/buttonGift"));
	}

	[Fact]
	public void J11_ShopBrowseBuyEquipQuiverToMaxAndTooFewCoins()
	{
		Shop(null);
		// The coins cover exactly bow 1, arrow 1, part 1 and quiver levels 1 to 5, so after all of
		// them the balance is 0.
		int coins = Var.bowPrices[1] + Var.arrowPrices[1] + Var.partsPrices[1];
		for (int i = 1; i <= 5; i++) coins += Var.arrowPackagePrices[i];
		PlayerPrefs.SetInt("UserCoins", coins);
		Assert.True(On("shop/bows"));
		// Bow 0 starts out equipped.
		Assert.Equal("EQUIPPED", Equip());
		Session.Run("click shop/bows/buttonRight");
		Assert.Equal("" + Var.bowPrices[1], Session.Text("shop/buttonBuy/coins"));
		// The info text shown and hidden again keeps this bow, its price and its model on show.
		Session.Run("click shop/buttonInfo", "click shop/buttonInfo");
		Assert.Equal("" + Var.bowPrices[1], Session.Text("shop/buttonBuy/coins"));
		Assert.Equal("bow1(Clone)", Session.Find("shopModels/bow").GetComponent<ArrowTypeChanger>().arrowDefault.name);
		// Buying a bow pays its price and equips it at once.
		Session.Run("click shop/buttonBuy");
		coins -= Var.bowPrices[1];
		Assert.Equal(coins, GameVar.GetUserCoins());
		Assert.True(GameVar.GetBowsBuyStatus(1));
		Assert.Equal(1, GameVar.GetBowEquipIndex());
		Assert.Equal("EQUIPPED", Equip());
		Session.Run("click shop/bows/buttonLeft");
		Assert.Equal("EQUIP", Equip());
		// Choosing bow 0 again and clicking EQUIP puts it back on.
		Session.Run("click shop/buttonEquip");
		Assert.Equal(0, GameVar.GetBowEquipIndex());

		Session.Run("click shop/tabArrow", "click shop/buttonBuy");
		coins -= Var.arrowPrices[1];
		// Buying an arrow stores BUY_ARROW_COUNT as its status and equips it.
		Assert.Equal(Var.BUY_ARROW_COUNT, GameVar.GetArrowStatus(1));
		Assert.Equal(1, GameVar.GetArrowIndex());

		Session.Run("click shop/tabPart", "click shop/parts/buttonRight", "click shop/buttonBuy");
		coins -= Var.partsPrices[1];
		// Status 2 is owned and equipped, as the EQUIPPED label confirms.
		Assert.Equal(2, GameVar.GetPartsStatus(1));
		Assert.Equal("EQUIPPED", Equip());
		Session.Run("click shop/parts/buttonLeft");
		// Part 0 is the quiver, priced at the level it would reach next, here level 1.
		Assert.Equal("" + Var.arrowPackagePrices[1], Session.Text("shop/buttonBuy/coins"));
		Session.Run("click shop/buttonBuy");
		for (int level = 1; level <= 5; level++)
		{
			Assert.True(On("shop/upgrade"));
			// Each OK pays arrowPackagePrices[level] and raises the level by one; the label reads
			// UPGRADE until MAX at level 5.
			Session.Run("click shop/upgrade/buttonOK", "wait 0.6");
			coins -= Var.arrowPackagePrices[level];
			Assert.Equal(coins, GameVar.GetUserCoins());
			Assert.Equal(level, GameVar.GetPartsStatus(0));
			Assert.Equal("Lv." + level, Session.Text("shop/parts/level"));
			Assert.Equal(level < 5 ? "UPGRADE" : "MAX", Equip());
			// The equip button reopens the upgrade panel for the next level.
			Session.Run("click shop/buttonEquip");
		}
		Assert.False(On("shop/upgrade"));
		// At the maximum level no panel opens and the button is disabled.
		Assert.False(Session.Find("shop/buttonEquip").GetComponent<UIButton>().isEnabled);
		Assert.Equal(0, coins);

		// Bow 2 with 0 coins brings up the purchase panel and buys nothing.
		Session.Run("click shop/tabBow", "click shop/bows/buttonRight", "click shop/bows/buttonRight", "click shop/buttonBuy");
		Assert.True(On("levelScene/purchase"));
		Assert.False(GameVar.GetBowsBuyStatus(2));
		Assert.Equal(0, GameVar.GetUserCoins());
	}

	[Fact]
	public void J8_Rule_WorldOpensByThePreviousWorldsStarsOrByCoins()
	{
		Session.StartMenu();
		Assert.False(GameVar.IsLevelBigLocked(0));
		// This is one star short of what world 1 needs from world 0. The loop puts up to 3 stars
		// on each stage; for example, a need of 30 leaves 29, so stages 0–8 get 3 each and stage 9
		// gets 2.
		int stars = Var.LEVEL_PASS_STAR_COUNT[1] - 1;
		for (int i = 0; stars > 0; i++, stars -= 3) GameVar.SetLevelSmallStarCount(0, i, Math.Min(3, stars));
		Assert.True(GameVar.IsLevelBigLocked(1));
		// A single star on stage 29 completes the count, so the stars of all stages in the
		// previous world are summed.
		GameVar.SetLevelSmallStarCount(0, 29, 1);
		Assert.False(GameVar.IsLevelBigLocked(1));
		// Only the world just before counts; a bought world opens whatever the stars.
		Assert.True(GameVar.IsLevelBigLocked(2));
		// World 3 is marked bought, so it opens, while world 2 and world 4 stay locked.
		GameVar.SetLevelBigLockStatus(3);
		Assert.False(GameVar.IsLevelBigLocked(3));
		Assert.True(GameVar.IsLevelBigLocked(4));
	}

	[Fact]
	public void J9_Rule_BestsAreKeptRewardStagesShowNoStarsAndLockedStagesIgnoreClicks()
	{
		// Each pair sets a value and then a lower one (unlock 9 then 2, stars 2 then 1, best 30
		// then 10); the checks below show that the higher value is kept.
		Play(() => { GameVar.SetLevelSmallUnlockCount(0, 9); GameVar.SetLevelSmallUnlockCount(0, 2); GameVar.SetLevelSmallStarCount(0, 0, 2); GameVar.SetLevelSmallStarCount(0, 0, 1); GameVar.SetLevelHighestScore(0, 0, 30); GameVar.SetLevelHighestScore(0, 0, 10); });
		Session.Run("click levelScene/worlds/world(Clone)#0", "wait 0.3");
		Transform s0 = Item("stages", 0), reward = Item("stages", 9);
		// The 2 stars are kept: star2 is filled, star3 is empty and the cup is jiangpai2.
		Assert.Equal("stara", Sprite(s0, "star2"));
		Assert.Equal("starb", Sprite(s0, "star3"));
		Assert.Equal("jiangpai2", Sprite(s0, "cup"));
		// Stage 9 has mapType 1, a reward stage, and is open because the unlock count of 9 was
		// kept.
		Assert.Equal(1, LevelLoader.getLevel(0, 9).mapType);
		Assert.False(StageLocked(9));
		// A reward stage shows its single star sprite and neither the star row nor the cup.
		Assert.True(reward.Find("star").GetComponent<UISprite>().enabled);
		Assert.False(reward.Find("star1").gameObject.activeSelf);
		Assert.False(reward.Find("cup").gameObject.activeSelf);
		Assert.True(StageLocked(10));
		// Clicking locked stage 10 opens no ready dialog.
		Session.Run("click levelScene/stages/stage(Clone)#10");
		Assert.False(On("levelScene/dialogReady"));
	}

	[Fact]
	public void J11_Rule_ZeroPriceBuyEquipsOnlyOwnedItemsAndAUsedUpArrowFallsBackToArrowZero()
	{
		Session.StartMenu(() => PlayerPrefs.SetInt("UserCoins", 1000));
		// A price of 0 on bow 3, which is not owned, neither buys it nor equips it.
		GameVar.ShoppingBuy(0, 3, 0);
		Assert.Equal(0, GameVar.GetBowEquipIndex());
		Assert.False(GameVar.GetBowsBuyStatus(3));
		GameVar.ShoppingBuy(1, 4, 10);
		// Once arrow 4 has been bought for 10, a price of 0 equips it.
		GameVar.ShoppingBuy(1, 4, 0);
		Assert.Equal(4, GameVar.GetArrowIndex());
		// Setting the equipped arrow's status to 0 makes arrow 0 the equipped one.
		GameVar.SetEquipStatus(1, 4, 0);
		Assert.Equal(0, GameVar.GetArrowIndex());
	}

	[Fact]
	public void J11_Rule_QuiverUpgradeNeedsTheNextLevelsPriceAndStopsAtMax()
	{
		Shop(() => GameVar.SetEquipStatus(2, 0, 4));
		// The quiver is at level 4 and the coins are one short of level 5's price.
		PlayerPrefs.SetInt("UserCoins", Var.arrowPackagePrices[5] - 1);
		Session.Run("click shop/tabPart");
		Assert.Equal("UPGRADE", Equip());
		Assert.Equal("Lv.4", Session.Text("shop/parts/level"));
		// Cancel closes the upgrade panel without buying.
		Session.Run("click shop/buttonEquip", "click shop/upgrade/buttonCancel", "wait 0.6");
		Assert.False(On("shop/upgrade"));
		Session.Run("click shop/buttonEquip", "click shop/upgrade/buttonOK", "wait 0.6");
		// OK with too few coins opens the purchase panel and leaves the level and the coins as
		// they were.
		Assert.True(On("levelScene/purchase"));
		Assert.Equal(4, GameVar.GetPartsStatus(0));
		Assert.Equal(Var.arrowPackagePrices[5] - 1, GameVar.GetUserCoins());

		// Back from the purchase panel returns to the parts tab.
		Session.Run("click levelScene/buttonBack", "wait 0.3");
		Assert.True(On("shop/parts"));
		PlayerPrefs.SetInt("UserCoins", Var.arrowPackagePrices[5]);
		Session.Run("click shop/buttonEquip", "click shop/upgrade/buttonOK", "wait 0.6");
		Assert.Equal(5, GameVar.GetPartsStatus(0));
		Assert.Equal("MAX", Equip());
		Assert.Equal(0, GameVar.GetUserCoins());
		// A further buy of part 0 leaves the quiver at level 5.
		GameVar.ShoppingBuy(2, 0, 1);
		Assert.Equal(5, GameVar.GetPartsStatus(0));
	}
}
