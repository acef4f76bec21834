// Stand-in for the ad/billing SDK's RiseSdk: ads are only printed; a reward ad counts as watched;
// every payment answers unpaid (RResult.FAIL) - nothing is ever bought here.
using UnityEngine;

public class RiseSdk
{
	static RiseSdk mInstance;

	public static RiseSdk Instance
	{
		get
		{
			if (mInstance == null) mInstance = new RiseSdk();
			return mInstance;
		}
	}

	public void Init()
	{
		Debug.Log("[ads] Init");
	}

	public void ShowAd(string tag)
	{
		Debug.Log("[ads] ShowAd " + tag);
	}

	public void ShowRewardAd(int rewardId)
	{
		Debug.Log("[ads] ShowRewardAd " + rewardId);
		RiseSdkListener.RewardAd(true, rewardId);
	}

	public void Pay(int billingId)
	{
		Debug.Log("[billing] Pay " + billingId + ": unpaid");
		RiseSdkListener.Payment((int)RResult.FAIL, billingId);
	}

	public void OnExit()
	{
		Debug.Log("[ads] OnExit");
		Application.Quit();
	}
}
