using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What the screens share: flags that live across scene loads, button wiring, dialogs and the
/// scene change to the game. The instance part (getInstance) carries the menu's connecting
/// warning and the lost-connection toast.
/// </summary>
public class GameHelper
{
    public const bool DEBUG_PURCHASE = false;
    public const bool UNLOCKALL = false;

    /// <summary>
    /// The scene that the loading scene (0) loads next.
    /// </summary>
    public static int NEXTSCENE = 1;
    public static int EnterMainSceneCount;
    public static int menuButtonClickId;
    public static int shopFrom;
    public static int shopButtonId = -1;
    public static int shopArrowIndex = -1;
    public static int shopBowIndex = -1;
    public static bool isDailyBonusShow;
    public static bool isFeatureViewShowed;
    public static bool isTutorialShowed;
    public static bool isTutorialFromHelpButton;
    public static bool isNGUIWidthGet;
    public static int nguiWidth = 800;
    public static int nguiHeight = 480;
    public static Texture2D sceneFadeIn;

    private static GameHelper _instance;
    private MenuScene menuScene;

    public static GameHelper getInstance()
    {
        if (_instance == null)
        {
            _instance = new GameHelper();
        }
        return _instance;
    }

    public static void init()
    {
        if (sceneFadeIn == null)
        {
            sceneFadeIn = Resources.Load("sceneFadeIn", typeof(Texture2D)) as Texture2D;
        }
    }

    public static void setNguiWidth(int width, int height)
    {
        nguiWidth = width;
        nguiHeight = height;
        isNGUIWidthGet = true;
    }

    public static void InitButtonClickListener(GameObject button, int buttonId, OnButtonClickListener listener)
    {
        ButtonClickListener clickListener = button.GetComponent<ButtonClickListener>();
        if (clickListener == null)
        {
            clickListener = button.AddComponent<ButtonClickListener>();
        }
        clickListener.button = button.GetComponent<UIButton>();
        clickListener.buttonId = buttonId;
        clickListener.buttonClickListener = listener;
    }

    public static void InitButtonClickListener(Component button, int buttonId, OnButtonClickListener listener)
    {
        InitButtonClickListener(button.gameObject, buttonId, listener);
    }

    /// <summary>
    /// A dialog with a DialogDismissListener plays its closing tweens; any other is hidden at once.
    /// </summary>
    public static void DismissDialog(GameObject dialog)
    {
        DialogDismissListener dismissListener = dialog.GetComponent<DialogDismissListener>();
        if (dismissListener != null)
        {
            dismissListener.Dismiss();
        }
        else
        {
            dialog.SetActive(false);
        }
    }

    public static void DismissDialog(Component dialog)
    {
        DismissDialog(dialog.gameObject);
    }

    /// <summary>
    /// The game scene (3) is reached through the loading scene.
    /// </summary>
    public static void GotoGameScene(GameMode mode)
    {
        GameVar.gameMode = mode;
        NEXTSCENE = 3;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// The Christmas season is December, 1st 00h to 31st 23h (FestivalDate compares yyMMddHH numbers).
    /// </summary>
    public static Festivals GetFestivalType()
    {
        DateTime now = DateTime.Now;
        int year = (now.Year % 100) * 1000000;
        FestivalDate christmas = new FestivalDate(0, year + 120100, year + 123123, int.Parse(now.ToString("yyMMddHH", CultureInfo.InvariantCulture)));
        return christmas.is_festival ? Festivals.Christmas : Festivals.None;
    }

    public void SetMenuScene(MenuScene menuScene)
    {
        this.menuScene = menuScene;
    }

    /// <summary>
    /// Dialog 1 is the menu's "connecting" warning; it stays while is_showing_connecting is set.
    /// </summary>
    public void showDialog(int dialogId)
    {
        if (menuScene != null)
        {
            menuScene.is_showing_connecting = true;
            menuScene.ShowDialog(dialogId);
        }
    }

    /// <summary>
    /// Clearing is_showing_connecting lets the menu close the warning and go on to the match.
    /// </summary>
    public void dismissDialog(int dialogId)
    {
        if (menuScene != null && dialogId == 1)
        {
            menuScene.is_showing_connecting = false;
        }
    }

    /// <summary>
    /// Called from the sending thread, so the toast is left for Platform to show on the main thread.
    /// </summary>
    public void lostConnection()
    {
        Platform.toast_id = Var.TOAST_ID_LOST_CONNECTION;
    }
}
