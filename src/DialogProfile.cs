/*
 * Shows a player's profile: head icon, level and its progress, name, rank, stats and collected
 * achievements. Init has to set the player type and the optional achievement callback before the
 * object is enabled, because OnEnable reads both to fill every field. For the local player the
 * head button cycles through icons, and a confirm button appears once the shown icon differs from
 * the saved one. Confirming saves the icon and stops the pulsing hint, which plays only until the
 * icon has been changed once. Other players get a read-only view.
 */
using UnityEngine;
using System.Collections;

public class DialogProfile : MonoBehaviour, OnButtonClickListener {

	const int BUTTON_ID_CLOSE = 0;
	const int BUTTON_ID_ACHIEVEMENT = 1;
    const int BUTTON_ID_HEAD = 2;
    const int BUTTON_ID_CHANGE_NAME = 3;
    const int BUTTON_ID_CONFIRM_ICON_INDEX = 4;
	public UIButton buttonClose;
	public UIButton buttonAchievement;
    public UIButton playerHead;
    public UIButton buttonEdit;
    public UIButton buttonConfirm;
    public UISprite playerLevelP;

	public UILabel playerLevel;
	public UILabel playerName;
	public UILabel playerRank;
	public Transform playerHeadPos;
	public UILabel textBullEyeCount;
	public UILabel textTotalAward;
	public UILabel textWinningRate;


	public UIGrid grid;
	public GameObject itemPrefab;
	int player_type;
	
	EventDelegate showAchievement;
    
    /// <summary>
    /// Saved icon index; icon_current is the one on screen, and the two differ while a change is
    /// unconfirmed.
    /// </summary>
    int icon_default;
    int icon_current;

	void AddItem(ItemTask task)
	{
		Transform tf = NGUITools.AddChild(grid.gameObject, itemPrefab).transform;
		// Achievement rows are shrunk to 80 percent.
		tf.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		UISprite popupIcon = tf.GetComponent<UISprite>();
		UILabel textCount = tf.Find("count").GetComponent<UILabel>();
		
		popupIcon.spriteName = "task" + task.icon_index;
		// Shows the count with a plus sign, so 50 becomes "50+".
		textCount.text = task.count + "+";
	}
	
	void Awake () {
        GameHelper.InitButtonClickListener(buttonClose, BUTTON_ID_CLOSE, this);
		GameHelper.InitButtonClickListener (buttonAchievement, BUTTON_ID_ACHIEVEMENT, this);
        GameHelper.InitButtonClickListener(playerHead, BUTTON_ID_HEAD, this);
        GameHelper.InitButtonClickListener(buttonEdit, BUTTON_ID_CHANGE_NAME, this);
        GameHelper.InitButtonClickListener(buttonConfirm, BUTTON_ID_CONFIRM_ICON_INDEX, this);
        
        
        
    }
    
    void ChangeIconIndex(int index) {
        playerHead.normalSprite = "head" + index;
        playerHead.pressedSprite = playerHead.normalSprite;

        if (index != icon_default && player_type == Var.PLAYER_TYPE_ME) {
            buttonConfirm.gameObject.SetActiveRecursively(true);
        
            // Stops the tint tween and resets the color to white as soon as the local player picks
            // a new icon.
            playerHeadPos.GetComponent<TweenColor>().enabled = false;
            playerHeadPos.GetComponent<UISprite>().color = Color.white;
        }
    }

	public void Init (int player_type, EventDelegate showAchievement) {
		this.player_type = player_type;
		this.showAchievement = showAchievement;
	}
	
