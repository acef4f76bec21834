// Scene 1 (menu) for the host: the menu and its panels with the objects, names and fields their
// scripts use, wired as the scene would. Buttons get their ids through ButtonClickListener when
// the scripts wake. Art is a blank placeholder.
using UnityEngine;

public static class Scene1Builder
{
	public static void Build()
	{
		GameObject root = new GameObject("menu");
		MenuScene menu = root.AddComponent<MenuScene>();
		// Each of these is a child of menu carrying a UISprite and a UIButton, and the menu's
		// fields hold the GameObjects. The music and sound buttons each get an extra child sprite
		// named Sprite.
		menu.buttonPlay = Button(root, "buttonPlay");
		menu.buttonVS = Button(root, "buttonVS");
		menu.buttonMoreGames = Button(root, "buttonMoreGames");
		menu.buttonHelp = Button(root, "buttonHelp");
		menu.buttonMusic = Button(root, "buttonMusic");
		Add<UISprite>(menu.buttonMusic, "Sprite");
		menu.buttonSound = Button(root, "buttonSound");
		Add<UISprite>(menu.buttonSound, "Sprite");
		menu.buttonDailyBonus = Button(root, "buttonDailyBonus");
		menu.buttonOnSale = Button(root, "buttonOnSale");
		menu.textOnSaleTime = Add<UILabel>(menu.buttonOnSale, "time");
		menu.buttonShop = Button(root, "buttonShop");
		menu.nguiWidthTexture = Add<UITexture>(root, "nguiWidth");

		SoundManager sounds = Add<SoundManager>(root, "sounds");
		// The ids and the sources are two arrays of equal length: button at index 0 and coins at
		// index 1, each source on its own child of sounds.
		sounds.soundIds = new SoundIds[] { SoundIds.SOUND_BUTTON, SoundIds.SOUND_COINS };
		sounds.audioSources = new AudioSource[] { Add<AudioSource>(sounds.gameObject, "button"), Add<AudioSource>(sounds.gameObject, "coins") };
		menu.soundManager = sounds;

		GameObject watch = Button(root, "watchVideo");
		// The video script reuses the UIButton that Button already added rather than getting a
		// second one.
		WatchVideo watchVideo = watch.AddComponent<WatchVideo>();
		watchVideo.btn = watch.GetComponent<UIButton>();
		watchVideo.ani = watch.AddComponent<Animation>();
		watchVideo._timeleft = Add<UILabel>(watch, "timeleft");
		watchVideo.des = Add<UILabel>(watch, "des");

		GameObject christmas = Add(root, "christmas");
		christmas.AddComponent<FestivalShow>();
		menu.snowEffect = Add(christmas, "snow");
		Add<ChristmasMan>(christmas, "christmasMan");

		// Daily bonus: the coins label, close, and seven day buttons (day1 is day index 0).
		GameObject daily = Dialog(root, "dailyBonus");
		Add<UILabel>(Add(daily, "money"), "label");
		DailyBonusManager bonus = daily.AddComponent<DailyBonusManager>();
		bonus.menuScene = menu;
		bonus.soundManager = sounds;
		bonus.buttonClose = Button(daily, "buttonClose");
		bonus.buttonBonus = new Transform[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject day = Button(daily, "day" + (i + 1));
			Add<UILabel>(day, "Label");
			// Each day has its own Label, plus a "day" sprite with a second Label beneath it, so
			// two children named Label sit at different depths.
			Add<UILabel>(Add<UISprite>(day, "day").gameObject, "Label");
			Add<UISprite>(day, "Sprite");
			Add<UISprite>(day, "light");
			Add<UISprite>(day, "obtained");
			bonus.buttonBonus[i] = day.transform;
		}
		menu.panelDailyBonus = daily;

		// On-sale bow: the 3D bow (one model per bow, 7) shown with the offer, and the offer panel.
		GameObject bow3d = Add(root, "bow3d");
		ArrowTypeChanger bowChanger = bow3d.AddComponent<ArrowTypeChanger>();
		// arrowDefault is a live child of bow3d, while the seven bow models are prefabs kept out
		// of the scene.
		bowChanger.arrowDefault = Add(bow3d, "bow");
		bowChanger.arrows = new GameObject[7];
		for (int i = 0; i < bowChanger.arrows.Length; i++)
		{
			bowChanger.arrows[i] = EngineHost.MakePrefab(new GameObject("bowModel" + i));
		}
		// The bow is switched off only after its changer is wired.
		bow3d.SetActive(false);
		menu.arrowTypeChanger = bowChanger;
		GameObject sale = Dialog(root, "onSale");
		OnSaleManager onSale = sale.AddComponent<OnSaleManager>();
		onSale.arrowTypeChanger = bowChanger;
		onSale.bow3d = bow3d;
		onSale.menuScene = menu;
		onSale.buttonClose = Button(sale, "buttonClose");
		onSale.buttonBuy = Button(sale, "buttonBuy");
		onSale.buttonEquip = Button(sale, "buttonEquip");
		onSale.textTimeLeft = Add<UILabel>(sale, "timeLeft");
		onSale.textCoinCost = Add<UILabel>(sale, "coinCost");
		onSale.textCoinBefore = Add<UILabel>(sale, "coinBefore");
		// GetComponent finds the TweenScale that Dialog added, so the offer's OnFinished runs when
		// that tween finishes; Dialog must keep adding TweenScale for this to work.
		sale.GetComponent<TweenScale>().AddOnFinished(onSale.OnFinished);
		menu.onSaleManager = onSale;

		// Purchase: the six coin packs (coin1..coin6), each bought by its Sprite button.
		GameObject purchase = Dialog(root, "purchase");
		PurchaseManager purchaseManager = purchase.AddComponent<PurchaseManager>();
		purchaseManager.soundManager = sounds;
		purchaseManager.buttonClose = Button(purchase, "buttonClose");
		purchaseManager.buttonCoins = new GameObject[6];
		for (int i = 0; i < purchaseManager.buttonCoins.Length; i++)
		{
			GameObject pack = Add(purchase, "coin" + (i + 1));
			// buttonCoins holds each pack's container, not its button. The clickable part is the
			// child Sprite, which carries the price label money.
			Add<UILabel>(Button(pack, "Sprite"), "money");
			Add<UILabel>(pack, "desp");
			Add<UILabel>(pack, "coin");
			Add<UISprite>(pack, "adfree");
			purchaseManager.buttonCoins[i] = pack;
		}
		menu.panelPurchase = purchase;

		GameObject exit = Dialog(root, "exit");
		DialogExitController exitController = exit.AddComponent<DialogExitController>();
		exitController.buttonYes = Button(exit, "buttonYes");
		exitController.buttonNo = Button(exit, "buttonNo");
		menu.panelExit = exit;

		GameObject warning = Dialog(root, "warning");
		// No field is set to BtClose or BtOK here, so their names and their place under
		// warning/panel are all that identifies them.
		GameObject warningPanel = Add(warning, "panel");
		GameObject bar = Add(warningPanel, "bar");
		Add<UILabel>(bar, "TextScore");
		Add<UILabel>(bar, "Label");
		Button(warningPanel, "BtClose");
		Button(warningPanel, "BtOK");
		menu.dialogWarning = warning;

		// The dialogs are switched off only after every child and field is in place, so they start
		// hidden with their wiring complete.
		daily.SetActive(false);
		sale.SetActive(false);
		purchase.SetActive(false);
		exit.SetActive(false);
		warning.SetActive(false);
	}

	private static GameObject Add(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	private static T Add<T>(GameObject parent, string name) where T : Component
	{
		// Every helper parents the new object, so the names given here are the path segments that
		// click and show use, for example menu/dailyBonus/day3.
		return Add(parent, name).AddComponent<T>();
	}

	private static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Add(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		return go;
	}

	/// <summary>
	/// A dialog as GameHelper.DismissDialog and the dialog scripts expect: a widget, the dismiss
	/// listener and the tweener with its show/dismiss tween.
	/// </summary>
	private static GameObject Dialog(GameObject parent, string name)
	{
		GameObject go = Add(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<TweenScale>();
		go.AddComponent<DialogDismissListener>();
		go.AddComponent<DialogTweener>();
		return go;
	}
}
