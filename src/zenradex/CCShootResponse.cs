/*
 * A shoot answer laid out like CCExchangeTurnResponse, except that an int score takes field 5 and
 * pushes the two score strings to fields 6 and 7.
 */
namespace zenradex
{
	public class CCShootResponse : ProtoMessage<CCShootResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public bool IsTurn { get { return B(2); } }
		public int Round { get { return I(3); } }
		public CCRoundData Data { get { return M<CCRoundData>(4); } }
		/// <summary>
		/// Data always returns a round, which is empty when field 4 is absent, so this flag is the
		/// only way to tell a sent round from none.
		/// </summary>
		public bool HasData { get { return Has(4); } }
		public int Score { get { return I(5); } }
		public string ScoreA { get { return S(6); } }
		public string ScoreB { get { return S(7); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetIsTurn(bool v) { return Set(2, v); }
			public Builder SetRound(int v) { return Set(3, v); }
			public Builder SetData(CCRoundData v) { return Set(4, v); }
			public Builder SetScore(int v) { return Set(5, v); }
			public Builder SetScoreA(string v) { return Set(6, v); }
			public Builder SetScoreB(string v) { return Set(7, v); }
		}
	}
}
