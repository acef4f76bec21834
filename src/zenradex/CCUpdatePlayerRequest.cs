/*
 * An update request of a user id string and an int index in fields 1 and 2.
 */
namespace zenradex
{
	public class CCUpdatePlayerRequest : ProtoMessage<CCUpdatePlayerRequest>
	{
		public string UserId { get { return S(1); } }
		public int Index { get { return I(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetIndex(int v) { return Set(2, v); }
		}
	}
}
