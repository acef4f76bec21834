// Stand-in for the ad/billing SDK's RResult: the result codes of a payment.
public enum RResult
{
	SUCCESS,
	FAIL,
	CANCEL
}
