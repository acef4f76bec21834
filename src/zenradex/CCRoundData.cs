/*
 * Per-round data of an int type and five floats, each float carried as a fixed32 word. It travels
 * nested in match, turn-change and shoot answers, and an absent one reads as all zeros.
 */
namespace zenradex
{
	public class CCRoundData : ProtoMessage<CCRoundData>
	{
		public int Type { get { return I(1); } }
		public float Posx { get { return F(2); } }
		public float Posy { get { return F(3); } }
		public float Posz { get { return F(4); } }
		public float Speedx { get { return F(5); } }
		public float WindSpeed { get { return F(6); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetType(int v) { return Set(1, v); }
			public Builder SetPosx(float v) { return Set(2, v); }
			public Builder SetPosy(float v) { return Set(3, v); }
			public Builder SetPosz(float v) { return Set(4, v); }
			public Builder SetSpeedx(float v) { return Set(5, v); }
			public Builder SetWindSpeed(float v) { return Set(6, v); }
		}
	}
}
