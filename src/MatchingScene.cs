/*
 * Runs the online match-making screen as a small state machine. OnEnable fills in the local
 * player's head, level, name and entry fee, prepares the coin effect and starts the opponent wheel
 * spinning. Update waits in the rolling state until the wheel reports done; ShowResult passes the
 * opponent's icon to the wheel. The screen then fades the wheel out and the opponent in. 0.4
 * seconds later ShowMoneyEffect switches to the money state, and after timeCoinLast seconds the
 * online game scene starts. After 58 seconds of rolling, a failure toast is shown and the online
 * stage panel gets a back press.
 */
using UnityEngine;

public class MatchingScene : MonoBehaviour
{
    private const int STATE_ROLLING = 1;
    private const int STATE_SHOW_OPPO = 2;
    private const int STATE_SHOW_MONEY = 3;

    public LevelScene levelScene;
    public VsOnlineStageManager vsOnlineScene;
    public Wheel oppoWheel;

    public GameObject playerMine;
    UISprite playerHeadA;
    UILabel playerLevelA, playerNameA, playerCoinA;

    public GameObject playerOppo;
    UILabel playerLevelB, playerNameB, playerCoinB;

    public GameObject rewardObject;
    GameObject rewardLight;
    CoinEffect coinEffect;

    public UISprite spriteCountingDown;
    public UILabel textCountingDown;

    int state;
    float time;
    float totalTime;
    /// <summary>
    /// Length of the money state: the reward light appears once totalTime reaches timeCoinLast -
    /// 0.5 = 1.6 seconds, and the game scene starts after 2.1 seconds.
    /// </summary>
    float timeCoinLast = 2.1f;

    /// <summary>
    /// Opponent icon set by ShowResult. It stays -1 until ShowResult runs, and ShowPlayerOppo
    /// builds the head sprite name from it.
    /// </summary>
    int oppo_icon_index = -1;

    private void Awake()
    {
        playerHeadA = playerMine.transform.Find("playerHead/head").GetComponent<UISprite>();
        playerLevelA = playerMine.transform.Find("playerLevel").GetComponent<UILabel>();
        playerLevelB = playerOppo.transform.Find("playerLevel").GetComponent<UILabel>();

        playerNameA = playerMine.transform.Find("playerName").GetComponent<UILabel>();
        playerNameB = playerOppo.transform.Find("playerName").GetComponent<UILabel>();

        playerCoinA = playerMine.transform.Find("playerCoin").GetComponent<UILabel>();
        playerCoinB = playerOppo.transform.Find("playerCoin").GetComponent<UILabel>();

        rewardLight = rewardObject.transform.Find("light").gameObject;
        coinEffect = rewardObject.transform.GetComponent<CoinEffect>();
    }

    /// <summary>
    /// Resets the per-state timer. Only the rolling and show-opponent states have setup here;
    /// ShowMoneyEffect enters the money state directly.
    /// </summary>
    private void ChangeState(int state)
    {
        this.state = state;
        this.time = 0;
        switch (state)
        {
            case STATE_ROLLING:
                oppoWheel.StartRolling(18000000, 0, Wheel.STATE_RUNNING);
                // Disables the wheel's fade tween and restores its alpha to 1, undoing the
                // fade-out that ShowPlayerOppo applies.
                oppoWheel.GetComponent<TweenAlpha>().enabled = false;
                oppoWheel.GetComponent<UISprite>().alpha = 1;
                playerOppo.SetActiveRecursively(false);
                rewardObject.SetActiveRecursively(false);
                spriteCountingDown.gameObject.SetActiveRecursively(true);
                break;
            case STATE_SHOW_OPPO:
                spriteCountingDown.gameObject.SetActiveRecursively(false);
                ShowPlayerOppo();
                break;
        }
    }

    private void OnEnable()
    {
        playerHeadA.spriteName = "head" + ItemManager.Instance().GetIconIndex(0);
        playerHeadA.MakePixelPerfect();
        playerLevelA.text = "Lv." + ItemManager.Instance().GetLevel(0);
        playerNameA.text = "" + ItemManager.Instance().GetName(0);
        playerCoinA.text = "*" + GameVar.EntryFee;

        coinEffect.Init(false, GameVar.RewardCoin, 2.5f, true, playerMine.transform, playerOppo.transform);
        ChangeState(STATE_ROLLING);
    }

    public void ShowMoneyEffect()
    {
        rewardObject.SetActiveRecursively(true);
        rewardLight.SetActiveRecursively(false);
        this.state = STATE_SHOW_MONEY;
    }

    void ShowPlayerOppo()
    {
        TweenAlpha tweenerWheel = oppoWheel.GetComponent<TweenAlpha>();
        tweenerWheel.from = 1;
        tweenerWheel.to = 0;
        tweenerWheel.duration = 0.4f;
        tweenerWheel.ResetToBeginning();
        tweenerWheel.PlayForward();

        playerOppo.gameObject.SetActiveRecursively(true);
        // The opponent starts fully transparent, and the tween below fades it in over 0.4 seconds
        // while the wheel fades out.
        playerOppo.GetComponent<UIWidget>().alpha = 0;

        UISprite playerHeadB = playerOppo.transform.Find("playerHead/head").GetComponent<UISprite>();
        playerHeadB.spriteName = "head" + oppo_icon_index;
        playerHeadB.MakePixelPerfect();
        
        playerLevelB.text = "Lv." + ItemManager.Instance().GetLevel(1);
        playerNameB.text = ItemManager.Instance().GetName(1);
        playerCoinB.text = "*" + GameVar.EntryFee;

        TweenAlpha tweenerPlayer = playerOppo.GetComponent<TweenAlpha>();
        tweenerPlayer.from = 0;
        tweenerPlayer.to = 1;
        tweenerPlayer.duration = 0.4f;
        tweenerPlayer.ResetToBeginning();
        tweenerPlayer.PlayForward();

        // Timed to match the 0.4 second fades, so the reward coins appear once the opponent is
        // visible.
        Invoke("ShowMoneyEffect", 0.4f);
    }

    public void ShowResult()
    {
        oppo_icon_index = ItemManager.Instance().GetIconIndex(1);
        oppoWheel.SetResult(oppo_icon_index);
    }

    void ShowTimeCountingDown()
    {
        // Shows the time spent in the rolling state, truncated to whole seconds.
        textCountingDown.text = Utils.FormatTimeInt((int)time);
    }

    private void Update()
    {
        if (this.state == STATE_ROLLING)
        {
            if (oppoWheel.GetState() == Wheel.STATE_DONE)
            {
                ChangeState(STATE_SHOW_OPPO);
            }
            else
            {
                time += Time.deltaTime;
                // After 58 seconds without a result, the failure toast is shown and the online
                // stage panel handles it as a back press.
                if (time > 58)
                {
                    Platform.ShowToast(Var.TOAST_ID_MATCH_FAILED);
                    vsOnlineScene.OnButtonClick(Var.BUTTON_ID_BACK);
                }
            }
            ShowTimeCountingDown();
        }
        else if (this.state == STATE_SHOW_MONEY)
        {
            totalTime += Time.deltaTime;
            if (totalTime > timeCoinLast)
            {
                GameHelper.GotoGameScene(GameMode.VsOnline);
            }
            else
            {
                // p reaches 1 at a totalTime of 1.6 seconds, and the light is switched on once,
                // 0.5 seconds before the scene change.
                float p = totalTime / (timeCoinLast - 0.5f);
                if (p >= 1f && !rewardLight.active)
                {
                    rewardLight.SetActiveRecursively(true);
                }
            }
        }
    }
}
