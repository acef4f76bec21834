// Host: builds scene 2 (world list, stage grid, shop, online stage select and matching), the objects
// the scene's scripts use, wired as the scene would. Art is left blank.
using UnityEngine;

public static class Scene2Builder
{
	public static void Build()
	{
		// sound sits at the scene root. Its three sources are the children source0..source2, built
		// in step with the three ids by index.
		SoundManager sound = Add<SoundManager>("sound", null);
		sound.soundIds = new SoundIds[] { SoundIds.SOUND_BUTTON, SoundIds.SOUND_CHANGE, SoundIds.SOUND_EQUIP };
		sound.audioSources = new AudioSource[3];
		for (int i = 0; i < 3; i++) sound.audioSources[i] = Add<AudioSource>("source" + i, sound.gameObject);

		// One array of ten arrow prefabs serves both the ready dialog's trial arrow and the shop's
		// arrow changer.
		GameObject[] arrows = Models("arrow", 10, false);

		// The online panel is awake from the load on (its wheel must be awake before matching starts);
		// LevelScene.OnEnable then picks the first panel and hides the others.
		VsOnlineStageManager vs = BuildVsOnline();

		// The level scene and its panels.
		LevelScene ls = Add<LevelScene>("levelScene", null);
		// vs was built before the level scene, so the links in both directions, including the
		// matching scene's, can only be set here once ls exists.
		ls.panelVSOnlineSelect = vs;
		vs.levelScene = ls;
		vs.stageMatching.GetComponent<MatchingScene>().levelScene = ls;
		GameObject root = ls.gameObject;
		ls.soundManager = sound;
		ls.buttonBack = Button("buttonBack", root);
		ls.buttonCoin = Button("buttonCoin", root);
		ls.buttonShop = Button("buttonShop", root);
		ls.coinsTotal = Add<UILabel>("coins", root);
		ls.snowEffect = Obj("snow", root);

		// World list: LevelBigManager with its item prefab.
		ls.levelBig = Add<UIScrollView>("worlds", root);
		LevelBigManager big = ls.levelBig.gameObject.AddComponent<LevelBigManager>();
		big.scrollView = ls.levelBig;
		big.levelScene = ls;
		big.itemResource = WorldItem();
		// Off returns its argument, so it can wrap Obj inline, as it does for levelBig2 and the
		// other backgrounds.
		Off(ls.levelBig.gameObject);
		ls.levelBig2 = Off(Obj("worldsBg", root));

		// Stage grid: LevelSmallManager with its cell prefab.
		ls.levelSmall = Add<UIScrollView>("stages", root);
		LevelSmallManager small = ls.levelSmall.gameObject.AddComponent<LevelSmallManager>();
		small.scrollView = ls.levelSmall;
		// WorldItem and StageCell return prefabs, not live children, so the managers hold
		// templates rather than scene objects.
		small.itemResource = StageCell();
		small.levelScene = ls;
		small.levelsmallBg = Off(Obj("stagesBg", root));
		Off(ls.levelSmall.gameObject);

		// Ready dialog (Start, Gift, Close and the trial arrow).
		DialogReady ready = Add<DialogReady>("dialogReady", root);
		GameObject rd = ready.gameObject;
		// The ready dialog is linked from the stage grid's manager as well as through its own
		// levelScene field.
		small.dialogReady = ready;
		ready.levelScene = ls;
		ready.Start = Button("buttonStart", rd);
		ready.Gift = Button("buttonGift", rd);
		ready.Gift.gameObject.AddComponent<Animation>();
		ready.Close = Button("buttonClose", rd);
		// The trial arrow and its particles show once a gift opens.
		ready.ReadyArrow = Changer("arrow", rd, arrows);
		Off(ready.ReadyArrow.gameObject);
		ready.paticle = Off(Obj("particle", rd));
		ready.ads = Obj("ads", rd);
		// Only finger's GameObject is kept; the TweenScale stays on it.
		ready.finger = Add<TweenScale>("finger", rd).gameObject;
		ready.property = Obj("property", rd);
		ready.property_text = Add<UILabel>("text", ready.property);
		ready.pos1 = Obj("pos1", rd);
		ready.pos2 = Obj("pos2", rd);
		Off(rd);

		// Warning dialog: panel/BtOK, panel/BtClose and the text.
		ls.dialogWarning = Dialog("dialogWarning", root);
		GameObject wp = Obj("panel", ls.dialogWarning);
		Button("BtOK", wp);
		Button("BtClose", wp);
		ls.dialogWarningContent = Add<UILabel>("content", wp);
		Off(ls.dialogWarning);

		// Purchase panel; here the back button closes it (no buttonClose).
		GameObject pp = Dialog("purchase", root);
		// This GetComponent returns the UIWidget that Dialog created, which LevelScene keeps as
		// the panel.
		ls.panelPurchase = pp.GetComponent<UIWidget>();
		PurchaseManager pm = pp.AddComponent<PurchaseManager>();
		pm.soundManager = sound;
		pm.buttonCoins = new GameObject[6];
		// The packs here are named coin0..coin5, while Scene 1 uses coin1..coin6, and adfree is a
		// bare object. Each pack's clickable part is its child Sprite with the money label.
		for (int i = 0; i < 6; i++)
		{
			GameObject c = pm.buttonCoins[i] = Obj("coin" + i, pp);
			Add<UILabel>("money", Button("Sprite", c).gameObject);
			Add<UILabel>("desp", c);
			Add<UILabel>("coin", c);
			Obj("adfree", c);
		}
		// The video button sits inside the purchase panel and is also handed to the shop, so both
		// panels refer to the same object.
		WatchVideo video = Add<WatchVideo>("buttonVideo", pp);
		video.btn = video.gameObject.AddComponent<UIButton>();
		video.ani = video.gameObject.AddComponent<Animation>();
		video._timeleft = Add<UILabel>("timeLeft", video.gameObject);
		video.des = Add<UILabel>("desp", video.gameObject);
		// Switching pp off hides the video button under it as well.
		Off(pp);

		BuildShop(ls, sound, arrows, video.gameObject);
	}

