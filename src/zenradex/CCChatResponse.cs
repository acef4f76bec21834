/*
 * A chat answer with a nested status in field 1, which moves the user id, chat id and message to
 * fields 2 to 4.
 */
namespace zenradex
{
	public class CCChatResponse : ProtoMessage<CCChatResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public string UserId { get { return S(2); } }
		public int ChatId { get { return I(3); } }
		public string Message { get { return S(4); } }
		/// <summary>
		/// Tells an absent message from an empty one, since Message gives an empty string for both.
		/// </summary>
		public bool HasMessage { get { return Has(4); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetUserId(string v) { return Set(2, v); }
			public Builder SetChatId(int v) { return Set(3, v); }
			public Builder SetMessage(string v) { return Set(4, v); }
		}
	}
}
