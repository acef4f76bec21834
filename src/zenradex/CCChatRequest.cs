/*
 * A chat request holding a user id, an int chat id and a message string as fields 1 to 3; each
 * Builder setter writes the number its getter reads.
 */
namespace zenradex
{
	public class CCChatRequest : ProtoMessage<CCChatRequest>
	{
		public string UserId { get { return S(1); } }
		public int ChatId { get { return I(2); } }
		public string Message { get { return S(3); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetChatId(int v) { return Set(2, v); }
			public Builder SetMessage(string v) { return Set(3, v); }
		}
	}
}
