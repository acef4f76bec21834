/*
 * Runs the shop screen, with four tabs for bows, arrows, parts and characters, driven by integer
 * button ids that Awake registers and OnButtonClick dispatches. shopStatus holds the open tab, and
 * the four index fields hold the item shown in each tab. Each Show method stores its index,
 * updates the item view and EquipManager, chooses between the Buy and Equip buttons from GameVar
 * ownership state, and ends by refreshing the info text. Purchases compare GameVar coins with the
 * Var price tables, and a shortfall opens the purchase panel on levelScene. OnEnable takes pending
 * tab and index requests from GameHelper, then replays a tab click to rebuild the view.
 */
using System;
using UnityEngine;

public class ShopScene : MonoBehaviour, OnButtonClickListener
{

	// Constants
	private const int BUTTON_BUY = 5;
	private const int BUTTON_EQUIP = 6;
	
	private const int BUTTON_UPGRADE_OK = 20;
	private const int BUTTON_UPGRADE_CANCEL = 21;
	private const int BUTTON_INFO = 22;
	/// <summary>
	/// Number of bows the left/right buttons page through; indexBow wraps within 0 to 5.
	/// </summary>
	private const int total_guns = 6;
	
	public GameObject[] buttonHeaders;
	
	public GameObject buttonEquip;
	public GameObject buttonBuy;
	public GameObject buttonInfo;
	public GameObject[] buttonLeftAndRights;
	
	public UILabel textBuyCoins;
	public UILabel textUpgradeCoin;
	public UIWidget panelUpgrade;
	public GameObject buttonUpgradeOK;
	public GameObject buttonUpgradeCancel;
	
	
	public GameObject particleGameObject;
	
	public UILabel arrowPackageLevelText;
	
	public UILabel textInfo;
	
	public LevelScene levelScene;
	
	/// <summary>
	/// Open tab: 0 bow, 1 arrow, 2 parts, 3 character. It is -1 until a tab is chosen, and OnEnable
	/// then opens the bow tab.
	/// </summary>
	private int shopStatus = -1;//0,1,2,3
	private int indexBow;
	private int indexParts;
	
	
	public ArrowTypeChanger shopArrowChanger;
	public ArrowTypeChanger shopBowChanger;
	public ArrowTypeChanger shopCharacterChanger;
	public ShopPartShowManager shopPartChanger;
	
	public UIWidget uiArrowContainer;
	public UIWidget uiBowContrainer;
	public UIWidget uiPartContainer;
	public UIWidget uiCharacterContainer;
	/// <summary>
	/// Arrow and character start at 1, while bow and parts start at the default 0.
	/// </summary>
	private int indexArrow = 1;
	private int indexCharacter = 1;
	
	/// <summary>
	/// Cached once in Awake from the containers; each Show call passes its current index to the
	/// matching one.
	/// </summary>
	private EquipManager shopArrowManager;
	private EquipManager shopBowManager;
	private EquipManager shopPartManager;
	private EquipManager shopCharacterManager;
	
	public SoundManager soundManager;
	public GameObject watchVideo;
	
