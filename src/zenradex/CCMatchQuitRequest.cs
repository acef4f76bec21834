/*
 * A match-quit request with a user id in field 1 and an int contest type in field 2.
 */
namespace zenradex
{
	public class CCMatchQuitRequest : ProtoMessage<CCMatchQuitRequest>
	{
		public string UserId { get { return S(1); } }
		public int ContestType { get { return I(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetContestType(int v) { return Set(2, v); }
		}
	}
}
