/*
 * A nested status wrapper holding one int in field 1; when absent, it reads 0.
 */
namespace zenradex
{
	public class CCStatus : ProtoMessage<CCStatus>
	{
		public int Status { get { return I(1); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(int v) { return Set(1, v); }
		}
	}
}
