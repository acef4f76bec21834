/*
 * Builds the achievements list dialog from LevelLoader.taskList. OnEnable clears the grid and adds
 * one row per task group (id_big). Within each group it starts from the first task and moves to a
 * later tier only while the task before it has its reward collected. Each row shows progress from
 * the matching counter. A task that is reached but not yet collected gets a collect button whose
 * click id is the task id plus 1000. Collecting records the task, pays its reward, saves, and
 * rebuilds the list.
 */
using UnityEngine;

public class DialogAchievements : MonoBehaviour, OnButtonClickListener {

	private static DialogAchievements _instance;
	public UIButton buttonClose;
	public UIGrid grid;
	public GameObject itemPrefab;
	
	void AddItem(ItemTask task)
	{
		Transform tf = NGUITools.AddChild(grid.gameObject, itemPrefab).transform;
		UISprite popupIcon = tf.Find("ItemAchievement").GetComponent<UISprite>();
		UISprite checkIcon = tf.Find("check").GetComponent<UISprite>();
		UILabel textCount = tf.Find("ItemAchievement/count").GetComponent<UILabel>();
		UILabel textDesp = tf.Find("desp").GetComponent<UILabel>();
		UILabel textProg = tf.Find("coin").GetComponent<UILabel>();
		UILabel textReward = tf.Find("Sprite/money").GetComponent<UILabel>();
		UIButton buttonCollect = tf.Find("Sprite").GetComponent<UIButton>();


        textCount.gameObject.SetActive(false);
        // Scene tasks take their icon and the scene name for the description from VersionManage,
        // at index id_big - 1.
        if (task.id_big <= Var.ACHIEVEMENT_TYPE_SCENE_4) // music tasks
        {
            popupIcon.spriteName = VersionManage.Instance.taskAtlasname[task.id_big - 1];

            textDesp.text = string.Format(task.desp, VersionManage.Instance.SceneName[task.id_big - 1]);
        }
        else // normal tasks
        {
            popupIcon.spriteName = "task" + task.icon_index;

            textDesp.text = task.desp;
        }
		
		textReward.text = task.reward.ToString();
		
		ItemManager itemManager = ItemManager.Instance ();
        // Stays -1 for task types with no counter, which shows "-1/count" and keeps the button
        // disabled.
        int prog = -1;

        if (task.id_big == Var.ACHIEVEMENT_TYPE_LOGIN_DAYS) {
            prog = GameVar.GetMaxLoginDays();
        }
        else if (task.id_big == Var.ACHIEVEMENT_TYPE_LEVEL) {
            prog = itemManager.GetLevel(Var.PLAYER_TYPE_ME);
        }
        else if (task.id_big == Var.ACHIEVEMENT_TYPE_WINS) {
            prog = itemManager.GetPlayer(Var.PLAYER_TYPE_ME).wins;
        }
        else if (task.id_big == Var.ACHIEVEMENT_TYPE_WINS_STREAK) {
            prog = itemManager.GetPlayer(Var.PLAYER_TYPE_ME).max_win_streak;
        }
        else if (task.id_big <= Var.ACHIEVEMENT_TYPE_SCENE_4 && task.id_big >= Var.ACHIEVEMENT_TYPE_SCENE_0) {
            prog = GameVar.GetScenePlayCount(task.id_big - 1);
        }
        else if (task.id_big <= Var.ACHIEVEMENT_TYPE_RING11 && task.id_big >= Var.ACHIEVEMENT_TYPE_RING8) {
            // The offset maps id_big to id_big + 2 when looking up the ring counter.
            prog = GameVar.GetRingCount(task.id_big - 6 + 8);
        }

        textProg.text = "" + prog + "/" + task.count;


        // A collected task shows only the check mark. A reached task gets an enabled collect
        // button wired to id task.id + 1000. Any other task shows the button disabled.
        if (itemManager.IsTaskAwardCollected (task.id)) {
			checkIcon.gameObject.SetActiveRecursively (true);
			buttonCollect.gameObject.SetActiveRecursively (false);
		} else if (prog >= task.count) {
			checkIcon.gameObject.SetActiveRecursively (false);
			buttonCollect.gameObject.SetActiveRecursively (true);
			buttonCollect.state = UIButtonColor.State.Normal;
			buttonCollect.isEnabled = true;
			GameHelper.InitButtonClickListener(buttonCollect, task.id + 1000, this);
		} else {
			checkIcon.gameObject.SetActiveRecursively (false);
			buttonCollect.gameObject.SetActiveRecursively (true);
			buttonCollect.state = UIButtonColor.State.Disabled;
			buttonCollect.isEnabled = false;
		}
	}
	
	void Awake () {
		_instance = this;
		GameHelper.InitButtonClickListener (buttonClose, 0, this);
	}
	
	public static DialogAchievements Instance()
	{
		return _instance;
	}
	
	public void OnButtonClick(int buttonId) 
	{		
		if (buttonId == 0) 
		{
            GameHelper.DismissDialog(gameObject);
		}
		// The collected check stops the same task from paying out twice.
		if (buttonId >= 1000) {
			int id = buttonId - 1000;
			if (!ItemManager.Instance ().IsTaskAwardCollected(id)) {
				ItemManager.Instance ().GetAchievements(Var.PLAYER_TYPE_ME).Add (id);
                // Adding the id first means the rebuilt list already shows this task as collected.
                DialogAchievements.Instance().OnCollectSuccess();
				int reward = GetTaskReward(id);
				ItemManager.Instance().SetReward(reward, Var.PLAYER_TYPE_ME);
				GameVar.SaveCoins (reward);

                ItemManager.Instance().SaveSelfAchiv();
			}
		}
	}

	int GetTaskReward(int _taskId)
	{
		ItemTask[] tasks = LevelLoader.taskList;
		foreach (ItemTask task in tasks)
		{
			if (_taskId == task.id)
			{
				return task.reward;
			}
		}
        
		// An unknown task id pays 0.
		return 0;
	}

	public void OnCollectSuccess () {
        OnEnable();
	}

	void OnEnable() {
		// remove children
		while (grid.transform.childCount > 0) {
			// DestroyImmediate lowers childCount at once; Destroy would keep the children until
			// the end of the frame, and this loop would never end.
			DestroyImmediate(grid.transform.GetChild(0).gameObject); 
		}
		
		// add children
		ItemTask[] tasks = LevelLoader.taskList;

		
		if (tasks != null) {

            ItemTask lastCompletedTask = null;
            ItemManager itemManager = ItemManager.Instance();
            for (int i = 0; i < tasks.Length; i++)
            {
                ItemTask curTask = tasks[i];
                if (curTask != null)
                {
                    // The pending task of a group is added when the next group begins, so each
                    // group's tasks must sit next to each other in the list, or that group gets
                    // more than one row.
                    if ( lastCompletedTask != null)
                    {
                        if ( lastCompletedTask.id_big != curTask.id_big )
                        {
                            AddItem(lastCompletedTask);
                            lastCompletedTask = null;
                        }
                    }

                    // select completed task
                    if (lastCompletedTask == null 
                      || (curTask.id_big == lastCompletedTask.id_big && 
                      curTask.id_small > lastCompletedTask.id_small && 
                      itemManager.IsTaskAwardCollected(lastCompletedTask.id) ))
                    {
                        lastCompletedTask = curTask;
                    }
                }
            }

            if (lastCompletedTask != null)
            {
                AddItem(lastCompletedTask);
            }

			// Lays out the new rows straight away instead of waiting for a later frame.
			grid.repositionNow = true;
			grid.Reposition ();
		}
	}
}
