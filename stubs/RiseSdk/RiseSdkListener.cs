// Stand-in for the ad/billing SDK's RiseSdkListener: the events the SDK answers through.
using System;

public class RiseSdkListener
{
	/// <summary>(result code as (int)RResult, billing id)</summary>
	public static event Action<int, int> OnPaymentEvent;

	/// <summary>(ad watched, reward id)</summary>
	public static event Action<bool, int> OnRewardAdEvent;

	internal static void Payment(int result, int billingId)
	{
		if (OnPaymentEvent != null) OnPaymentEvent(result, billingId);
	}

	internal static void RewardAd(bool success, int rewardId)
	{
		if (OnRewardAdEvent != null) OnRewardAdEvent(success, rewardId);
	}
}
