using UnityEngine;

/// <summary>
/// Builds the world list on the levelBig scroll view, one item per world. A click on an item
/// opens the world through LevelScene.SelectLevelBig. In the Christmas season the list offers the
/// Christmas world once, and scroll_to_end then moves the list to its last world.
/// </summary>
public class LevelBigManager : MonoBehaviour, OnItemClickerListener
{
    private const int cell_size = 300;

    public UIScrollView scrollView;
    public GameObject itemResource;
    public LevelScene levelScene;
    public bool scroll_to_end;

    private LevelBigData[] datas = new LevelBigData[Var.MAX_LEVEL_BIG_COUNT];
    private bool christmasChecked;

    private void AddItem(LevelBigData item, int index)
    {
        GameObject go = Instantiate(itemResource) as GameObject;
        go.GetComponent<UIDragScrollView>().scrollView = scrollView;
        Transform ts = go.transform;
        ts.parent = scrollView.transform;
        ts.localPosition = new Vector3(index * cell_size, 0, 0);
        ts.localScale = Vector3.one;

        ItemClicker itemClicker = go.GetComponent<ItemClicker>();
        itemClicker.itemClickListener = this;
        itemClicker.scrollViewId = 0;
        itemClicker.id = index;

        ts.Find("Content/levelName/Label").GetComponent<UILabel>().text = item.name;
        ts.Find("Content/levelImage").GetComponent<UITexture>().mainTexture = item.picture;
        // The lock is a sprite switched on and off, so activating the list keeps it right.
        ts.Find("Content/lock").GetComponent<UISprite>().enabled = item.locked;
    }

    /// <summary>
    /// Rebuilds the items from the saved unlocks. Destroy takes effect at the end of the frame, so
    /// childCount stays fixed during the loop.
    /// </summary>
    public void ReInit()
    {
        for (int i = 0; i < scrollView.transform.childCount; i++)
        {
            Destroy(scrollView.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < datas.Length; i++)
        {
            LevelBigData item = new LevelBigData();
            item.name = Var.sceneNames[i];
            item.picture = VersionManage.Instance.SceneBigPicture[i];
            item.locked = GameVar.IsLevelBigLocked(i) && !GameHelper.UNLOCKALL;
            datas[i] = item;
            AddItem(item, i);
        }
        scrollView.ResetPosition();
    }

    private void OnEnable()
    {
        christmasChecked = false;
        ReInit();
    }

    public void OnItemClick(int scrollViewId, int itemId)
    {
        levelScene.SelectLevelBig(itemId + 1, datas[itemId]);
    }

    private void Update()
    {
        // Checked one frame after the list shows, so the notice is pushed over a finished list.
        if (!christmasChecked)
        {
            christmasChecked = true;
            if (GameHelper.GetFestivalType() == Festivals.Christmas && !GameVar.GetIsNoticeChritstmasShow())
            {
                levelScene.WarnChristmasLevel();
            }
        }
        if (scroll_to_end)
        {
            scroll_to_end = false;
            Vector3 position = scrollView.transform.localPosition;
            scrollView.transform.localPosition = new Vector3(-(datas.Length - 1) * cell_size, position.y, position.z);
        }
    }
}
