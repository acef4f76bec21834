/*
 * An answer that carries nothing but the nested status in field 1.
 */
namespace zenradex
{
	public class CCXResponse : ProtoMessage<CCXResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
		}
	}
}
