/*
 * A request holding a user id and an accept flag; getters and builder setters use the same
 * numbers, 1 and 2, for them.
 */
namespace zenradex
{
	public class CCAcceptRequest : ProtoMessage<CCAcceptRequest>
	{
		public string UserId { get { return S(1); } }
		public bool IsAccept { get { return B(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetIsAccept(bool v) { return Set(2, v); }
		}
	}
}
