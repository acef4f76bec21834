/*
 * A match answer holding a nested opponent and a repeated list of round data. Its own ParseFrom
 * stores the opponent in CCPlayer's shared field, so CCPlayer.GetOpponent can return it later.
 */
using System.Collections.Generic;

namespace zenradex
{
	public class CCMatchResponse : ProtoMessage<CCMatchResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public bool IsNewGame { get { return B(2); } }
		public CCPlayer Opponent { get { return M<CCPlayer>(3); } }
		public bool HasOpponent { get { return Has(3); } }
		public bool IsTurn { get { return B(4); } }
		public int Round { get { return I(5); } }
		public IList<CCRoundData> DataList { get { return R<CCRoundData>(6); } }

		/// <summary>
		/// Parses the answer and keeps its opponent as the current one (CCPlayer.GetOpponent).
		/// </summary>
		public static new CCMatchResponse ParseFrom(byte[] data)
		{
			// Calls the base parser explicitly, because this static hides it with new; code that
			// calls ProtoMessage<CCMatchResponse>.ParseFrom directly skips the opponent capture.
			CCMatchResponse r = ProtoMessage<CCMatchResponse>.ParseFrom(data);
			// Without field 3, the earlier opponent stays in place rather than being cleared.
			if (r.HasOpponent)
				CCPlayer.opponent = r.Opponent;
			return r;
		}

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetIsNewGame(bool v) { return Set(2, v); }
			public Builder SetOpponent(CCPlayer v) { return Set(3, v); }
			public Builder SetIsTurn(bool v) { return Set(4, v); }
			public Builder SetRound(int v) { return Set(5, v); }
			public Builder AddData(CCRoundData v) { return Add(6, v); }
		}
	}
}
