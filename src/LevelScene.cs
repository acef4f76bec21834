/*
 * Drives the level-selection screen by keeping a small stack of panel ids and switching which UI
 * objects are active for the id on top. PushPanel and PopPanel maintain the stack and call
 * ShowPanel, and popping past the bottom loads scene 1. Back presses, from the button or the
 * Escape key, go through OnButtonBackClick, which closes the foremost overlay first. Top-bar and
 * warning-dialog buttons arrive as ids through OnButtonClick. Picking a chapter or level writes
 * GameVar.levelBig and GameVar.levelSmall, which the warning text, unlock price and level grid
 * then read.
 */
using System;
using UnityEngine;

public class LevelScene : MonoBehaviour, OnButtonClickListener
{
    public UIScrollView levelBig;
    public GameObject levelBig2;
    public UIScrollView levelSmall;
    public VsOnlineStageManager panelVSOnlineSelect;
    public GameObject panelShop;
    public UIWidget panelShopUI;
    public GameObject dialogWarning;
    public UILabel dialogWarningContent;
    public UILabel coinsTotal;
    public UIWidget panelPurchase;
    private LevelBigManager levelBigManager;
    public UIButton buttonBack, buttonCoin, buttonShop;
    public GameObject snowEffect;
    public SoundManager soundManager;
    /// <summary>
    /// Set in Awake so other components can reach this scene through Instance().
    /// </summary>
    private static LevelScene _instance;

    /// <summary>
    /// Records whether Platform.ShowFeatureView was called without a matching hide, so ShowPanel
    /// makes each call only when the state changes.
    /// </summary>
    private bool featureViewShowing = false;

	/// <summary>
	/// Panel history: ids sit at indexes 0 to top-1, with top as the count. PushPanel caps the
	/// count at 4, so the fifth slot is never written.
	/// </summary>
	int[] panelIdStack = new int[5];
	int top = 0;
	/// <summary>
	/// Selects the warning dialog's message and what its OK and close buttons do; it is compared
	/// against the Var.WARN_* values.
	/// </summary>
	int warnType;
    /// <summary>
    /// Last coin count written to coinsTotal by Update; it starts at 0, so a nonzero balance is
    /// written on the first frame.
    /// </summary>
    int userCoins;

