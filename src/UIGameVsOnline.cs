/*
 * Shows the names, levels and head icons of the local player and the opponent in an online match.
 * Awake looks up the six widgets by child path under each player root. Update rewrites them every
 * frame from ItemManager, skipping the frame while it is absent.
 */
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
		ItemManager itemManager = ItemManager.Instance();
		if (itemManager != null)
		{
			playerHeadA.spriteName = "head" + itemManager.GetIconIndex(Var.PLAYER_TYPE_ME);
			// The opponent's icon comes from GetOpponent, while its level and name use player
			// index 1.
			playerHeadB.spriteName = "head" + zenradex.CCPlayer.GetOpponent().IconIndex;
			playerLevelA.text = "Lv." + itemManager.GetLevel(Var.PLAYER_TYPE_ME);
			playerLevelB.text = "Lv." + itemManager.GetLevel(1);
			playerNameA.text = itemManager.GetName(Var.PLAYER_TYPE_ME);
			playerNameB.text = itemManager.GetName(1);	
		}	
	}
}
