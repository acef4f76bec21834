/*
 * A rank answer with a nested status, a user id string and an int rank; a missing rank reads as 0,
 * the same as a sent 0.
 */
namespace zenradex
{
	public class CCPVPRankByIdResponse : ProtoMessage<CCPVPRankByIdResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public string UserId { get { return S(2); } }
		public int Rank { get { return I(3); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetUserId(string v) { return Set(2, v); }
			public Builder SetRank(int v) { return Set(3, v); }
		}
	}
}