	public void OnButtonClick(int buttonId) {		
		if (buttonId == BUTTON_ID_CLOSE) {
            GameHelper.DismissDialog(gameObject);
		} else if (buttonId == BUTTON_ID_ACHIEVEMENT) {
			if (showAchievement != null) {
				showAchievement.Execute();
			}
        } else if (buttonId == BUTTON_ID_HEAD) {
                // Wraps at Var.MAX_ICON_COUNT; with a count of 10, index 9 goes back to 0.
                icon_current = (icon_current + 1) % Var.MAX_ICON_COUNT;
                ChangeIconIndex(icon_current);
        } else if (buttonId == BUTTON_ID_CONFIRM_ICON_INDEX) {
            icon_default = icon_current;
            ItemManager.Instance().SetIconIndex(icon_current);
            buttonConfirm.gameObject.SetActiveRecursively(false);
            GameVar.SetIconChanged();
        } else if(buttonId == BUTTON_ID_CHANGE_NAME){
            Platform.ShowOriginalDialog(Var.DIALOG_ORIGINAL_CHANGENAME);
        }
	}
	
	void OnEnable () {
		ItemManager itemManager = ItemManager.Instance();

        // Both indexes start equal, so ChangeIconIndex does not show the confirm button here.
        icon_current = icon_default = itemManager.GetIconIndex(player_type);
        ChangeIconIndex(icon_default);

        playerLevel.text = "Lv." + itemManager.GetLevel(player_type);
        playerLevelP.fillAmount = itemManager.GetLevelProgress(player_type);
        playerName.text = itemManager.GetName(player_type);
        buttonConfirm.gameObject.SetActiveRecursively(false);

        TweenColor tColor = playerHeadPos.GetComponent<TweenColor>();
        
        if ( player_type == Var.PLAYER_TYPE_ME )
        {
            buttonEdit.gameObject.SetActiveRecursively(true);
            playerHead.enabled = true;

            
            // The pulsing tint plays only until GameVar records an icon change, which happens when
            // a new icon is confirmed.
            if (!GameVar.GetIsIconChanged()) {
                tColor.enabled = true;
                tColor.ResetToBeginning();
                tColor.PlayForward();
            } else {
                tColor.enabled = false;
            }
        }
        else
        {
            buttonEdit.gameObject.SetActiveRecursively(false);
            playerHead.enabled = false;
            tColor.enabled = false;
        }

		int rank = itemManager.GetRank (player_type);
		
		// A positive rank shows its text and moves the head up to y 140 to make room; without a
		// rank the head sits at y 110.
		if (rank > 0)
		{
			playerRank.text = "Rank: " + rank;
			playerHeadPos.localPosition = new Vector3(-171, 140, 0);
		}
		else
		{
			playerRank.text = string.Empty;
			playerHeadPos.localPosition = new Vector3(-171, 110, 0);
		}

		textTotalAward.text = string.Empty + itemManager.GetTotalAward (player_type);
		textWinningRate.text = itemManager.GetWinningRate (player_type);
		textBullEyeCount.text = string.Empty + itemManager.GetBullEyeCount (player_type);

		// remove children
		while (grid.transform.childCount > 0) {
			// DestroyImmediate lowers childCount at once, which this loop needs to end.
			DestroyImmediate(grid.transform.GetChild(0).gameObject); 
		}
		
		if (player_type == Var.PLAYER_TYPE_ME && showAchievement != null) {
			buttonAchievement.gameObject.SetActiveRecursively(true);
		} else {
			buttonAchievement.gameObject.SetActiveRecursively(false);
		}

		// add children
		System.Collections.ArrayList tasks = ItemManager.Instance ().
				GetAchievements (player_type);
		
		for (int i = 0; i < tasks.Count; i++) {
			int task_id = (int) tasks[i];
			// Ids of -1 and ids that LevelLoader cannot find are skipped.
			if (task_id != -1) {
				ItemTask task = LevelLoader.GetAchievement (task_id);
				if (task != null) {
					AddItem (task);
				}
			}
		}
		grid.repositionNow = true;
		grid.Reposition ();
	}
	
	void Update () {
 		// Every frame, for any player type other than 1, the name label is overwritten with the
 		// local player's name.
 		if (player_type != 1) {
			playerName.text = ItemManager.Instance().GetName(Var.PLAYER_TYPE_ME);
		}
	}
}