	static void BuildShop(LevelScene ls, SoundManager sound, GameObject[] arrows, GameObject video)
	{
		// The 3D preview (panelShop) and the shop's UI (panelShopUI with ShopScene).
		GameObject models = Obj("shopModels", null);
		ls.panelShop = models;
		UIWidget ui = Add<UIWidget>("shop", null);
		ls.panelShopUI = ui;
		GameObject shop = ui.gameObject;
		ShopScene s = shop.AddComponent<ShopScene>();
		s.levelScene = ls;
		s.soundManager = sound;
		s.watchVideo = video;
		s.particleGameObject = Obj("particle", models);
		// Each changer gets its own "model" child as its default. The bow and character changers
		// get seven and two fresh prefabs, and the character ones carry their animation parts.
		s.shopArrowChanger = Changer("arrow", models, arrows);
		s.shopBowChanger = Changer("bow", models, Models("bow", 7, false));
		s.shopCharacterChanger = Changer("character", models, Models("character", 2, true));

		string[] tabs = { "tabBow", "tabArrow", "tabPart", "tabCharacter" };
		s.buttonHeaders = new GameObject[4];
		// The tabs are sprite buttons in the order bow, arrow, part, character, the same order as
		// the containers built below.
		for (int i = 0; i < 4; i++) s.buttonHeaders[i] = SpriteButton(tabs[i], shop);

		// The numbers are the dot count and the progress-bar count: bows 6 and 2, arrows 10 and 1,
		// parts 6 and 0, characters 2 and 0. A count of 0 still gives an empty array, not null.
		s.uiBowContrainer = Container("bows", shop, 6, 2);
		s.uiArrowContainer = Container("arrows", shop, 10, 1);
		s.uiPartContainer = Container("parts", shop, 6, 0);
		s.uiCharacterContainer = Container("characters", shop, 2, 0);
		// wind and its labels sit inside the arrow container, and the part preview with its
		// texture and scale tween inside the part container, so each shows only with its
		// container.
		GameObject wind = Obj("wind", s.uiArrowContainer.gameObject);
		Add<UILabel>("textWind", wind);
		Add<UILabel>("textDur", wind);
		GameObject parts = s.uiPartContainer.gameObject;
		Obj("tip", parts);
		s.arrowPackageLevelText = Add<UILabel>("level", parts);
		s.shopPartChanger = Add<ShopPartShowManager>("part", parts);
		s.shopPartChanger.gameObject.AddComponent<UITexture>();
		s.shopPartChanger.gameObject.AddComponent<TweenScale>();

		// Left/right pairs in the order bow, arrow, part, character (ids 7..14).
		UIWidget[] order = { s.uiBowContrainer, s.uiArrowContainer, s.uiPartContainer, s.uiCharacterContainer };
		s.buttonLeftAndRights = new GameObject[8];
		for (int i = 0; i < 4; i++)
		{
			// Entry 2i is a container's left button and entry 2i+1 its right. The names repeat in
			// every container, so a path needs the container, for example shop/arrows/buttonRight,
			// which is entry 3.
			s.buttonLeftAndRights[2 * i] = Button("buttonLeft", order[i].gameObject).gameObject;
			s.buttonLeftAndRights[2 * i + 1] = Button("buttonRight", order[i].gameObject).gameObject;
		}

		s.buttonBuy = Button("buttonBuy", shop).gameObject;
		s.textBuyCoins = Add<UILabel>("coins", s.buttonBuy);
		// buttonEquip, like the tabs, carries a UISprite beside its UIButton, while buy and info
		// are plain UIButtons.
		s.buttonEquip = SpriteButton("buttonEquip", shop);
		Add<UILabel>("label", s.buttonEquip);
		s.buttonInfo = Button("buttonInfo", shop).gameObject;
		s.textInfo = Add<UILabel>("info", shop);

		GameObject up = Dialog("upgrade", shop);
		s.panelUpgrade = up.GetComponent<UIWidget>();
		s.textUpgradeCoin = Add<UILabel>("text", up);
		s.buttonUpgradeOK = Button("buttonOK", up).gameObject;
		s.buttonUpgradeCancel = Button("buttonCancel", up).gameObject;
		Off(models);
		Off(shop);
	}

