/*
 * One map entry of five int fields, sent nested inside a login answer's repeated field 6. Each int
 * is a varint, so a negative value costs ten bytes on the wire.
 */
namespace zenradex
{
	public class CCMap : ProtoMessage<CCMap>
	{
		public int ContestType { get { return I(1); } }
		public int EntryFee { get { return I(2); } }
		public int Reward { get { return I(3); } }
		public int Distance { get { return I(4); } }
		public int OnlinePlayerCount { get { return I(5); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetContestType(int v) { return Set(1, v); }
			public Builder SetEntryFee(int v) { return Set(2, v); }
			public Builder SetReward(int v) { return Set(3, v); }
			public Builder SetDistance(int v) { return Set(4, v); }
			public Builder SetOnlinePlayerCount(int v) { return Set(5, v); }
		}
	}
}
