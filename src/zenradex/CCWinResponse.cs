/*
 * A game-result answer of a nested status and player, three ints (CoinAdd, ExprAdd, GameResult)
 * and two score strings in fields 6 and 7. It has no presence flags, so an absent int can't be
 * told from 0.
 */
namespace zenradex
{
	public class CCWinResponse : ProtoMessage<CCWinResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public CCPlayer Player { get { return M<CCPlayer>(2); } }
		public int CoinAdd { get { return I(3); } }
		public int ExprAdd { get { return I(4); } }
		public int GameResult { get { return I(5); } }
		public string ScoreA { get { return S(6); } }
		public string ScoreB { get { return S(7); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetPlayer(CCPlayer v) { return Set(2, v); }
			public Builder SetCoinAdd(int v) { return Set(3, v); }
			public Builder SetExprAdd(int v) { return Set(4, v); }
			public Builder SetGameResult(int v) { return Set(5, v); }
			public Builder SetScoreA(string v) { return Set(6, v); }
			public Builder SetScoreB(string v) { return Set(7, v); }
		}
	}
}