	static VsOnlineStageManager BuildVsOnline()
	{
		VsOnlineStageManager vs = Add<VsOnlineStageManager>("vsOnline", null);
		GameObject v = vs.gameObject;
		// Five maps, map0..map4, sit under select, each with Bottom/text1..text3 and
		// ItemLevelBig/Content holding the name label and the image. The dots dot0..dot4 are
		// siblings of the maps, made in the same pass.
		vs.stageSelect = Obj("select", v);
		vs.stages = new UIWidget[5];
		vs.sprites = new UISprite[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject m = (vs.stages[i] = Add<UIWidget>("map" + i, vs.stageSelect)).gameObject;
			GameObject b = Obj("Bottom", m);
			for (int j = 1; j <= 3; j++) Add<UILabel>("text" + j, b);
			GameObject content = Obj("Content", Obj("ItemLevelBig", m));
			Add<UILabel>("Label", Obj("levelName", content));
			Add<UITexture>("levelImage", content);
			vs.sprites[i] = Add<UISprite>("dot" + i, vs.stageSelect);
		}
		vs.text = Add<UILabel>("name", vs.stageSelect);
		vs.actionText = vs.text.gameObject.AddComponent<TweenAlpha>();
		vs.buttonLeft = Button("buttonLeft", v);
		vs.buttonRight = Button("buttonRight", v);
		vs.buttonPlay = Button("buttonPlay", v);
		vs.buttonHead = Button("buttonHead", v);
		// The head button hands id 3 to the manager (no InitButtonClickListener call names it).
		ButtonClickListener head = vs.buttonHead.gameObject.AddComponent<ButtonClickListener>();
		head.buttonClickListener = vs;
		head.buttonId = 3;
		vs.buttonAchievements = Button("buttonAchievements", v);
		vs.buttonAchievements.gameObject.AddComponent<TweenScale>();
		vs.playerLevel = Add<UILabel>("playerLevel", v);
		vs.playerName = Add<UILabel>("playerName", v);
		vs.playerLevelProgress = Add<UISprite>("playerLevelProgress", v);

		// Matching: the wheel, both players, the reward coins and the timer.
		MatchingScene ms = Add<MatchingScene>("matching", v);
		// vs holds the matching view as a plain GameObject, and its MatchingScene gets the
		// levelScene link later, in Build.
		GameObject mg = ms.gameObject;
		vs.stageMatching = mg;
		ms.vsOnlineScene = vs;
		ms.oppoWheel = Add<Wheel>("wheel", mg);
		ms.oppoWheel.gameObject.AddComponent<UISprite>();
		ms.oppoWheel.gameObject.AddComponent<TweenAlpha>();
		// wheelHead is built without a parent and turned into a prefab, so it is not part of the
		// live hierarchy.
		GameObject wheelHead = new GameObject("wheelHead");
		wheelHead.AddComponent<UISprite>();
		Add<UISprite>("head", wheelHead);
		ms.oppoWheel.headPrefab = EngineHost.MakePrefab(wheelHead);
		ms.playerMine = Player("playerMine", mg);
		ms.playerOppo = Player("playerOppo", mg);
		// Only the opponent gets a widget and a fade tween.
		ms.playerOppo.AddComponent<UIWidget>();
		ms.playerOppo.AddComponent<TweenAlpha>();
		CoinEffect ce = Add<CoinEffect>("reward", mg);
		ms.rewardObject = ce.gameObject;
		Obj("light", ms.rewardObject);
		Add<UILabel>("Label", ms.rewardObject);
		GameObject coin = new GameObject("coin");
		coin.AddComponent<UISprite>();
		coin.AddComponent<TweenPosition>();
		coin.AddComponent<TweenAlpha>();
		ce.coinPrefab = EngineHost.MakePrefab(coin);
		ms.spriteCountingDown = Add<UISprite>("countDown", mg);
		ms.textCountingDown = Add<UILabel>("text", ms.spriteCountingDown.gameObject);

		// Profile dialog with its achievement item prefab.
		GameObject pg = Dialog("profile", v);
		DialogProfile dp = vs.dialogProfile = pg.AddComponent<DialogProfile>();
		dp.buttonClose = Button("buttonClose", pg);
		dp.buttonAchievement = Button("buttonAchievement", pg);
		dp.playerHead = Button("head", pg);
		dp.buttonEdit = Button("buttonEdit", pg);
		dp.buttonConfirm = Button("buttonConfirm", pg);
		dp.playerLevelP = Add<UISprite>("levelProgress", pg);
		dp.playerLevel = Add<UILabel>("level", pg);
		dp.playerName = Add<UILabel>("name", pg);
		dp.playerRank = Add<UILabel>("rank", pg);
		dp.playerHeadPos = Add<UISprite>("headPos", pg).transform;
		dp.playerHeadPos.gameObject.AddComponent<TweenColor>();
		dp.textBullEyeCount = Add<UILabel>("bullEyes", pg);
		dp.textTotalAward = Add<UILabel>("totalAward", pg);
		dp.textWinningRate = Add<UILabel>("winRate", pg);
		dp.grid = Add<UIGrid>("grid", pg);
		// Both item prefabs are named task but differ. The profile's is a sprite with a count
		// label; the achievements' holds ItemAchievement/count, check, desp, coin and a Sprite
		// button with money.
		GameObject pi = new GameObject("task");
		pi.AddComponent<UISprite>();
		Add<UILabel>("count", pi);
		dp.itemPrefab = EngineHost.MakePrefab(pi);
		// The two dialogs are switched off after wiring, while vs itself stays on.
		Off(pg);

		// Achievements dialog with its task item prefab.
		GameObject ag = Dialog("achievements", v);
		DialogAchievements da = vs.dialogAchivements = ag.AddComponent<DialogAchievements>();
		da.buttonClose = Button("buttonClose", ag);
		da.grid = Add<UIGrid>("grid", ag);
		GameObject ai = new GameObject("task");
		Add<UILabel>("count", Add<UISprite>("ItemAchievement", ai).gameObject);
		Add<UISprite>("check", ai);
		Add<UILabel>("desp", ai);
		Add<UILabel>("coin", ai);
		Add<UILabel>("money", Button("Sprite", ai).gameObject);
		da.itemPrefab = EngineHost.MakePrefab(ai);
		Off(ag);
		return vs;
	}

