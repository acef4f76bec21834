/*
 * A request holding only a user id string in field 1.
 */
namespace zenradex
{
	public class CCHeartbeatRequest : ProtoMessage<CCHeartbeatRequest>
	{
		public string UserId { get { return S(1); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
		}
	}
}
