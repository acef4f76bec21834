/*
 * Runs the main menu. Awake sets up shared game state and registers each menu button with an
 * integer id that comes back to OnButtonClick. Clicks are ignored until the platform feature view
 * has been shown, and while the daily bonus or exit panel is open. ShowPanel opens and closes the
 * daily bonus, sale, purchase and warning panels. Each frame, Update finishes the connecting
 * dialog, ticks the sale countdown, reveals the feature view, schedules the daily bonus and lets
 * the back key close the topmost panel.
 */
using System;
using UnityEngine;

public class MenuScene : MonoBehaviour, OnButtonClickListener
{
	/// <summary>
	/// These ids are passed to GameHelper.InitButtonClickListener and matched in OnButtonClick. No
	/// button here is wired to BUTTON_VS_ONLINE; Update raises it.
	/// </summary>
	private const int BUTTON_PLAY = 0;

	private const int BUTTON_VS = 1;

	private const int BUTTON_MOREGAMES = 2;

	private const int BUTTON_VS_ONLINE = 3;

	private const int BUTTON_RATE = 5;

	private const int BUTTON_HELP = 6;

	private const int BUTTON_MUSIC = 7;

	private const int BUTTON_SOUND = 8;

	private const int BUTTON_DAILYBONUS = 9;

	private const int BUTTON_ONSALE = 10;

	private const int BUTTON_SHOP = 11;

	private const int BUTTON_DIALOG_CANCEL = 12;

	public const int PANEL_DAILY_BONUS = 0;

	public const int PANEL_ONSALE = 1;

	public const int PANEL_PURCHASE = 2;

	public const int DIALOG_WARNING = 3;

	public GameObject buttonPlay;

	public GameObject buttonVS;

	public GameObject buttonMoreGames;

	public GameObject buttonHelp;

	public GameObject buttonMusic;

	public GameObject buttonSound;

	public GameObject buttonDailyBonus;

	public GameObject buttonOnSale;

	public GameObject buttonShop;

	public UILabel textOnSaleTime;

	public GameObject panelDailyBonus;

	public GameObject panelExit;

	public GameObject panelPurchase;

	public GameObject dialogWarning;

	public GameObject snowEffect;

	public UITexture nguiWidthTexture;

	public OnSaleManager onSaleManager;

	/// <summary>
	/// Static, so the daily bonus is scheduled at most once per process, even when the menu scene
	/// is reloaded.
	/// </summary>
	private static bool isShowingDailyBonus;

	public ArrowTypeChanger arrowTypeChanger;

	public SoundManager soundManager;

	private UILabel warnText;

	private UILabel warnTextTips;

	/// <summary>
	/// Chooses the text ShowPanel writes into the warning dialog. Update also reads it to tell a
	/// connecting notice from a network error.
	/// </summary>
	private int warnType;

	/// <summary>
	/// While true, Update leaves the warning dialog up. Once false, with a warning other than a
	/// network error showing, Update closes the dialog and starts online versus.
	/// </summary>
	public bool is_showing_connecting;

