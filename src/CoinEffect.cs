/*
 * Animates a coin counter label and flying coin sprites. Init sets the amount, duration, direction
 * and the two anchor points. Each frame Update rolls the label toward or away from the total and
 * spawns a coin round every 0.15 s, up to maxCoinCount rounds. Each coin removes itself when its
 * fade ends.
 */
using UnityEngine;

public class CoinEffect : MonoBehaviour {
	
	
	public GameObject coinPrefab;
	
	private UILabel textCoin;
	
	private float time;
	public int maxCoinCount = 8;
	private int coinCount = 0;
	
	private int moneyCount = 0;
	private int moneyCountTotal = 10000;
	public float timeCoinLast = 2.1f;
	private float totalTime = 0;
	private Transform transformUpper, transformLower;
	
	private bool isAdding = true;
	private bool isShowUpper;
	private bool isShowLower;
	
	
	void Awake() {
		textCoin = transform.Find("Label").GetComponent<UILabel>();
	}
	
	public void DisposeCoinX() {
		// Called when a coin's alpha tween finishes; UITweener.current is that tween, so only the
		// finished coin is destroyed.
		Destroy(UITweener.current.gameObject);
	}
	
	public void Init (bool isDismissSelf, int moneyTotal, float time, bool isAdding,
				Transform transformUpper, Transform transformLower, bool isShowUpper = true, bool isShowLower = true) {

		this.moneyCountTotal = moneyTotal;
		this.timeCoinLast = time;
		this.isAdding = isAdding;
		this.transformUpper = transformUpper;
		this.transformLower = transformLower;
		this.isShowLower = isShowLower;
		this.isShowUpper = isShowUpper;
		
		// Init resets only the counter clock; the coin spawn counters are reset in OnEnable.
		totalTime = 0;
	}
	void OnEnable() {
		
		coinCount = 0;
		time = 0;
		
	}
	
	void ShowCoinX (bool upper) {
		GameObject coin = Instantiate(coinPrefab) as GameObject;
		coin.transform.parent = transform;
		coin.transform.rotation = Quaternion.identity;
		coin.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		
		TweenPosition tweenPos = coin.GetComponent<TweenPosition>();
		tweenPos.enabled = true;
		if (isAdding) {
			// When adding, coins fly from an anchor to 50 units left of this object; when not
			// adding, they fly the other way.
			tweenPos.from = upper ? transformUpper.localPosition : transformLower.localPosition;
			tweenPos.to = transform.localPosition - new Vector3(50, 0, 0);
		}
		else {
			tweenPos.to = upper ? transformUpper.localPosition : transformLower.localPosition;
			tweenPos.from = transform.localPosition - new Vector3(50, 0, 0);
		}
		tweenPos.duration = 0.5f;
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
		
		TweenAlpha tweenAlpha = coin.GetComponent<TweenAlpha>();
		tweenAlpha.enabled = true;
		tweenAlpha.duration = 0.1f;
		// The fade starts at 0.4 s and lasts 0.1 s, so it ends as the 0.5 s move ends.
		tweenAlpha.delay = 0.4f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		
		tweenAlpha.AddOnFinished(DisposeCoinX);
		
		return;
	}
	
	void Update () {
		totalTime += Time.deltaTime;
		// The counter finishes 0.5 s before timeCoinLast. For example, with 10000 and 2.1 s, at
		// 0.8 s the ratio is 0.5, so the label reads 5000 either way.
		float ratio = totalTime / (timeCoinLast - 0.5f);

		moneyCount = (int) (moneyCountTotal * Mathf.Clamp01(ratio));
		if (!isAdding) {
			moneyCount = moneyCountTotal - moneyCount;
		}
		textCoin.text = " " + moneyCount;
		time -= Time.deltaTime;
		// After OnEnable time is 0, so the first frame spawns at once. Each round spawns up to two
		// coins, one per shown anchor.
		if (time < 0 && coinCount < maxCoinCount) {
			time = 0.15f;
			coinCount ++;
			if (isShowUpper) {
				ShowCoinX(true);
			}
			if (isShowLower) {
				ShowCoinX(false);
			}
			
		}
	}
}
