/*
 * A rematch request with a user id in field 1 and an OppoId string in field 2.
 */
namespace zenradex
{
	public class CCReMatchRequest : ProtoMessage<CCReMatchRequest>
	{
		public string UserId { get { return S(1); } }
		public string OppoId { get { return S(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetOppoId(string v) { return Set(2, v); }
		}
	}
}