	private void Awake()
	{
		GlobalDefine.init();
		GameVar.init();
		GameHelper.init();
		LevelLoader.LoadLevels();
		UILabel moneyLabel = panelDailyBonus.transform.Find("money/label").GetComponent<UILabel>();
		moneyLabel.text = PlayerPrefs.GetInt("UserCoins", 0).ToString();
		warnText = dialogWarning.transform.Find("panel/bar/TextScore").GetComponent<UILabel>();
		warnTextTips = dialogWarning.transform.Find("panel/bar/Label").GetComponent<UILabel>();
		GameHelper.InitButtonClickListener(buttonPlay, BUTTON_PLAY, this);
		GameHelper.InitButtonClickListener(buttonVS, BUTTON_VS, this);
		GameHelper.InitButtonClickListener(buttonHelp, BUTTON_HELP, this);
		GameHelper.InitButtonClickListener(buttonSound, BUTTON_SOUND, this);
		GameHelper.InitButtonClickListener(buttonMusic, BUTTON_MUSIC, this);
		GameHelper.InitButtonClickListener(buttonDailyBonus, BUTTON_DAILYBONUS, this);
		GameHelper.InitButtonClickListener(buttonOnSale, BUTTON_ONSALE, this);
		GameHelper.InitButtonClickListener(buttonShop, BUTTON_SHOP, this);
		// The close and OK buttons of the warning dialog share the cancel id, so either one just
		// hides the dialog.
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtClose"), BUTTON_DIALOG_CANCEL, this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtOK"), BUTTON_DIALOG_CANCEL, this);
		SetMusicButtonStatus(GameVar.GetSoundOn());
		SetSoundButtonStatus(GameVar.GetMusicOn());
		GameHelper.EnterMainSceneCount++;
		GameHelper.getInstance().SetMenuScene(this);
		RiseSdk.Instance.Init();
		HomeKey.handAd = true;
		SceneManager.Instance().FirstSceneSet();
	}

	public void ClickSaleTweo()
	{
		GameHelper.menuButtonClickId = 0;
		GameVar.levelBig = -1;
		GameVar.levelSmall = -1;
		Application.LoadLevel(2);
	}

	public void OnButtonClick(int buttonId)
	{
		// Buttons do nothing until the feature view has appeared (Update sets the flag once
		// Platform.GetTimeLeft reaches zero), and nothing while the daily bonus or exit panel
		// covers the menu.
		if (GameHelper.isFeatureViewShowed && !panelDailyBonus.active && !panelExit.active)
		{
			if (!GameHelper.isNGUIWidthGet)
			{
				GameHelper.setNguiWidth(nguiWidthTexture.width, nguiWidthTexture.height);
			}
			if (soundManager)
			{
				soundManager.PlaySound(SoundIds.SOUND_BUTTON);
			}
			switch (buttonId)
			{
			case BUTTON_PLAY:
				GameHelper.menuButtonClickId = 0;
				GameVar.levelBig = -1;
				GameVar.levelSmall = -1;
				Application.LoadLevel(2);
				break;
			case BUTTON_VS:
			// Versus entry clears the previous opponent and match response so scene 2 starts a
			// fresh match; the map list from login stays for the stage select.
			case BUTTON_VS_ONLINE:
				ItemManager.Instance().ReleaseOpponentData();
				GameVar.contestType = 1;
				GameVar.SetMatchResponse(null);
				GameHelper.menuButtonClickId = 7;
				Application.LoadLevel(2);
				break;
			case BUTTON_MOREGAMES:
				break;
			case BUTTON_RATE:
				break;
			case BUTTON_HELP:
				Platform.FlurryLogEvent(Var.EVENT_BUTTON_HELP);
				Platform.HideFeatureView();
				// Help replays the tutorial: single mode, first level and the tutorial flag reset,
				// then scene 0 loads with NEXTSCENE set to 3.
				GameVar.gameMode = GameMode.Single;
				GameVar.levelBig = 0;
				GameVar.levelSmall = 0;
				GameHelper.isTutorialShowed = false;
				GameHelper.isTutorialFromHelpButton = true;
				GameHelper.NEXTSCENE = 3;
				Application.LoadLevel(0);
				break;
			case BUTTON_MUSIC:
				bool soundOn = !GameVar.GetSoundOn();
				GameVar.SetSoundOn(soundOn);
				SetMusicButtonStatus(soundOn);
				break;
			case BUTTON_SOUND:
				bool musicOn = !GameVar.GetMusicOn();
				GameVar.SetMusicOn(musicOn);
				SetSoundButtonStatus(musicOn);
				MusicManager.GetInstance().SetMusicOn(musicOn);
				break;
			case BUTTON_DAILYBONUS:
				ShowPanel(PANEL_DAILY_BONUS, true);
				break;
			case BUTTON_ONSALE:
				ShowPanel(PANEL_ONSALE, true);
				break;
			case BUTTON_SHOP:
				// The shop is reached through scene 0 with NEXTSCENE set to 2 and shopFrom set to
				// 1, and an ad is requested on the way.
				GameHelper.shopFrom = 1;
				GameHelper.menuButtonClickId = 2;
				GameHelper.shopButtonId = 0;
				GameHelper.NEXTSCENE = 2;
				Application.LoadLevel(0);
				RiseSdk.Instance.ShowAd("custom");
				HomeKey.handAd = true;
				break;
			case BUTTON_DIALOG_CANCEL:
				ShowPanel(DIALOG_WARNING, false);
				break;
			}
		}
	}

	void OnEnable()
	{
		MusicManager.GetInstance().SetMusicOn(GameVar.GetMusicOn());
		// The sale button stays hidden once the offer was bought, once its timer has gone
		// negative, or when the offered bow is already owned.
		if (GameVar.GetOnSaleBuyCount() >= 1 || GameVar.GetTimeOnSaleLeft() < 0 || GameVar.GetBowsBuyStatus(GameVar.GetOnSaleBowIndex()))
		{
			ShowButtonOnSale(false);
		}
		else
		{
			ShowButtonOnSale(true);
		}
	}

	private void SetMusicButtonStatus(bool musicOn)
	{
		if (musicOn)
		{
			buttonMusic.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "yinyue1";
		}
		else
		{
			buttonMusic.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "yinyue2";
		}
	}

	private void SetSoundButtonStatus(bool soundOn)
	{
		if (soundOn)
		{
			buttonSound.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "shengyin1";
		}
		else
		{
			buttonSound.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "shengyin2";
		}
	}

	public void ShowButtonOnSale(bool visible)
	{
		buttonOnSale.SetActiveRecursively(visible);
	}

	private void ShowDailyBonus()
	{
		ShowPanel(PANEL_DAILY_BONUS, true);
	}

	public void ShowDialog(int dialog_id)
	{
		// Only id 1 is handled; any other id does nothing.
		if (dialog_id == 1)
		{
			warnType = Var.WARN_CONNECTING_SERVER;
			ShowPanel(DIALOG_WARNING, true);
		}
	}

	public void ShowPanel(int panelId, bool visible)
	{
		switch (panelId)
		{
		case PANEL_DAILY_BONUS:
			if (!visible)
			{
				GameHelper.DismissDialog(panelDailyBonus);
				break;
			}
			// On later opens the panel is re-initialized from the stored bonus count. On the first
			// open, DailyBonusManager picks the day that is due, and a negative index leaves the
			// panel closed.
			if (GameHelper.isDailyBonusShow)
			{
				GameHelper.isDailyBonusShow = true;
				int bonusCount = GameVar.GetBonusCount();
				panelDailyBonus.SetActiveRecursively(true);
				panelDailyBonus.GetComponent<DailyBonusManager>().Init(bonusCount);
			}
			else
			{
				GameHelper.isDailyBonusShow = true;
				int bonusIndex = panelDailyBonus.GetComponent<DailyBonusManager>().DailyBonusDaysCurrent();
				if (bonusIndex >= 0)
				{
					panelDailyBonus.SetActiveRecursively(true);
					panelDailyBonus.GetComponent<DailyBonusManager>().Init(bonusIndex);
					if (panelExit.active)
					{
						panelExit.GetComponent<DialogExitController>().Hide();
					}
				}
			}
			break;
		case PANEL_ONSALE:
			onSaleManager.Show(visible);
			break;
		case PANEL_PURCHASE:
			if (!visible)
			{
				GameHelper.DismissDialog(panelPurchase);
				break;
			}
			panelPurchase.SetActiveRecursively(true);
			break;
		case DIALOG_WARNING:
			if (!visible)
			{
				GameHelper.DismissDialog(dialogWarning);
				return;
			}
			switch (warnType)
			{
			case Var.WARN_CONNECTING_SERVER:
				warnText.text = "connecting to the server, please wait...";
				warnTextTips.text = string.Empty;
				break;
			case Var.WARN_NO_NETWORK_ACCESS:
				warnText.text = "No network access, please check it.";
				warnTextTips.text = string.Empty;
				break;
			}
			dialogWarning.SetActiveRecursively(true);
			break;
		}
	}

	private void Update()
	{
		// Closes a connecting notice once is_showing_connecting clears, then goes on to online
		// versus. OnButtonClick still applies its own gate, so nothing loads while that gate
		// blocks.
		if (!is_showing_connecting && dialogWarning.active && warnType != Var.WARN_NO_NETWORK_ACCESS)
		{
			ShowPanel(DIALOG_WARNING, false);
			OnButtonClick(BUTTON_VS_ONLINE);
		}
		if (buttonOnSale.active)
		{
			long timeOnSaleLeft = GameVar.GetTimeOnSaleLeft();
			// A negative remaining time means the offer has ended, so the button hides and this
			// branch stops running.
			if (timeOnSaleLeft < 0)
			{
				ShowButtonOnSale(false);
			}
			else
			{
				textOnSaleTime.text = Utils.FormatTimeLong(timeOnSaleLeft);
			}
		}
		// Runs once, and the flag set here also unlocks OnButtonClick.
		if (!GameHelper.isFeatureViewShowed && Platform.GetTimeLeft() <= 0)
		{
			GameHelper.isFeatureViewShowed = true;
			Platform.HideFakeLoading();
			Platform.ShowFeatureView();
			Platform.ShowFullScreenSmall();
		}
		// On the first app open the bonus waits until the menu has been entered more than once;
		// otherwise it appears one second later.
		if (!GameHelper.isDailyBonusShow && !isShowingDailyBonus)
		{
			if (GameVar.isFirstOpen)
			{
				if (GameHelper.EnterMainSceneCount > 1)
				{
					isShowingDailyBonus = true;
					Invoke("ShowDailyBonus", 1f);
				}
			}
			else
			{
				isShowingDailyBonus = true;
				Invoke("ShowDailyBonus", 1f);
			}
		}
		// Escape or Backspace closes the first open panel in this order: purchase, sale, daily
		// bonus, warning, exit. With none open, the SDK exit flow runs.
		if (!Input.GetKeyUp(KeyCode.Escape) && !Input.GetKeyUp(KeyCode.Backspace))
		{
			return;
		}
		if (panelPurchase.gameObject.active)
		{
			ShowPanel(PANEL_PURCHASE, false);
		}
		else if (onSaleManager.gameObject.active)
		{
			ShowPanel(PANEL_ONSALE, false);
		}
		else if (panelDailyBonus.active)
		{
			ShowPanel(PANEL_DAILY_BONUS, false);
		}
		else if (dialogWarning.active)
		{
			ShowPanel(DIALOG_WARNING, false);
		}
		else if (panelExit.active)
		{
			panelExit.GetComponent<DialogExitController>().Hide();
		}
		else
		{
			RiseSdk.Instance.OnExit();
			HomeKey.handAd = true;
		}
	}
}
