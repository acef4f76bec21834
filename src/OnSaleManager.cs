/*
 * Drives a half-price offer panel for one bow. Opening the panel reads the offered bow and price,
 * and Update counts down the offer time and closes the panel when it runs out. The buttons close
 * the panel, buy the bow or equip it. A purchase raises the offer buy count, which the login
 * response handler checks before accepting a new offer, and hides the menu's offer button.
 */
using UnityEngine;

public class OnSaleManager : MonoBehaviour , OnButtonClickListener {
    public ArrowTypeChanger arrowTypeChanger;
	public GameObject bow3d;
	public GameObject buttonClose;
	public GameObject buttonBuy;
	public GameObject buttonEquip;
	public UILabel textTimeLeft;
	public UILabel textCoinCost;
	public UILabel textCoinBefore;
	public MenuScene menuScene;

	private int coinCount = 0;
    private DialogDismissListener dialogDismissListener;

	/// <summary>
	/// Set from the stored offer in OnEnable and used as an index into Var.bowPrices.
	/// </summary>
	private int bowIndex;

	void Awake() {
		dialogDismissListener = GetComponent<DialogDismissListener>();
		// Button ids 0, 1 and 2 are the ones OnButtonClick tells apart as close, buy and equip.
		GameHelper.InitButtonClickListener(buttonClose, 0, this);
		GameHelper.InitButtonClickListener(buttonBuy, 1, this);
		GameHelper.InitButtonClickListener(buttonEquip, 2, this);
	}

	private void ButtonEquipStatus() {
		// Owned bows show equip and unowned bows show buy. An owned bow that is already equipped
		// gets the disabled equipped sprite.
		if (GameVar.GetBowsBuyStatus(bowIndex)) {
			buttonEquip.SetActiveRecursively(true);
			buttonBuy.SetActiveRecursively(false);
			if (GameVar.GetBowEquipIndex() == bowIndex) {
				buttonEquip.GetComponent<UISprite>().spriteName = "btshopequipx";
				buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequipx";
				buttonEquip.GetComponent<UIButton>().isEnabled = false;
			} else {
				buttonEquip.GetComponent<UISprite>().spriteName = "btshopequip";
				buttonEquip.GetComponent<UIButton>().normalSprite = "btshopequip";
				buttonEquip.GetComponent<UIButton>().isEnabled = true;
			}
		} else {
			buttonEquip.SetActiveRecursively(false);
			buttonBuy.SetActiveRecursively(true);
		}
	}

    public void OnButtonClick(int buttonId) {
		if (buttonId == 0) {
			Show(false);
		} else if (buttonId == 1) {
			// With too few coins, this panel closes and menu panel 2 opens instead of buying.
			if (GameVar.GetUserCoins() < coinCount) {
				Show(false);
				menuScene.ShowPanel(2, true);
            } else {
				// Buys at the discounted coinCount, then equips the bow and sets several equipment
				// entries. The arrow package entry is set only if its parts status is below 1.
				GameVar.ShoppingBuy(0, bowIndex, coinCount);
				GameVar.SetShopEquip(0, bowIndex);

                GameVar.SetEquipStatus(1, 4, 1);
                if (GameVar.GetPartsStatus(Var.EQUIP_ARROW_PACKAGE_INDEX) < 1) {
                    GameVar.SetEquipStatus(2, Var.EQUIP_ARROW_PACKAGE_INDEX, 1);
                }
                GameVar.SetEquipStatus(2, Var.EQUIP_NAVIGATOR_INDEX, 1);
                GameVar.SetEquipStatus(2, Var.EQUIP_STABILITY_INDEX, 1);
				// Counting the purchase lets the next login accept a new offer.
				GameVar.SetOnSaleBuyCount(GameVar.GetOnSaleBuyCount() + 1);
				ButtonEquipStatus();
				menuScene.ShowButtonOnSale(false);
			}
		} else if (buttonId == 2) {
			GameVar.SetShopEquip(0, bowIndex);
			ButtonEquipStatus();
		}
	}

    void OnEnable() {
        bowIndex = GameVar.GetOnSaleBowIndex();
        // Half the list price with integer division; for example, 3001 becomes 1500.
        coinCount = Var.bowPrices[bowIndex] / 2;
        textCoinCost.text = "" + coinCount;
        textCoinBefore.text = "" + Var.bowPrices[bowIndex];
    }

	public void OnFinished() {
        // The 3D bow is shown only if the panel is still open and not being dismissed, so a late
        // call after closing does not bring it back.
        if (gameObject.active && !dialogDismissListener.IsDismissing()) {
            bow3d.SetActiveRecursively(true);
            arrowTypeChanger.gameObject.SetActiveRecursively(true);
            arrowTypeChanger.ChangeArrow(bowIndex, true);
		}
	}

	public void Show(bool visible) {
		if (visible) {
			gameObject.SetActiveRecursively(true);
			ButtonEquipStatus();
		} else {
			GameHelper.DismissDialog(gameObject);
			bow3d.SetActiveRecursively(false);
			arrowTypeChanger.gameObject.SetActiveRecursively(false);
		}
	}

	// Update is called once per frame
	void Update () {
		long millis = GameVar.GetTimeOnSaleLeft();
		// A negative time left closes the panel; otherwise the remaining time is refreshed every
		// frame.
		if (millis < 0) {
			Show(false);
		} else {
			textTimeLeft.text = Utils.FormatTimeLong(millis);
		}
	}
}
