/*
 * Runs the coin-purchase dialog. Awake gives the close button id 100 and each coin button its
 * array index, fills each button's labels from the Var arrays at that index, and subscribes to
 * payment results. A coin click asks RiseSdk to pay for that index. A SUCCESS result adds
 * Var.coinCount[billId] coins, so bill ids are expected to equal button indexes.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour, OnButtonClickListener {
	
	public GameObject[] buttonCoins;
	public GameObject	buttonClose;

	public SoundManager soundManager;
	
	void  Awake()
	{
		if(buttonClose != null)
		{
			// Id 100 lies outside the coin indexes, which lets OnButtonClick tell the close button
			// apart.
			GameHelper.InitButtonClickListener(buttonClose, 100, this);
		}
		
		// Every Var array used below needs at least buttonCoins.Length entries.
		for (int i=0; i<buttonCoins.Length; i++)
		{
			GameHelper.InitButtonClickListener(buttonCoins[i].transform.Find("Sprite").gameObject, i, this);

			buttonCoins[i].transform.Find("Sprite/money").GetComponent<UILabel>().text = Var.coinStrings[i];
			UILabel desp = buttonCoins[i].transform.Find("desp").GetComponent<UILabel>();
			desp.text = "" + Var.coinDesp[i];
			desp.MakePixelPerfect();
			// After MakePixelPerfect resizes the label, x is reset to 0 and y and z are kept.
			desp.transform.localPosition = new Vector3(0, desp.transform.localPosition.y, desp.transform.localPosition.z);
			buttonCoins[i].transform.Find("coin").GetComponent<UILabel>().text = "X" + Var.coinCount[i];
			
			buttonCoins[i].transform.Find("adfree").gameObject.SetActiveRecursively(false);
		}
		
		{
			// The static event is unsubscribed before subscribing, so running Awake again does not
			// add a second handler.
			RiseSdkListener.OnPaymentEvent -= OnPaymentResult; RiseSdkListener.OnPaymentEvent += OnPaymentResult;
		}
		
		HomeKey.handAd = true;
	}
	
	public void OnButtonClick(int buttonId)
	{
		if (soundManager != null)
		{
			soundManager.PlaySound(SoundIds.SOUND_BUTTON);
		}
		
		if(buttonId == 100)
		{
			GameHelper.DismissDialog(gameObject);
		}
		else
		{
			if (GameHelper.DEBUG_PURCHASE)
			{
				// With DEBUG_PURCHASE on, the coins are saved immediately and Pay is still
				// requested afterwards.
				GameVar.SaveCoins(Var.coinCount[buttonId]);
			}
			
			{
				RiseSdk.Instance.Pay(buttonId);
			}
			
			HomeKey.handAd = true;
		}
	}
	
	void OnPaymentResult(int resultCode, int billId)
	{
		switch (resultCode)
		{
        case (int)RResult.SUCCESS:      // 成功
        {
            // billId indexes coinCount directly; FAIL and CANCEL change nothing.
            GameVar.SaveCoins(Var.coinCount[billId]);
            break;
        }
        case (int)RResult.FAIL:         // 失败
        {
            break;
        }
        case (int)RResult.CANCEL:       // 取消
        {
            break;
        }
        }
	}
	
	void OnEnable()
	{
		buttonCoins[0].transform.Find("adfree").gameObject.SetActiveRecursively(false);
		for (int i=0; i<buttonCoins.Length; i++)
		{
			buttonCoins[i].transform.Find("adfree").gameObject.SetActiveRecursively(false);
		}
	}
}
