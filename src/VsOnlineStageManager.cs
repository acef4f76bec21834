/*
 * Drives the online versus lobby, switching one script between a stage-select panel and a matching
 * panel. Show picks the panel. In select mode it fills each stage card's entry fee, reward and
 * optional online count from ItemManager maps numbered from 1, restores the saved stage index and
 * calls SetIndex to light the page dot and set the title. Clicks arrive through OnButtonClick;
 * Play records fee and reward in GameVar and, after coin and bow-distance checks, starts matching.
 * Update ends matching after 58 seconds by simulating Back, and OnMatchResultRecieved either shows
 * the result or enters the game.
 */
using UnityEngine;
using zenradex;

public class VsOnlineStageManager : MonoBehaviour, OnButtonClickListener {
	public const int STAGE_SELECT = 0;
	public const int STAGE_MATCHING = 1;
	
	/// <summary>
	/// Holds STAGE_SELECT or STAGE_MATCHING and is set only in Show; Back, Update and
	/// OnMatchResultRecieved branch on it.
	/// </summary>
	private int stageCurrent;
	
	public GameObject stageSelect;
	public GameObject stageMatching;
	
	private UISprite playerHead;
	public UILabel playerLevel;
	public UILabel playerName;
	public UISprite playerLevelProgress;
	
	public UIWidget[] stages;
	public UISprite[] sprites;
	public UILabel text;
	public TweenAlpha actionText;
	private TweenPosition actionStageA;
	private TweenPosition actionStageB;
	/// <summary>
	/// Titles indexed by stage index; a replacement passed to SetTextNames needs at least as many
	/// entries as there are stages.
	/// </summary>
	private string[] spriteNames = { "Primary", "Medium", "Premium", "Master", "Special" };
	
	private UILabel[] textEntryFee = new UILabel[5];
	private UILabel[] textAward = new UILabel[5];
	private UILabel[] textOnlinePlayer = new UILabel[5];
	/// <summary>
	/// Maps stage card i to its picture in VersionManage.Instance.ScenepvpPicture; Awake reads only
	/// the first five entries.
	/// </summary>
	private int[] stageIconIndex = { 0, 1, 2, 3, 4, 5 };
	
	public UIButton buttonLeft;
	public UIButton buttonRight;
	public UIButton buttonPlay;
	public UIButton buttonHead;
	public UIButton buttonAchievements;
	
	public LevelScene levelScene;
	private MatchingScene matchingScene;
	public DialogProfile dialogProfile;
	public DialogAchievements dialogAchivements;
	
	private void Awake()
	{
		// The ids passed here are the cases OnButtonClick switches on.
		GameHelper.InitButtonClickListener(buttonLeft.gameObject, 0, this);
		GameHelper.InitButtonClickListener(buttonRight.gameObject, 1, this);
		GameHelper.InitButtonClickListener(buttonPlay.gameObject, 2, this);
		GameHelper.InitButtonClickListener(buttonAchievements, 4, this);
		matchingScene = stageMatching.GetComponent<MatchingScene>();
		
		// Assumes five stage widgets, each with Bottom/text1 to text3 labels; Show fills these
		// cached labels per map.
		for (int i = 0; i < 5; i++)
		{
			textEntryFee[i] = stages[i].transform.Find("Bottom/text1").GetComponent<UILabel>();
			textAward[i] = stages[i].transform.Find("Bottom/text2").GetComponent<UILabel>();
			textOnlinePlayer[i] = stages[i].transform.Find("Bottom/text3").GetComponent<UILabel>();
			
			// Map information
			stages[i].transform.Find("ItemLevelBig/Content/levelName/Label").GetComponent<UILabel>().text = Var.sceneNames[i];
			stages[i].transform.Find("ItemLevelBig/Content/levelImage").GetComponent<UITexture>().mainTexture = VersionManage.Instance.ScenepvpPicture[stageIconIndex[i]];
		}
	}

	/// <summary>
	/// Seconds in the matching panel before Update triggers Back.
	/// </summary>
	private const float TIME_MAX_MATCHING = 58f;
	private float timeCounting;
	private int lastIndex = -1;
	private int index;
	/// <summary>
	/// SetIndex invokes this with a delay, so the title changes only after the actionText tween has
	/// run.
	/// </summary>
	private void ChangeText()
	{
		text.text = spriteNames[index];
	}
	/// <summary>
	/// Set when the achievements dialog opens; Update polls it until the dialog closes, then
	/// refreshes the button's pulse.
	/// </summary>
	private bool is_showing_achievements;