	private void Awake()
	{
	    // Each container must carry an EquipManager, and these lookups must happen before any Show
	    // call uses them.
	    shopArrowManager = uiArrowContainer.gameObject.GetComponent<EquipManager>();
	    shopBowManager = uiBowContrainer.gameObject.GetComponent<EquipManager>();
	    shopPartManager = uiPartContainer.gameObject.GetComponent<EquipManager>();
	    shopCharacterManager = uiCharacterContainer.gameObject.GetComponent<EquipManager>();
	    
	    // Arrows pass one progress table and bows pass two; parts and characters get names only.
	    shopArrowManager.SetTextNames(Var.arrowNames);
        shopArrowManager.SetProgressSpriteAmount(Var.arrowStabilityProgress, null, null);
        shopBowManager.SetTextNames(Var.bowNames);
        shopBowManager.SetProgressSpriteAmount(Var.bowDistanceProgress, Var.bowStabilityProgress, null);
        shopPartManager.SetTextNames(Var.partNames);
        shopCharacterManager.SetTextNames(Var.characterNames);
        
        
        // Each header's array position becomes its button id, so header 0 is the bow tab and
        // header 3 the character tab.
        for(int i=0;i<buttonHeaders.Length;i++)
		{
			GameHelper.InitButtonClickListener(buttonHeaders[i],i,this);
		}
		
		GameHelper.InitButtonClickListener(buttonEquip,BUTTON_EQUIP,this);
		GameHelper.InitButtonClickListener(buttonBuy,BUTTON_BUY,this);
		
        // Entry i gets id 7+i, so the array order must match OnButtonClick's branches: 7/8 page
        // bows, 9/10 arrows, 11/12 parts and 13/14 characters.
        for(int i=0;i<buttonLeftAndRights.Length;i++)
		{
			GameHelper.InitButtonClickListener(buttonLeftAndRights[i],7+i,this);
		}
		
		GameHelper.InitButtonClickListener(buttonUpgradeOK,BUTTON_UPGRADE_OK,this);
		GameHelper.InitButtonClickListener(buttonUpgradeCancel,BUTTON_UPGRADE_CANCEL,this);
		
		
		GameHelper.InitButtonClickListener(buttonInfo,BUTTON_INFO,this);
	}
	
	/// <summary>
	/// Returns true when the back press is used up by closing the open upgrade dialog, and false
	/// otherwise so the press can go on to other handling.
	/// </summary>
	public bool OnButtonBackClick()
	{
		if(panelUpgrade.gameObject.active)
		{
			ShowShopUpgrade(false);
			return true;
		}
		return false;
	}
	
