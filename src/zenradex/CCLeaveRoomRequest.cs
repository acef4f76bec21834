/*
 * A leave request with a user id in field 1 and an int type in field 2; an unset type reads as 0.
 */
namespace zenradex
{
	public class CCLeaveRoomRequest : ProtoMessage<CCLeaveRoomRequest>
	{
		public string UserId { get { return S(1); } }
		public int Type { get { return I(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetType(int v) { return Set(2, v); }
		}
	}
}