    /// <summary>
    /// Returns true as soon as one uncollected task has progress at or above its count, and false
    /// for a null list. The counter is picked by id_big: scene types map to scene index id_big
    /// minus SCENE_0, ring types to ring numbers 8 to 11. A type matching none leaves progress at
    /// -1, which only meets a count of -1 or lower.
    /// </summary>
    private bool CheckAchievementsFinished()
    {
        ItemTask[] tasks = LevelLoader.taskList;
        if (tasks != null)
        {
            ItemManager im = ItemManager.Instance();
            for (int i = 0; i < tasks.Length; i++)
            {
                ItemTask task = tasks[i];
                if (task != null && !im.IsTaskAwardCollected(task.id))
                {
                    int process = -1;
                    if (task.id_big == Var.ACHIEVEMENT_TYPE_LOGIN_DAYS)
                        process = GameVar.GetMaxLoginDays();
                    else if (task.id_big == Var.ACHIEVEMENT_TYPE_LEVEL)
                        process = im.GetLevel(0);
                    else if (task.id_big == Var.ACHIEVEMENT_TYPE_WINS)
                        process = im.GetPlayer(0).wins;
                    else if (task.id_big == Var.ACHIEVEMENT_TYPE_WINS_STREAK)
                        process = im.GetPlayer(0).max_win_streak;
                    else if (task.id_big <= Var.ACHIEVEMENT_TYPE_SCENE_4 && task.id_big >= Var.ACHIEVEMENT_TYPE_SCENE_0)
                        process = GameVar.GetScenePlayCount(task.id_big - Var.ACHIEVEMENT_TYPE_SCENE_0);
                    else if (task.id_big <= Var.ACHIEVEMENT_TYPE_RING11 && task.id_big >= Var.ACHIEVEMENT_TYPE_RING8)
                        process = GameVar.GetRingCount(task.id_big - Var.ACHIEVEMENT_TYPE_RING8 + 8);
                    if (process >= task.count)
                        return true;
                }
            }
        }

        return false;
    }

    private void CheckButtonAchievement()
    {
        // Scale is reset first so a tween stopped mid-pulse does not leave the button enlarged;
        // the pulse plays only while an award is ready.
        TweenScale scale = buttonAchievements.GetComponent<TweenScale>();
        buttonAchievements.transform.localScale = Vector3.one;
        if (CheckAchievementsFinished())
        {
            scale.enabled = true;
            scale.ResetToBeginning();
            scale.PlayForward();
        }
        else
        {
            scale.enabled = false;
        }
    }

	#region OnButtonClickListener implementation
	public void OnButtonClick (int buttonId)
	{
		switch (buttonId)
		{
			case 0: // Left
				// SetIndex wraps, so Left on the first stage moves to the last.
				SetIndex(index - 1, -1);
				break;
			case 1: // Right
				SetIndex(index + 1, 1);
				break;
			case 2: // Play
				// Map ids are one-based: stage index 0 uses map 1, and contestType gets the same
				// value below.
				CCMap map = ItemManager.Instance().GetMap(index + 1);
				if (map == null)
				{
					LogUtils.w("no map is getted?");
					break;
				}
                int entryFee = map.EntryFee;
                // Fee and reward are stored before the checks, so they hold this map's values even
                // when the purchase panel or distance warning follows.
                GameVar.EntryFee = entryFee;
                GameVar.RewardCoin = map.Reward;
				if (GameVar.GetUserCoins() < entryFee)
				{
					levelScene.ShowPurchasePanel(true);
				}
				else
				{
					// The equipped bow's range must reach the map's distance; otherwise a warning
					// replaces matching.
					int bowIndex = GameVar.GetBowEquipIndex();
					int distanceM = Var.bowDistance[bowIndex];	
                    if(distanceM < map.Distance)
                    {
                        levelScene.WarnDistance();
                    }
                    else
                    {
                        GameVar.contestType = index + 1;
                        ItemManager.Instance().EnterMatch();
                        Show(STAGE_MATCHING);	
                    }
				}
				break;
			case 3: // head
				dialogProfile.Init(0, new EventDelegate(this, "ShowDialogAchievement"));
				dialogProfile.gameObject.SetActive(true);
				break;
			case 4: // Achievements
				is_showing_achievements = true;
				dialogAchivements.gameObject.SetActive(true);
				break;
			case Var.BUTTON_ID_BACK:
				// Back first closes the achievements dialog; from stage select it loads scene 1,
				// from matching it returns to stage select.
				if (dialogAchivements.gameObject.active)
					GameHelper.DismissDialog(dialogAchivements);
				else if (stageCurrent == STAGE_SELECT)
					Application.LoadLevel(1);
				else
					Show(STAGE_SELECT);
				break;
		}
	}
	#endregion

