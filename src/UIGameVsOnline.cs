using UnityEngine;

public class UIGameVsOnline : MonoBehaviour
{
	public GameObject playerMine;
	public GameObject playerOppo;

	private UISprite  playerHeadA;
	private UISprite  playerHeadB;
	private UILabel playerLevelA;
	private UILabel  playerLevelB;
	private UILabel  playerNameA;
	private UILabel playerNameB;

	void Awake()
	{
		playerHeadA = playerMine.transform.Find("player/head").GetComponent<UISprite>();
		playerHeadB = playerOppo.transform.Find("player/head").GetComponent<UISprite>();
		playerLevelA = playerMine.transform.Find("level").GetComponent<UILabel>();
		playerLevelB = playerOppo.transform.Find("level").GetComponent<UILabel>();
		playerNameA = playerMine.transform.Find("name").GetComponent<UILabel>();
		playerNameB = playerOppo.transform.Find("name").GetComponent<UILabel>();
	}

	void Update()
	{
		ItemManager im = ItemManager.Instance();
		if (im != null)
		{
			playerHeadA.spriteName = "head" + im.GetIconIndex(0);
			playerHeadB.spriteName = "head" + zenradex.CCPlayer.GetOpponent().IconIndex;
			playerLevelA.text = "Lv." + im.GetLevel(0);
			playerLevelB.text = "Lv." + im.GetLevel(1);
			playerNameA.text = im.GetName(0);
			playerNameB.text = im.GetName(1);	
		}	
	}
}