    /// <summary>
    /// Global data and level definitions are initialised before anything reads GameVar or
    /// LevelLoader. Button ids 1, 2, 4 and 5 registered here are the cases handled in
    /// OnButtonClick.
    /// </summary>
    private void Awake()
    {
        _instance = this;
		GlobalDefine.init ();
        GameVar.init();
		LevelLoader.LoadLevels();

        levelBigManager = levelBig.GetComponent<LevelBigManager>();
		GameHelper.InitButtonClickListener(buttonBack, Var.BUTTON_ID_BACK, this);
		GameHelper.InitButtonClickListener(buttonCoin, 1, this);
		GameHelper.InitButtonClickListener(buttonShop, 2, this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtOK").gameObject, 4, this);
		GameHelper.InitButtonClickListener(dialogWarning.transform.Find("panel/BtClose").gameObject, 5, this);
		MusicManager.GetInstance().ChangeMusic();
    }

    /// <summary>
    /// Sets both the visual state and isEnabled, so a disabled button looks disabled and also
    /// ignores clicks. The coin and shop buttons share one flag, and Update checks
    /// buttonBack.isEnabled before handling Escape.
    /// </summary>
    public void EnableTopButtons(bool back, bool shop)
    {
        LogUtils.w("enable buttons: " + back + "  " + shop);
        buttonBack.state = (back ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
        buttonCoin.state = (shop ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
        buttonShop.state = (shop ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
        buttonBack.isEnabled = back;
        buttonCoin.isEnabled = shop;
        buttonShop.isEnabled = shop;
    }

    public static LevelScene Instance()
    {
        return _instance;
    }

    /// <summary>
    /// Closes only the foremost layer, checked in this order: purchase panel, warning dialog,
    /// online stage selection, shop, then chapter list. When none of these is active, the chapter
    /// list is shown with the stack cleared.
    /// </summary>
    public void OnButtonBackClick()
    {
        if (soundManager != null)
        {
            soundManager.PlaySound(SoundIds.SOUND_BUTTON);
        }
        if (panelPurchase.gameObject.active)
        {
            ShowPurchasePanel(false);
        }
        else if (dialogWarning.active)
        {
            // Dismissing the Christmas notice with back marks it as seen and asks the chapter list
            // to scroll to its end, the same as its close button does.
            if (warnType == Var.WARN_CHRISTMAS_LEVEL)
            {
                GameVar.SetIsNoticeChritstmasShow();
                levelBigManager.scroll_to_end = true;
            }
            dialogWarning.SetActiveRecursively(false);
            // Resetting the chapter choice to -1 means no chapter is selected; OnEnable tests this
            // value when choosing between the chapter list and a level list.
            GameVar.levelBig = -1;
            PopPanel();
        }
        else if (panelVSOnlineSelect.gameObject.active)
        {
            panelVSOnlineSelect.OnButtonClick(Var.BUTTON_ID_BACK);
        }
        else if (panelShop.active)
        {
            ShopScene shopScene = panelShopUI.GetComponent<ShopScene>();
            // The shop handles the back press first, and this scene leaves the shop only when the
            // shop's OnButtonBackClick returns false. With no ShopScene component nothing happens.
            if (shopScene != null && !shopScene.OnButtonBackClick())
            {
                // If the shop is the bottom entry and GameHelper.shopFrom is 3, there is nothing
                // to pop back to. The panel for the current game mode is opened with a cleared
                // stack instead: 7 for online versus, 1 for versus, 6 (level list) otherwise.
                if (top <= 1 && GameHelper.shopFrom == 3)
                {
                    if (GameVar.gameMode == GameMode.VsOnline)
                    {
                        PushPanel(7, true);
                    }
                    else if (GameVar.gameMode == GameMode.Vs)
                    {
                        PushPanel(1, true);
                    }
                    else
                    {
                        PushPanel(6, true);
                    }
                }
                else
                {
                    PopPanel();
                }
            }
        }
        else if (panelVSOnlineSelect.gameObject.active)
        {
            Application.LoadLevel(1);
        }
        else if (levelBig.gameObject.active)
        {
            // Back from the chapter list leaves this scene by loading scene 1.
            Application.LoadLevel(1);
        }
        else
        {
			// When none of the known panels is active, the chapter list becomes the only stack
			// entry.
			PushPanel(0, true);
        }
    }

    /// <summary>
    /// Handles the ids registered in Awake: 1 opens the purchase panel and 2 the shop, 4 and 5 are
    /// the warning dialog's OK and close, and the back id goes to OnButtonBackClick. Other ids are
    /// ignored.
    /// </summary>
    public void OnButtonClick(int buttonId)
    {
        switch (buttonId)
        {
            case 1:
                ShowPurchasePanel(true);
                break;
            case 2:
                PushPanel(2, false);
                RiseSdk.Instance.ShowAd("custom");
                HomeKey.handAd = true;
                break;
            case 4:
                if (warnType == Var.WARN_CHRISTMAS_LEVEL)
                {
                    GameVar.SetIsNoticeChritstmasShow();
                    dialogWarning.SetActiveRecursively(false);
                    GameVar.levelBig = -1;
                    levelBigManager.scroll_to_end = true;
                    PopPanel();
                }
                else if (warnType == Var.WARN_DISTANCE_PROBLEM)
                {
                    // For the range warning the dialog entry is popped before case 2 pushes the
                    // shop, so the shop takes the dialog's place on the stack.
                    PopPanel();
                    GameHelper.DismissDialog(dialogWarning);
                    OnButtonClick(2);
                } else if ( (warnType == Var.WARN_UNLOCK_LEVEL) && GameVar.GetUserCoins() >= Var.unlockCoins[GameVar.levelBig] )
                {
                    // Because of the &&, the price is looked up only for an unlock warning.
                    // unlockCoins is indexed by the chapter stored in SelectLevelBig. The price is
                    // passed to SaveCoins as a negative amount, and then the lock status is set
                    // and the chapter list is rebuilt by ReInit.
                    GameVar.SaveCoins(-Var.unlockCoins[GameVar.levelBig]);
                    GameVar.SetLevelBigLockStatus(GameVar.levelBig);
                    dialogWarning.SetActiveRecursively(false);
                    levelBigManager.ReInit();
                    GameVar.levelBig = -1;
                    PopPanel();
                }
                else
                {
                    // Any other case, including an unlock the player cannot afford, closes the
                    // dialog and swaps its stack entry for the purchase panel. With stack [0, 5],
                    // top drops to 1 and pushing 3 gives [0, 3]. The top > 1 guard keeps the
                    // bottom entry, so the stack is not emptied here.
                    dialogWarning.SetActiveRecursively(false);
                    GameVar.levelBig = -1;
                    if (top > 1)
                    {
                        top--;
                    }
                    PushPanel(3, false);
                }
                break;
            case 5:
                // The close button behaves like back on the warning dialog.
                if (warnType == Var.WARN_CHRISTMAS_LEVEL)
                {
                    GameVar.SetIsNoticeChritstmasShow();
                    levelBigManager.scroll_to_end = true;
                }
                dialogWarning.SetActiveRecursively(false);
                GameVar.levelBig = -1;
                PopPanel();
                break;
            case Var.BUTTON_ID_BACK:
                OnButtonBackClick();
                break;
        }
    }

    /// <summary>
    /// Runs each time the scene object is activated. A menuButtonClickId of 0 reopens the level
    /// list when a chapter is chosen (levelBig 0 or more) and otherwise the chapter list. Any other
    /// value is used directly as the panel id. Every path clears the stack.
    /// </summary>
    private void OnEnable()
    {
        EnableTopButtons(true, true);
		if (GameHelper.menuButtonClickId == 0)
		{
			if (GameVar.levelBig >= 0)
			{
                PushPanel(6, true);
            }
			else
			{
				PushPanel(0, true);
			}
        }		
		else if(GameHelper.menuButtonClickId == 7 )
		{
            PushPanel(GameHelper.menuButtonClickId, true);
		}
		else 
		{
            PushPanel(GameHelper.menuButtonClickId, true);
		}
		
		snowEffect.SetActiveRecursively(false);
        // The coin label is filled here as well, so it is correct before the first Update.
        coinsTotal.text = "" + GameVar.GetUserCoins();
    }

    /// <summary>
    /// Forwards a match result to the online stage panel when that panel is open; otherwise the
    /// online game scene starts directly.
    /// </summary>
    public void OnMatchResultReceived()
    {
        if (panelVSOnlineSelect.gameObject.active)
        {
            panelVSOnlineSelect.OnMatchResultRecieved();
        }
        else
        {
            GameHelper.GotoGameScene(GameMode.VsOnline);
        }
    }

    /// <summary>
    /// Removes the top entry and shows the one beneath it. For example, stack [0, 6] with top 2
    /// becomes top 1 and shows panel 0. Popping again empties the stack, resets top to 0 and loads
    /// scene 1.
    /// </summary>
    private void PopPanel()
    {
        top--;
        if (top > 0)
        {
			ShowPanel(panelIdStack[top-1]);
		}
		
		if(top <= 0)
		{
			top = 0;
			Application.LoadLevel(1);
		}
    }

    /// <summary>
    /// Pushing the id already on top does nothing, so repeated clicks add no duplicates and do not
    /// re-run ShowPanel. With clear set, the id becomes the only entry. Otherwise a full stack of
    /// four has its last entry overwritten: pushing 5 onto [0, 6, 2, 3] gives [0, 6, 2, 5].
    /// </summary>
    private void PushPanel(int panel_id, bool clear)
    {
        Debug.Log("<<<<<<<<<<<<<<<<<<<level scene panel show: " + panel_id);

        if (top <= 0 || panelIdStack[top - 1] != panel_id)
        {
            if (clear)
            {
                top = 0;
            }
            else if (top >= 4)
            {
                top = 3;
            }

            panelIdStack[top++] = panel_id;
            ShowPanel(panel_id);
        }
    }
    /// <summary>
    /// level is 1-based and is stored 0-based in GameVar.levelBig, which the warning text and
    /// unlock price read later. A locked chapter opens the unlock warning, and an open chapter
    /// opens its level list.
    /// </summary>
    public void SelectLevelBig(int level, LevelBigData data)
    {
        if (soundManager != null)
        {
            soundManager.PlaySound(SoundIds.SOUND_BUTTON);
        }
        GameVar.levelBig = level - 1;
        if (data.locked )
        {
            warnType = Var.WARN_UNLOCK_LEVEL;
            PushPanel(5, false);
        }
        else
        {
            PushPanel(6, false);
        }
    }

    public void SelectLevelSmall(int level)
    {
        if (soundManager != null)
        {
            soundManager.PlaySound(SoundIds.SOUND_BUTTON);
        }
        GameVar.levelSmall = level;

        Platform.FlurryLogEvent(Var.EVENT_LEVEL_CLICK + GameVar.levelBig * Var.MAX_LEVEL_SMALL_COUNT + GameVar.levelSmall);
        DataLevel dataLevel = LevelLoader.getLevel(GameVar.levelBig, GameVar.levelSmall);
        // The level's mapType picks the game mode: 1 is Reward, 2 is Gift, anything else is
        // Single.
        if (dataLevel.mapType == 1)
        {
            GameVar.gameMode = GameMode.Reward;
        }
        else if (dataLevel.mapType == 2)
        {
            GameVar.gameMode = GameMode.Gift;
        }
        else
        {
            GameVar.gameMode = GameMode.Single;
        }

        Platform.HideFeatureView();
        GameHelper.isTutorialFromHelpButton = false;
        // Choosing any level other than the first of the first chapter marks the tutorial as
        // already shown.
        if (GameVar.levelBig != 0 || GameVar.levelSmall != 0)
        {
            GameHelper.isTutorialShowed = true;
        }
		
		// Resetting the menu id makes the next OnEnable of this scene reopen the level list for
		// the chapter still held in GameVar.levelBig.
		GameHelper.menuButtonClickId = 0;
        
        // The target scene id is left in GameHelper.NEXTSCENE and scene 0 is loaded. LoadingScene
        // starts an asynchronous load of whatever NEXTSCENE holds.
        GameHelper.NEXTSCENE = 3;
        Application.LoadLevel(0);
    }

    public void SelectVsOnlineStage(int stageId)
    {
    }

    /// <summary>
    /// Activates the objects for one panel id and deactivates the other panels that case lists. Id
    /// 1 changes no objects. The feature view is then shown or hidden, depending on whether the
    /// panel is the level list.
    /// </summary>
    void ShowPanel(int panel_id)
    {
        bool canChangeScene = true;
		
        switch (panel_id)
        {
            case 0:

                panelShopUI.gameObject.SetActiveRecursively(false);
                panelShop.SetActiveRecursively(false);
                panelPurchase.gameObject.SetActiveRecursively(false);
                panelVSOnlineSelect.gameObject.SetActive(false);
                levelSmall.gameObject.SetActiveRecursively(false);
                levelBig.gameObject.SetActiveRecursively(true);
                levelBig2.gameObject.SetActiveRecursively(true);
                break;
            case 1:
                break;
            case 2:
                levelBig2.gameObject.SetActiveRecursively(false);
                levelBig.gameObject.SetActiveRecursively(false);
                levelSmall.gameObject.SetActiveRecursively(false);
                panelVSOnlineSelect.gameObject.SetActive(false);
                panelPurchase.gameObject.SetActiveRecursively(false);
                panelShop.SetActiveRecursively(true);
                panelShopUI.gameObject.SetActiveRecursively(true);
                break;
            case 3:
                levelBig2.gameObject.SetActiveRecursively(false);
                levelBig.gameObject.SetActiveRecursively(false);
                levelBig2.gameObject.SetActiveRecursively(false);
                levelSmall.gameObject.SetActiveRecursively(false);
                panelShopUI.gameObject.SetActiveRecursively(false);
                panelShop.SetActiveRecursively(false);
                panelPurchase.gameObject.SetActiveRecursively(true);
                break;
            // The warning dialog draws over the hidden lists. Its text comes from warnType, which
            // must be set before pushing 5; an unmatched warnType leaves the previous text in
            // place.
            case 5:
                levelBig.gameObject.SetActiveRecursively(false);
                levelSmall.gameObject.SetActiveRecursively(false);
                dialogWarning.SetActiveRecursively(true);
                if (warnType == Var.WARN_UNLOCK_LEVEL)
                {
                    dialogWarningContent.text = "Do you want to speed " + Var.unlockCoins[GameVar.levelBig] + " Gold to unlock this scene right now?";
                }
					else if(warnType == Var.WARN_DISTANCE_PROBLEM)
				{
					dialogWarningContent.text = "Your bow's range is too low for this stage, do you want to purchase a better one?";
				}
				else if (warnType == Var.WARN_CHRISTMAS_LEVEL)
				{
					dialogWarningContent.text = "We have added the [ff0000]Christmas Eve[-] Level, Would you want to have a try?";
				}
                break;
            case 6:
                panelShopUI.gameObject.SetActiveRecursively(false);
                panelShop.SetActiveRecursively(false);
                panelPurchase.gameObject.SetActiveRecursively(false);
                panelVSOnlineSelect.gameObject.SetActive(false);
                levelBig2.gameObject.SetActiveRecursively(false);
                levelBig.gameObject.SetActiveRecursively(false);
                levelBig2.gameObject.SetActiveRecursively(false);
                // Only the level list (6) clears this flag, which switches the scene art to the
                // current chapter and hides the feature view. Every other panel shows it.
                canChangeScene = false;
                levelSmall.gameObject.SetActiveRecursively(true);
                break;
            case 7:
                levelBig.gameObject.SetActiveRecursively(false);
                levelSmall.gameObject.SetActiveRecursively(false);
                panelShopUI.gameObject.SetActiveRecursively(false);
                panelShop.SetActiveRecursively(false);
                panelPurchase.gameObject.SetActiveRecursively(false);
                panelVSOnlineSelect.Show(VsOnlineStageManager.STAGE_SELECT);
                break;
        }
        if (!canChangeScene)
            SceneManager.Instance().SetScene(GameVar.levelBig);//设置到第几幕以切换场景
        // With featureViewShowing, the show and hide calls happen only when the state changes, not
        // on every panel switch.
        if (canChangeScene && !featureViewShowing)
        {
            featureViewShowing = true;
            Platform.ShowFeatureView();
        }
        else if (!canChangeScene && featureViewShowing)
        {
            featureViewShowing = false;
            Platform.HideFeatureView();
        }
    }

    /// <summary>
    /// Pushes the purchase panel only while it is hidden and pops it only while it is shown, so
    /// repeating a call with the same value has no effect.
    /// </summary>
    public void ShowPurchasePanel(bool visible)
    {
        Debug.Log("show purchase panel! " + visible);
        if (visible && !panelPurchase.gameObject.active)
        {
            if (soundManager != null)
            {
                soundManager.PlaySound(SoundIds.SOUND_BUTTON);
            }
			
            PushPanel(3, false);
        }
        else if(!visible && panelPurchase.gameObject.active)
        {
            PopPanel();
        }
    }

    private void Update()
    {
        // Escape acts as back only while the back button is enabled and the level list's ready
        // dialog is not showing.
        if (Input.GetKeyUp(KeyCode.Escape) && buttonBack.isEnabled)
        {
            if (!levelSmall.transform.GetComponent<LevelSmallManager>().dialogReady.gameObject.activeSelf)
            {
                OnButtonBackClick();
            }
        }
        // Polls GameVar every frame, so coin changes made elsewhere reach the label.
        if (userCoins != GameVar.GetUserCoins())
        {
            userCoins = GameVar.GetUserCoins();
            coinsTotal.text = "" + userCoins;
        }
    }

	/// <summary>
	/// warnType is set before PushPanel because ShowPanel reads it to pick the dialog text.
	/// </summary>
	public void WarnDistance()
	{
		warnType = Var.WARN_DISTANCE_PROBLEM;//range
		PushPanel(5, false);
	}
	
	public void WarnChristmasLevel()
	{
		// The Christmas notice is skipped while a warning is already showing, so it does not
		// overwrite that dialog's warnType.
		if (!dialogWarning.active)
		{
			warnType = Var.WARN_CHRISTMAS_LEVEL;
			PushPanel(5, false);
		}
	}
}