	// The world item LevelBigManager fills: Content/levelName/Label, Content/levelImage, Content/lock.
	static GameObject WorldItem()
	{
		GameObject go = new GameObject("world");
		go.AddComponent<UIDragScrollView>();
		go.AddComponent<ItemClicker>();
		GameObject content = Obj("Content", go);
		Add<UILabel>("Label", Obj("levelName", content));
		Add<UITexture>("levelImage", content);
		Add<UISprite>("lock", content);
		return EngineHost.MakePrefab(go);
	}

	// The stage cell LevelSmallManager fills: bg, star, lock, level, cup/Sprite and star1..3.
	static GameObject StageCell()
	{
		GameObject go = new GameObject("stage");
		go.AddComponent<UIDragScrollView>();
		go.AddComponent<ItemClicker>();
		go.AddComponent<UIPlayAnimation>();
		Add<UISprite>("bg", go);
		Add<UISprite>("star", go);
		Add<UISprite>("lock", go);
		Add<UILabel>("level", go);
		Add<UISprite>("Sprite", Add<UISprite>("cup", go).gameObject);
		for (int i = 1; i <= 3; i++) Add<UISprite>("star" + i, go);
		return EngineHost.MakePrefab(go);
	}

	// Model prefabs for ArrowTypeChanger; characters carry their animation and the part hider.
	static GameObject[] Models(string name, int count, bool character)
	{
		// For characters, the chain Root_M/jian is added inside each model before it becomes a
		// prefab.
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			GameObject go = new GameObject(name + i);
			if (character)
			{
				go.AddComponent<Animation>();
				go.AddComponent<LoopAnimation>();
				go.AddComponent<PlayerPartHider>();
				Obj("jian", Obj("Root_M", go));
			}
			list[i] = EngineHost.MakePrefab(go);
		}
		return list;
	}

	static ArrowTypeChanger Changer(string name, GameObject parent, GameObject[] models)
	{
		ArrowTypeChanger c = Add<ArrowTypeChanger>(name, parent);
		c.arrows = models;
		// arrowDefault is a live child named model under the changer, while the array holds
		// prefabs.
		c.arrowDefault = Obj("model", c.gameObject);
		return c;
	}

	// A shop tab's container: EquipManager with its dots, name text and progress bars.
	static UIWidget Container(string name, GameObject parent, int dots, int bars)
	{
		UIWidget w = Add<UIWidget>(name, parent);
		EquipManager em = w.gameObject.AddComponent<EquipManager>();
		em.sprites = new UISprite[dots];
		for (int i = 0; i < dots; i++) em.sprites[i] = Add<UISprite>("dot" + i, w.gameObject);
		em.text = Add<UILabel>("name", w.gameObject);
		em.actionText = em.text.gameObject.AddComponent<TweenAlpha>();
		em.progressSprite = new UISprite[bars];
		for (int i = 0; i < bars; i++) em.progressSprite[i] = Add<UISprite>("progress" + i, w.gameObject);
		return w;
	}

	static GameObject Player(string name, GameObject parent)
	{
		GameObject p = Obj(name, parent);
		Add<UISprite>("head", Obj("playerHead", p));
		Add<UILabel>("playerLevel", p);
		Add<UILabel>("playerName", p);
		Add<UILabel>("playerCoin", p);
		return p;
	}

	// A dialog: a widget that fades in with DialogTweener and hides through DialogDismissListener.
	static GameObject Dialog(string name, GameObject parent)
	{
		// Unlike Scene 1's dialog, the root is a plain UIWidget with no sprite, and the dismiss
		// listener is added before the scale tween.
		GameObject go = Add<UIWidget>(name, parent).gameObject;
		go.AddComponent<DialogDismissListener>();
		go.AddComponent<TweenScale>();
		go.AddComponent<DialogTweener>();
		return go;
	}

	static GameObject SpriteButton(string name, GameObject parent)
	{
		GameObject go = Add<UISprite>(name, parent).gameObject;
		go.AddComponent<UIButton>();
		return go;
	}

	/// <summary>
	/// Button adds only a UIButton, with no sprite; SpriteButton adds both.
	/// </summary>
	static UIButton Button(string name, GameObject parent)
	{
		return Add<UIButton>(name, parent);
	}

	static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static GameObject Obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root, and the local position is not reset
		// after parenting.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}
}
