/*
 * An update answer with a nested status and an optional nested player. HasPlayer checks the
 * player's presence, because Player never returns null.
 */
namespace zenradex
{
	public class CCUpdatePlayerResponse : ProtoMessage<CCUpdatePlayerResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public CCPlayer Player { get { return M<CCPlayer>(2); } }
		public bool HasPlayer { get { return Has(2); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetPlayer(CCPlayer v) { return Set(2, v); }
		}
	}
}
