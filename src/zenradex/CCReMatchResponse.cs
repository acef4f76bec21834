/*
 * A rematch answer of a nested status in field 1 and a user id string in field 2.
 */
namespace zenradex
{
	public class CCReMatchResponse : ProtoMessage<CCReMatchResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public string UserId { get { return S(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetUserId(string v) { return Set(2, v); }
		}
	}
}
