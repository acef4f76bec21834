/*
 * Builds the grid of level buttons for the chapter in GameVar.levelBig each time the object is
 * enabled. Old children are destroyed, and each level's lock, stars, cup and map type are worked
 * out from saved progress and LevelLoader. AddItem then instantiates and dresses one prefab per
 * level. Clicking an item opens the ready dialog with the item's 0-based index, and disabling the
 * object hides the grid's background.
 */
using UnityEngine;

/// <summary>
/// Display state for one level button: starCount -1 hides the stars, and cupStatus 0 hides the cup.
/// </summary>
class LevelSmallData
{
    public int levelIndex, starCount;
    public bool locked;
    public int mapType;
    public int cupStatus;
}

public class LevelSmallManager : MonoBehaviour, OnItemClickerListener
{
    /// <summary>
    /// Items are laid out four per row, 220 units apart horizontally.
    /// </summary>
    private const int line_cnt = 4;
    private const int cell_size = 220;

    public UIScrollView scrollView;
    public GameObject itemResource;
    public LevelScene levelScene;
    public DialogReady dialogReady;
    public GameObject levelsmallBg;

    private void AddItem(LevelSmallData item, int index)
    {
        GameObject go = Instantiate(itemResource) as GameObject;
        go.GetComponent<UIDragScrollView>().scrollView = scrollView;
        Transform ts = go.transform;
        ts.parent = scrollView.transform;
        // Columns are centred on x = 0: (index % 4) * 220 - 330 gives -330, -110, 110 and 330.
        // Rows step down by 160 units. -index / 4 truncates toward zero, so index 5 gives -1 and y
        // = -160.
        ts.localPosition = new Vector3((index % line_cnt) * cell_size - line_cnt * cell_size / 2 + cell_size / 2, (-index / line_cnt) * 160, 0);
        ts.localScale = Vector3.one;

        ItemClicker itemClicker = go.GetComponent<ItemClicker>();
        itemClicker.itemClickListener = this;
        // This id is passed back to OnItemClick as the level's 0-based index.
        itemClicker.scrollViewId = 1;
        itemClicker.id = index;

        UISprite spriteBg = ts.Find("bg").GetComponent<UISprite>();
        UISprite spriteStar = ts.Find("star").GetComponent<UISprite>();
        UISprite spriteLock = ts.Find("lock").GetComponent<UISprite>();
        UILabel labelLevel = ts.Find("level").GetComponent<UILabel>();
        UISprite spriteCup = ts.Find("cup").GetComponent<UISprite>();

        labelLevel.text = "" + item.levelIndex;

        // Stars are hidden for levels with no star count and for map types 1 and 2. Otherwise
        // earned stars get one sprite and the rest another, so starCount 2 marks stars 1 and 2 but
        // not star 3.
        if (item.starCount == -1 || item.mapType == 1 || item.mapType == 2)
        {
            ts.Find("star1").gameObject.SetActiveRecursively(false);
            ts.Find("star2").gameObject.SetActiveRecursively(false);
            ts.Find("star3").gameObject.SetActiveRecursively(false);
        }
        else
        {
            for (int i = 1; i <= 3; i++)
            {
                GameObject star = ts.Find("star" + i).gameObject;
                star.SetActiveRecursively(true);
                if (i <= item.starCount)
                {
                    star.GetComponent<UISprite>().spriteName = "stara";
                }
                else
                {
                    star.GetComponent<UISprite>().spriteName = "starb";
                }
            }
        }


        if (item.locked)
        {
            // A locked item has its click handler and press animation disabled, so it cannot open
            // the ready dialog.
            go.GetComponent<ItemClicker>().enabled = false;
            go.GetComponent<UIPlayAnimation>().enabled = false;
            spriteBg.spriteName = "kuan anniu2";
            spriteLock.enabled = true;
            labelLevel.enabled = false;
        }
        else
        {
            go.GetComponent<ItemClicker>().enabled = true;
            go.GetComponent<UIPlayAnimation>().enabled = true;
            spriteBg.spriteName = "kuan anniu1";
            spriteLock.enabled = false;
            labelLevel.enabled = true;
        }
        if(item.cupStatus == 0)
        {
            spriteCup.gameObject.SetActiveRecursively(false);
        }
        else
        {
            spriteCup.gameObject.SetActiveRecursively(true);
            // cupStatus 1 and any other nonzero value use different sprites, and the second also
            // hides the cup's child sprite.
            if (item.cupStatus == 1)
            {
                spriteCup.spriteName = "jiangpai1";
            }
            else
            {
                spriteCup.spriteName = "jiangpai2";
                spriteCup.transform.Find("Sprite").gameObject.SetActiveRecursively(false);
            }
        }
        if (item.mapType == 1 || item.mapType == 2)
        {
            spriteStar.enabled = true;
            labelLevel.color = Color.white;
        }
        else
        {
            spriteStar.enabled = false;
        }
    }

    public void OnDisable()
    {
        levelsmallBg.SetActive(false);
    }

    public void OnEnable()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        int unlockCount = GameVar.GetLevelSmallUnlockCount(GameVar.levelBig);
        for (int i = 0; i < Var.MAX_LEVEL_SMALL_COUNT; i++)
        {
            LevelSmallData item = new LevelSmallData();

            item.levelIndex = i + 1;
            // unlockCount is the highest unlocked index: with a value of 2, levels 0 to 2 are open
            // and levels 3 onward are locked. GameHelper.UNLOCKALL opens every level.
            item.locked = i > unlockCount;
            if (GameHelper.UNLOCKALL)
            {
                item.locked = false;
            }
            DataLevel dataLevel = LevelLoader.getLevel(GameVar.levelBig, i);
            item.mapType = dataLevel.mapType;

            item.starCount = (!item.locked && item.mapType == 0) ? GameVar.GetLevelSmallStarCount(GameVar.levelBig, i) : -1;
            int score = GameVar.GetLevelHighestScore(GameVar.levelBig, i);
            // Only open levels of map type 0 show a cup. A score at or above scoreTargetMax gives
            // 1, a lower nonzero score gives 2, and a score of 0 gives no cup. With a target of
            // 1000, a score of 1200 gives 1 and a score of 500 gives 2.
            item.cupStatus = (item.locked == false && item.mapType == 0) ? ((score < dataLevel.scoreTargetMax) ? ((score == 0) ? 0 : 2) : 1) : 0;
            // A level with no score and no stars counts as unplayed, so its stars are hidden too.
            if (score == 0 && item.starCount == 0)
            {
                item.starCount = -1;
            }
            AddItem(item, i);
        }
        // Moves the scroll view back to its start after the items are replaced.
        scrollView.ResetPosition();
        levelsmallBg.SetActive(true);
    }

    public void OnItemClick(int scrollViewId, int itemId)
    {
        dialogReady.gameObject.SetActive(true);
        dialogReady.init(itemId);
    }
}
