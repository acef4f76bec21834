/*
 * Acts as a single persistent bridge to the Android activity. Awake keeps the first instance alive
 * across scenes and destroys later copies, then caches the Unity player's current activity and
 * asks it to set up billing. The static wrappers call activity methods by name and fall back to
 * fixed defaults when no activity is cached. Other code can queue an event or toast through the
 * static ids, which Update sends on the next frame and then resets.
 */
using System;
using UnityEngine;
using zenradex;

public class Platform : MonoBehaviour
{
  /// <summary>
  /// A value of -1 means nothing is queued; Update sends any other value and restores -1.
  /// </summary>
  public static int event_id = -1;
  public static int toast_id = -1;

  public static bool checkNetwork = false;

  /// <summary>
  /// Tick timestamp of the last no-network toast; the initial -1 makes the first offline check pass
  /// the interval test at once.
  /// </summary>
  long last_check_time = -1L;

  /// <summary>
  /// The index in this array selects both the analytics event (3000 plus index) and the entry in
  /// Var.coinCount, so its order must match that table.
  /// </summary>
  static string[] coinargs = {
		"coin_199", "coin_499", "coin_999", "coin_1999", "coin_4999", "coin_9999" };
    public static string user_name = string.Empty;

    private static Platform _instance;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // Returning here skips init and billing creation, so a duplicate never rebuilds the
            // bridge.
            Destroy(this.gameObject);
            return;
        }
        init();
		CreateBilling ();
    }

	public static AndroidJavaClass jc = null;
	public static AndroidJavaObject currentActivity = null;

	/// <summary>
	/// Must run before any wrapper call; until then currentActivity is null and each wrapper
	/// returns its fallback.
	/// </summary>
	public static void init() {
		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

  public void CreateBilling()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalCreateBilling");
    }
  }

  public static void Rating()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalRating");
    }
  }

  public static void HideFeatureView()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalHideFeatureView");
    }
  }

  public static void ShowFeatureView()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalShowFeatureView");
    }
  }

  public static void ShowFullScreenSmall()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalShowFullScreenSmall");
    }
  }

  public static void HideFullScreenSmall()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalHideFullScreenSmall");
    }
  }

  public static void HideFakeLoading()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalHideFakeLoading");
    }
  }

  public static void ShowFullScreenExitSmall()
  {

    if (currentActivity != null)
    {
      currentActivity.Call("internalShowFullScreenExitSmall");
    }
  }

  public static void ShowMoreGames()
  {
    if (currentActivity != null)
    {
      currentActivity.Call("internalMoreGames");
    }
  }

  public static void Billing(int id)
  {
    if (currentActivity != null)
    {
      object[] parameters = { id };
      currentActivity.Call("internalBilling", parameters);
    }
  }

  /// <summary>
  /// Compares the purchased SKU with each coin id. A match such as "coin_499" logs event 3001,
  /// saves that pack's coins, and, for any pack but the first, hides the feature view. A null id
  /// does nothing.
  /// </summary>
  public void OnPurchaseSuccess(string skuId)
  {
    if (skuId != null)
      for (int i = 0; i < coinargs.Length; i++)
      {
        if (skuId.Equals(coinargs[i]))
        {
          FlurryLogEvent(3000 + i);
          GameVar.init();
          GameVar.SaveCoins(Var.coinCount[i]);
          if (i > 0)
          {
            HideFeatureView();
          }
        }
      }
  }

  public void TextMessage(string message)
  {
    if (NetManager.Instance() != null)
      NetManager.Instance().Chat(-1, message);
    if (PlayerAiming.Instance() != null)
      PlayerAiming.Instance().ShowChatByText(message, true);
  }

  public void TextUserName(string name)
  {
    user_name = name;
    if (NetManager.Instance() != null)
      NetManager.Instance().ChangeUserName(name);
  }

  private static long memory_get = -1L;

  public static void FlurryLogEvent(int type)
  {
    if (currentActivity != null)
    {
      object[] parameters = { type };
      currentActivity.Call("flurryLogEvent", parameters);
    }
  }

  public static void ShowOriginalDialog(int dialogId)
  {
    if (currentActivity != null)
    {
      object[] parameters = { dialogId };
      currentActivity.Call("ShowOriginalDialog", parameters);
    }
  }

  public static void ShowToast(int toastId)
  {
    if (currentActivity != null)
    {
      object[] parameters = { toastId };
      currentActivity.Call("ShowToast", parameters);
    }
  }

  public static bool IsNetworkAccess()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<bool>("isNetworkAccess");
    }
    // Without an activity, network access is assumed, so no offline toast appears.
    return true;
  }

  public static long GetMemoryInfo()
  {
    // The activity is queried once; its result, or 400 when no activity exists, is cached in
    // memory_get for later calls.
    if (memory_get == -1L)
    {
      if (currentActivity != null)
      {
        memory_get = currentActivity.Call<long>("GetMemoryInfo");
      }
      else
      {
        memory_get = 400L;
      }
    }
    return memory_get;
  }

  public static string GetPhoneModel()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<string>("getModel");
    }
    else
    {
      return string.Empty;
    }
  }

  public static long GetTimeLeft()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<long>("internalGetTimeLeft");
    }
    else
    {
      return -1L;
    }
  }

  public static long GetServerTime()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<long>("internalGetServerTime");
    }
    else
    {
      return 0L;
    }
  }

  public static bool IsFullScreenSmallReady()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
    }
    else
    {
      return false;
    }
  }

  public static bool IsAdsFree()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<bool>("internalIsAdsFree");
    }
    else
    {
      return false;
    }
  }

  public static bool IsFullScreenSmallShowing()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<bool>("isFullScreenSmallShowing");
    }
    else
    {
      return false;
    }
  }

  public static int GetSDKLevel()
  {
    if (currentActivity != null)
    {
      return currentActivity.Call<int>("GetSDKLevel");
    }
    else
    {
      // 11 is returned as the level when no activity is available.
      return 11;
    }
  }

  public void OnApplicationQuit()
  {
    Destroy(gameObject);
    _instance = null;
  }

  void Update()
  {
    if (checkNetwork)
    {
      checkNetwork = true;
      // DateTime ticks are 100 ns each, so 10,000,000 ticks is one second: while offline, the
      // toast repeats only after more than a second has passed.
      long time = System.DateTime.Now.Ticks;
      if (!IsNetworkAccess() && (time - last_check_time) > 10000000L)
      {
        last_check_time = time;
        ShowToast(Var.TOAST_ID_NO_INTERNET_ACCESS);
      }
    }

    // Each queued id is sent once and then reset, so it is delivered a single time.
    if (event_id != -1)
    {
      FlurryLogEvent(event_id);
      event_id = -1;
    }
    if (toast_id != -1)
    {
      ShowToast(toast_id);
      toast_id = -1;
    }
  }

  public static Platform Instance()
  {
    return _instance;
  }

}
