/*
 * A match request of a user id and two ints, contest type and bow index, in fields 1 to 3.
 */
namespace zenradex
{
	public class CCMatchRequest : ProtoMessage<CCMatchRequest>
	{
		public string UserId { get { return S(1); } }
		public int ContestType { get { return I(2); } }
		public int BowIndex { get { return I(3); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetContestType(int v) { return Set(2, v); }
			public Builder SetBowIndex(int v) { return Set(3, v); }
		}
	}
}