	public void OnButtonClick(int buttonId)
	{
		// Toggles the info text against its current active state: showing it hides the item views,
		// and hiding it rebuilds the current tab.
		if(buttonId==BUTTON_INFO)
		{
			ShowInfo(!textInfo.gameObject.active);
		}else if(buttonId==BUTTON_UPGRADE_CANCEL)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_BUTTON);
			ShowShopUpgrade(false);
		}else if(buttonId==BUTTON_UPGRADE_OK)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_BUTTON);
			
			// The dialog is closed before the coin check, so a shortfall replaces it with the
			// purchase panel.
			ShowShopUpgrade(false);
			// The price is read again from the current quiver level. At level 2 it charges
			// arrowPackagePrices[3], the entry the dialog text named, and at level 0 it charges
			// entry 1, as the quiver buy text shows.
			int price = Var.arrowPackagePrices[1 + GameVar.GetPartsStatus(indexParts)];
			if(GameVar.GetUserCoins()>=price)
			{
				GameVar.ShoppingBuy(2,indexParts,price);
				ShowParts(indexParts);
			}else
			{
				levelScene.ShowPurchasePanel(true);
			}
		}else if(buttonId==BUTTON_EQUIP)
		{
			// Equip acts on the item shown in the open tab. ShowBow gets false, so only the button
			// state is refreshed and the bow model is not rebuilt.
			switch(shopStatus)
			{
				case 0://bow
					if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_EQUIP);
					GameVar.SetShopEquip(0,indexBow);
					ShowBow(indexBow,false);
				break;
				case 1://arrow
					if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_EQUIP);
					// Arrows are equipped through the same ShoppingBuy call with a price of 0.
					GameVar.ShoppingBuy(1,indexArrow,0);
					ShowArrow(indexArrow);
				break;
				case 2://equip
					int status = GameVar.GetPartsStatus(indexParts);
					// Parts other than the quiver (index 0) are equipped directly, while the
					// quiver's Equip button works as its Upgrade button and opens the dialog.
					if(indexParts!=0)
					{
						if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_EQUIP);
						GameVar.ShoppingBuy(2,indexParts,0);
						ShowParts(indexParts);
					}else
					{
						// Below level 5 the next level costs arrowPackagePrices[status+1], so at
						// level 1 the text quotes entry 2.
						if(status<5)
						{
							if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_BUTTON);
							textUpgradeCoin.text = "Do you want to cost " + Var.arrowPackagePrices[status+1] + " gold to upgrade the quiver?";
							ShowShopUpgrade(true);
						}
					}
				
				break;
				case 3:
					if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_EQUIP);
					GameVar.SetShopEquip(3,indexCharacter);
					ShowCharacter(indexCharacter);
				break;
			}
		}else if(buttonId==BUTTON_BUY)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_BUTTON);

			switch(shopStatus)
			{
				case 0://bow
					// Each buy branch returns early when coins fall short, so no event or purchase
					// is recorded. Otherwise it logs the event, charges the price and then equips
					// the item.
					if(GameVar.GetUserCoins()<Var.bowPrices[indexBow])
					{
						levelScene.ShowPurchasePanel(true);
						return;
					}
					Platform.FlurryLogEvent(Var.EVNET_SHOP_BOW + indexBow);
					GameVar.ShoppingBuy(0,indexBow,Var.bowPrices[indexBow]);
					GameVar.SetShopEquip(0,indexBow);
					ShowBow(indexBow,false);
				break;
				case 1://arrows
					if(GameVar.GetUserCoins()<Var.arrowPrices[indexArrow])
					{
						levelScene.ShowPurchasePanel(true);
						return;
					}
					Platform.FlurryLogEvent(Var.EVNET_SHOP_ARROW + indexArrow);
					GameVar.ShoppingBuy(1,indexArrow,Var.arrowPrices[indexArrow]);
					// After paying, the zero-price call that the Equip button uses equips the
					// arrow at once.
					GameVar.ShoppingBuy(1,indexArrow,0);
					ShowArrow(indexArrow);
				break;
				case 2:
					if(indexParts!=0)
					{
						if(GameVar.GetUserCoins()>=Var.partsPrices[indexParts])
						{
							Platform.FlurryLogEvent(Var.EVENT_SHOP_PARTS + indexParts);
							GameVar.ShoppingBuy(2,indexParts,Var.partsPrices[indexParts]);
							GameVar.ShoppingBuy(2,indexParts,0);
							ShowParts(indexParts);
						}else
						{
							levelScene.ShowPurchasePanel(true);
						}
					}else
					{
						// Nothing is charged here; the dialog opens, and BUTTON_UPGRADE_OK does
						// the charge.
						textUpgradeCoin.text = "Do you want to cost " + Var.arrowPackagePrices[1] + " gold to buy the quiver?";
						ShowShopUpgrade(true);
					}
				break;
				case 3://characters
					if(GameVar.GetUserCoins()<Var.characterPrices[indexCharacter])
					{
						levelScene.ShowPurchasePanel(true);
						return;
					}
					Platform.FlurryLogEvent(Var.EVENT_SHOP_CHARACTER + indexCharacter);
					GameVar.ShoppingBuy(3,indexCharacter,Var.characterPrices[indexCharacter]);
					GameVar.SetShopEquip(3,indexCharacter);
					ShowCharacter(indexCharacter);
				break;
			}
			
		}else if(buttonId==7 || buttonId==8)
		{
			// Paging wraps around: from bow 0 the left button gives -1, which becomes total_guns-1
			// = 5, and from bow 5 the right button gives 6, which becomes 0.
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_CHANGE);
			// Gun Button Left and Right
			if(buttonId==7)
			{
				indexBow--;
			}else
			{
				indexBow++;
			}
			if(indexBow<0)
			{
				indexBow = total_guns-1;
			}else if(indexBow>=total_guns)
			{
				indexBow=0;
			}
			
			ShowBow(indexBow);
			
		}else if(buttonId==9 || buttonId==10)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_CHANGE);
			
			if(buttonId==9)
			{
				indexArrow--;
			}else
			{
				indexArrow++;
			}
			
			// Ten arrows, 0 to 9, wrap the same way.
			if(indexArrow<0)
			{
				indexArrow=9;
			}else if(indexArrow>=10)
			{
				indexArrow=0;
			}
			
			ShowArrow(indexArrow);
			
		}else if(buttonId==11 || buttonId==12)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_CHANGE);

			if(buttonId==11)
			{
				indexParts--;
			}else
			{
				indexParts++;
			}
			// Six parts, 0 to 5, wrap the same way.
			if(indexParts<0)
			{
				indexParts=5;
			}else if(indexParts>=6)
			{
				indexParts=0;
			}
			
			ShowParts(indexParts);
		}else if(buttonId==13 || buttonId==14)
		{
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_CHANGE);
			
			if(buttonId==13)
			{
				indexCharacter--;
			}else
			{
				indexCharacter++;
			}
			
			// Two characters: from 0 the left button gives -1, which is set to 1, and from 1 the
			// right button gives 2, which is set to 0.
			if(indexCharacter<0)
			{
				indexCharacter=1;
			}else if(indexCharacter>=2)
			{
				indexCharacter=0;
			}
			
			ShowCharacter(indexCharacter);
		}else
		if(buttonId>=0 && buttonId<4 && buttonHeaders!=null && 
				buttonId>=0 && 
				buttonId<buttonHeaders.Length)
		{
			// Only ids 0 to 3 that also exist in buttonHeaders reach this branch and select a tab.
			if(soundManager!=null)soundManager.PlaySound(SoundIds.SOUND_BUTTON);

			shopStatus = buttonId;
			
			// The chosen header shows sprite "button"+id and every other header shows
			// "button"+i+"x". The sprite and the button's normal sprite are both set so the look
			// holds across the button's state changes.
			UISprite uiSprite = buttonHeaders[buttonId].GetComponent<UISprite>();
			uiSprite.spriteName = "button" + buttonId;
			buttonHeaders[buttonId].GetComponent<UIButton>().normalSprite = "button"+buttonId;
			for(int i=0;i<buttonHeaders.Length;i++)
			{
				if(i!=buttonId)
				{
					UISprite otherSprite = buttonHeaders[i].GetComponent<UISprite>();
					otherSprite.spriteName = "button" + i + "x";
					buttonHeaders[i].GetComponent<UIButton>().normalSprite = "button"+i+"x";
				}
			}
			
			PanelShow(buttonId);
		}
	}
	
	private void OnEnable()
	{
		
		
		Debug.Log ("ShopScene OnEnable!");
		
		// The upgrade dialog always starts closed.
		panelUpgrade.gameObject.SetActiveRecursively(false);
		
		// Each pending request from GameHelper is taken once and reset to -1, so a later enable
		// does not apply it again.
		if(GameHelper.shopButtonId!=-1)
		{
			shopStatus = GameHelper.shopButtonId;
			GameHelper.shopButtonId = -1;
			
		}
		
		if(GameHelper.shopArrowIndex!=-1)
		{
			indexArrow = GameHelper.shopArrowIndex;
			GameHelper.shopArrowIndex = -1;
		}
		
		if(GameHelper.shopBowIndex!=-1)
		{
			indexBow = GameHelper.shopBowIndex;
			GameHelper.shopBowIndex = -1;
		}
		
		// Replays a header click to rebuild the panel, with the bow tab as the default.
		if(shopStatus==-1)
		{
			OnButtonClick(0);
		}else
		{
			OnButtonClick(shopStatus);
		}
		
		
		
		// The character header is hidden on every enable, after the replay, so a pending tab of 3
		// still opens that panel.
		buttonHeaders[3].SetActive(false);
	}
	 
	
	/// <summary>
	/// Hides every container and item view, then turns on only those for the given tab, so at most
	/// one tab is visible. Particles show for bows and arrows only, and the parts tab turns on no
	/// item view here.
	/// </summary>
	private void PanelShow(int panelIndex)
	{
		Debug.Log("<<<<<<<<<<<<<<<<2shop panel show: " + panelIndex);
		
		uiBowContrainer.gameObject.SetActiveRecursively(false);
		uiArrowContainer.gameObject.SetActiveRecursively(false);
		uiPartContainer.gameObject.SetActiveRecursively(false);
		uiCharacterContainer.gameObject.SetActiveRecursively(false);
		shopBowChanger.gameObject.SetActiveRecursively(false);
		shopArrowChanger.gameObject.SetActiveRecursively(false);
		shopCharacterChanger.gameObject.SetActiveRecursively(false);
		
		switch(panelIndex)
		{
			case 0:
				particleGameObject.SetActiveRecursively(true);
				uiBowContrainer.gameObject.SetActiveRecursively(true);
				shopBowChanger.gameObject.SetActiveRecursively(true);
				ShowBow(indexBow);
			break;
			case 1:
				particleGameObject.SetActiveRecursively(true);
				uiArrowContainer.gameObject.SetActiveRecursively(true);
				shopArrowChanger.gameObject.SetActiveRecursively(true);
				ShowArrow(indexArrow);
			break;
			case 2:
				particleGameObject.SetActiveRecursively(false);
				uiPartContainer.gameObject.SetActiveRecursively(true);
				ShowParts(indexParts);
			break;
			case 3:
				particleGameObject.SetActiveRecursively(false);
				uiCharacterContainer.gameObject.SetActiveRecursively(true);
				shopCharacterChanger.gameObject.SetActiveRecursively(true);
				ShowCharacter(indexCharacter);
			break;
		}
		
		// Switching tabs always closes the info text.
		textInfo.gameObject.SetActiveRecursively(false);
	}
	
	private void ShowArrow(int indexArrow)
	{
		this.indexArrow = indexArrow;
		
		shopArrowChanger.ChangeArrow(indexArrow);
		shopArrowManager.SetIndex(indexArrow);
		
 		// Arrow 0 is free and permanent, so it shows zero wind. Other arrows show their stability
 		// as a negative wind value and last one round.
 		if(indexArrow==0)
		{//free arrow
			uiArrowContainer.transform.Find("wind/textWind").GetComponent<UILabel>().text = "0";
			uiArrowContainer.transform.Find("wind/textDur").GetComponent<UILabel>().text = "[00ff00]Available: Permanent[-]";
		}else{
			uiArrowContainer.transform.Find("wind/textWind").GetComponent<UILabel>().text = "-" + Var.arrowStability[indexArrow];
			uiArrowContainer.transform.Find("wind/textDur").GetComponent<UILabel>().text = "[00ff00]Available: 1 round[-]";
		}
		
		// Arrow 0 always takes the Equip path; any other arrow shows Buy while its GameVar status
		// is 0.
		if(indexArrow!=0 && GameVar.GetArrowStatus(indexArrow)==0)
		{
			buttonBuy.SetActiveRecursively(true);
			buttonEquip.SetActiveRecursively(false);
			
			textBuyCoins.text = "" + Var.arrowPrices[indexArrow];
		}else
		{
			buttonBuy.SetActiveRecursively(false);
			buttonEquip.SetActiveRecursively(true);
			// The equipped arrow gets a disabled EQUIPPED button, and any other owned arrow gets
			// an enabled EQUIP button.
			if(GameVar.GetArrowIndex()==indexArrow)
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
				buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIPPED";
				buttonEquip.GetComponent<UIButton>().isEnabled = false;
			}else
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "btshopequip";
				buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequip";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIP";
				buttonEquip.GetComponent<UIButton>().isEnabled = true;
			}
		}
		
		
		UpdateInfoText();
	}
	
	/// <summary>
	/// isShow false skips rebuilding the bow model, as after buying or equipping the bow already on
	/// screen.
	/// </summary>
	private void ShowBow(int indexBow,bool isShow = true)
	{
		this.indexBow = indexBow;
		
		if(isShow)shopBowChanger.ChangeArrow(indexBow);
		shopBowManager.SetIndex(indexBow);
		
		// Unbought bows show Buy with their price. Bought bows show Equip, which is disabled while
		// that bow is equipped.
		if(!GameVar.GetBowsBuyStatus(indexBow))
		{
			buttonBuy.SetActiveRecursively(true);
			buttonEquip.SetActiveRecursively(false);
			
			textBuyCoins.text = "" + Var.bowPrices[indexBow];
		}else
		{
			buttonBuy.SetActiveRecursively(false);
			buttonEquip.SetActiveRecursively(true);
			if(GameVar.GetBowEquipIndex()==indexBow)
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "anniu3";
				buttonEquip.GetComponent<UIButton>().normalSprite = "anniu3";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIPPED";
				buttonEquip.GetComponent<UIButton>().isEnabled = false;
			}else
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
				buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIP";
				buttonEquip.GetComponent<UIButton>().isEnabled = true;
			}
		}
		
		
		UpdateInfoText();
		
	}
	
	
	private void ShowCharacter(int indexCharacter)
	{
		this.indexCharacter = indexCharacter;
		
		// Sets the two animation names on the character model shown, and hides its parts when it
		// carries a PlayerPartHider.
		GameObject characterGameObject = shopCharacterChanger.ChangeArrow(indexCharacter);
		
		characterGameObject.GetComponent<LoopAnimation>().SetAnimationNames("zhanshiposs","zhanshihuxi");
		if(characterGameObject!=null)
		{
			PlayerPartHider playerPartHider = characterGameObject.GetComponent<PlayerPartHider>();
			if(playerPartHider!=null)
			{
				playerPartHider.HideParts();
			}
		}
		
		shopCharacterManager.SetIndex(indexCharacter);
		
		// Makes the same Buy/Equip choice as for bows, from the character's bought state and the
		// equipped index.
		if(!GameVar.GetCharacterStatus(indexCharacter))
		{
			buttonBuy.SetActiveRecursively(true);
			buttonEquip.SetActiveRecursively(false);
			
			textBuyCoins.text = "" + Var.characterPrices[indexCharacter];
		}else
		{
			buttonBuy.SetActiveRecursively(false);
			buttonEquip.SetActiveRecursively(true);
			if(GameVar.GetCharacterIndex()==indexCharacter)
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
				buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIPPED";
				buttonEquip.GetComponent<UIButton>().isEnabled = false;
			}else
			{
				buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
				buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIP";
				buttonEquip.GetComponent<UIButton>().isEnabled = true;
			}
		}
		
		UpdateInfoText();
	}
	
	/// <summary>
	/// Hiding calls PanelShow for the open tab, which restores that tab's item view and particles.
	/// </summary>
	private void ShowInfo(bool visible)
	{
		if(visible)
		{
			textInfo.gameObject.SetActiveRecursively(true);
			particleGameObject.SetActiveRecursively(false);
			shopBowChanger.gameObject.SetActiveRecursively(false);
			shopArrowChanger.gameObject.SetActiveRecursively(false);
			shopCharacterChanger.gameObject.SetActiveRecursively(false);
			shopPartChanger.gameObject.SetActiveRecursively(false);
		}else
		{
			PanelShow(shopStatus);
		}
		
	}
	
	private void ShowParts(int indexParts)
	{
		this.indexParts = indexParts;
		int partStatus = GameVar.GetPartsStatus(indexParts);
		
		shopPartManager.SetIndex(indexParts);
		shopPartChanger.ShowPart(indexParts,partStatus);
		
		// Both buttons are hidden first, and at most one is turned back on below.
		buttonBuy.SetActiveRecursively(false);
		buttonEquip.SetActiveRecursively(false);
		
		
		// The tip object shows for parts 1 and 2 only.
		if(indexParts==1 || indexParts==2)
		{
			uiPartContainer.transform.Find("tip").gameObject.active = true;
		}else
		{
			uiPartContainer.transform.Find("tip").gameObject.active = false;
		}
		
		// Part 0 is the levelled quiver. Status 0 means not bought and shows Buy at entry 1,
		// levels 1 to 4 show an enabled UPGRADE, and 5 or more shows a disabled MAX. The level
		// text stays hidden until the quiver is bought.
		if(indexParts==0)
		{
			arrowPackageLevelText.text = "Lv." + partStatus;
			if(partStatus==0)
			{
				arrowPackageLevelText.gameObject.SetActiveRecursively(false);
				buttonBuy.SetActiveRecursively(true);
				textBuyCoins.text = "" + Var.arrowPackagePrices[1];
			}else if(partStatus<5)
			{
				arrowPackageLevelText.gameObject.SetActiveRecursively(true);
				buttonEquip.SetActiveRecursively(true);
				buttonEquip.GetComponent<UISprite>().spriteName = "btshopequip";
				buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequip";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "UPGRADE";
				buttonEquip.GetComponent<UIButton>().isEnabled = true;
			}else
			{
				arrowPackageLevelText.gameObject.SetActiveRecursively(true);
				buttonEquip.SetActiveRecursively(true);
				buttonEquip.GetComponent<UISprite>().spriteName = "btshopequipx";
				buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequipx";
				buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "MAX";
				buttonEquip.GetComponent<UIButton>().isEnabled = false;
			}
		}else
		{
			arrowPackageLevelText.gameObject.SetActiveRecursively(false);
			// For other parts, status 0 means not bought and 1 means owned, and any higher value
			// shows as equipped with a disabled button.
			switch(partStatus)
			{
				case 0:
					buttonBuy.SetActiveRecursively(true);
					textBuyCoins.text = "" + Var.partsPrices[indexParts];
				break;
				case 1:
					buttonEquip.SetActiveRecursively(true);
					buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
					buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
					buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIP";
					buttonEquip.GetComponent<UIButton>().isEnabled = true;
				break;
				default:
					buttonEquip.SetActiveRecursively(true);
					buttonEquip.GetComponent<UIButton>().normalSprite = "anniu1";
					buttonEquip.GetComponent<UISprite>().spriteName = "anniu1";
					buttonEquip.transform.FindChild("label").GetComponent<UILabel>().text = "EQUIPPED";
					buttonEquip.GetComponent<UIButton>().isEnabled = false;
				break;
			}
		}
		UpdateInfoText();
	}
	
	
	/// <summary>
	/// Showing activates the panel directly, while hiding goes through GameHelper.DismissDialog.
	/// </summary>
	private void ShowShopUpgrade(bool visible)
	{
		if(visible)
		{
			panelUpgrade.gameObject.SetActiveRecursively(true);
		}else
		{
			GameHelper.DismissDialog(panelUpgrade);
		}
	}
	
	
	/// <summary>
	/// Picks the description for the open tab's current item; with no tab open (-1) the text
	/// becomes empty.
	/// </summary>
	private void UpdateInfoText()
	{
		string info = string.Empty;
		switch(shopStatus)
		{
		case 0://bow
			info = Var.bowDesp[indexBow];
			break;
		case 1://arrow
			info = Var.arrowDesp[indexArrow];
			break;
		case 2://part
			info = Var.partDesp[indexParts];
			break;
		case 3://character
			info = Var.characterDesp[indexCharacter];
			break;
		}
		
		// The tables store line breaks as a backslash followed by n, and these are turned into
		// real newlines here.
		textInfo.text = info.Replace("\\n","\n");
	}
}
