/*
 * A leave answer with a nested status, the type as an int, a nested CCPlayer and two int
 * increments. Absent numbers read as 0, and absent nested messages read as empty ones.
 */
namespace zenradex
{
	public class CCLeaveRoomResponse : ProtoMessage<CCLeaveRoomResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public int Type { get { return I(2); } }
		public CCPlayer Player { get { return M<CCPlayer>(3); } }
		public int CoinAdd { get { return I(4); } }
		public int ExprAdd { get { return I(5); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetType(int v) { return Set(2, v); }
			public Builder SetPlayer(CCPlayer v) { return Set(3, v); }
			public Builder SetCoinAdd(int v) { return Set(4, v); }
			public Builder SetExprAdd(int v) { return Set(5, v); }
		}
	}
}
