/*
 * A rank lookup request with a user id and a query id, both strings, in fields 1 and 2.
 */
namespace zenradex
{
	public class CCPVPRankByIdRequest : ProtoMessage<CCPVPRankByIdRequest>
	{
		public string UserId { get { return S(1); } }
		public string QueryId { get { return S(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetQueryId(string v) { return Set(2, v); }
		}
	}
}