    void OnEnable()
    {
        // Level and progress fill refresh each time the object becomes enabled, such as when Show
        // activates it.
        playerLevel.text = "Lv." + ItemManager.Instance().GetLevel(0);
		playerLevelProgress.fillAmount = ItemManager.Instance().GetLevelProgress(0);
    }
	
	public void OnMatchResultRecieved()
	{
		// If the player already left matching, ShowResult is skipped and the game scene loads
		// directly.
		if (stageCurrent == STAGE_MATCHING)
		{
			levelScene.EnableTopButtons(false, false);
			matchingScene.ShowResult();
		}
		else
		{
			GameHelper.GotoGameScene(GameMode.VsOnline);
		}
	}

	/// <summary>
	/// Wraps by one step: with 5 stages, -1 becomes 4 and 5 becomes 0. show_action matters only as
	/// zero or not; nonzero delays the title by the text tween's delay plus duration. sprites needs
	/// an entry for every stage index, since the dot is lit by index.
	/// </summary>
	public void SetIndex(int level, int show_action)
	{
		if (level < 0) level = stages.Length - 1;
		else if (level >= stages.Length) level = 0;
		lastIndex = index;
		index = level;
        GameVar.SetVsOnlineSceneIndex(index);
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].spriteName = "dot_black";
		}
		sprites[level].spriteName = "dot_light";
		if (show_action != 0)
		{
			Invoke("ChangeText", actionText.delay + actionText.duration);
		}
		else
		{
			text.text = spriteNames[index];
		}
	}
	
	public void SetTextNames(string[] names)
	{
		spriteNames = names;
	}
	
	public void Show(int stage)
	{
		gameObject.SetActive(true);
		stageCurrent = stage;
		stageSelect.SetActive(stage == STAGE_SELECT);
		stageMatching.SetActive(stage == STAGE_MATCHING);
		if (stageCurrent == STAGE_SELECT)
		{
			levelScene.EnableTopButtons(true, true);
			CheckButtonAchievement();
            // Restores the stage index that SetIndex saved through GameVar.
            index = GameVar.GetVsOnlineSceneIndex();
            for (int i = 0; i < sprites.Length; i++)
            {
                var item = ItemManager.Instance().GetMap(i + 1);
                if (item != null)
                {
                    textEntryFee[i].text = string.Empty + item.EntryFee;
                    textAward[i].text = string.Empty + item.Reward;
					// Online counts are written only when is_using_online_player is set; otherwise
					// those labels keep their text.
					if (ItemManager.is_using_online_player)
                        textOnlinePlayer[i].text = string.Empty + item.OnlinePlayerCount;
                }
            }
			SetIndex(index, 0);
		}
		else
		{
			levelScene.EnableTopButtons(true, false);
			// Restarts the timeout Update compares with TIME_MAX_MATCHING.
			timeCounting = 0;
		}
	}

    /// <summary>
    /// Invoked through the EventDelegate given to the profile dialog; closes it and opens
    /// achievements as the button does, so Update later rechecks the pulse.
    /// </summary>
    public void ShowDialogAchievement()
    {
        GameHelper.DismissDialog(dialogProfile);
        OnButtonClick(4);
    }

	void Update ()
	{
		// Copied every frame, so a changed name shows without reopening the panel.
		this.playerName.text = ItemManager.Instance().GetName(0);
		if (stageCurrent == STAGE_MATCHING)
		{
			timeCounting += Time.deltaTime;
			if (timeCounting > TIME_MAX_MATCHING)
			{
				// Back from matching calls Show(STAGE_SELECT), which changes stageCurrent and
				// stops this timer.
				OnButtonClick(Var.BUTTON_ID_BACK);
			}
        }
        else if (is_showing_achievements)
        {
            if (!dialogAchivements.gameObject.active)
            {
                is_showing_achievements = false;
                CheckButtonAchievement();
            }
        }
	}
}
