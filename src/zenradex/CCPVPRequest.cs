/*
 * A shot request of a user id, three ints and three floats in fields 1 to 7.
 */
namespace zenradex
{
	public class CCPVPRequest : ProtoMessage<CCPVPRequest>
	{
		public string UserId { get { return S(1); } }
		public int Type { get { return I(2); } }
		public int Round { get { return I(3); } }
		public int ArrowIndex { get { return I(4); } }
		/// <summary>
		/// The floats travel as fixed32 words holding their IEEE bits, so 1.0f goes as 0x3F800000
		/// and reads back exactly; an unset one reads 0.
		/// </summary>
		public float AimPx { get { return F(5); } }
		public float AimPy { get { return F(6); } }
		public float AimPz { get { return F(7); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetType(int v) { return Set(2, v); }
			public Builder SetRound(int v) { return Set(3, v); }
			public Builder SetArrowIndex(int v) { return Set(4, v); }
			public Builder SetAimPx(float v) { return Set(5, v); }
			public Builder SetAimPy(float v) { return Set(6, v); }
			public Builder SetAimPz(float v) { return Set(7, v); }
		}
	}
}
