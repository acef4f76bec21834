/*
 * A login request of a user id, a ring count sent as a string rather than a number, an int type
 * and an int day count in fields 1 to 4.
 */
namespace zenradex
{
	public class CCLoginRequest : ProtoMessage<CCLoginRequest>
	{
		public string UserId { get { return S(1); } }
		public string RingCount { get { return S(2); } }
		public int Type { get { return I(3); } }
		public int LoginDays { get { return I(4); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetRingCount(string v) { return Set(2, v); }
			public Builder SetType(int v) { return Set(3, v); }
			public Builder SetLoginDays(int v) { return Set(4, v); }
		}
	}
}
