/*
 * A player record of strings, 64-bit counters, ints and flags in fields 1 to 15. It also has one
 * process-wide opponent slot that CCMatchResponse.ParseFrom fills and GetOpponent reads.
 */
namespace zenradex
{
	public class CCPlayer : ProtoMessage<CCPlayer>
	{
		public string UserId { get { return S(1); } }
		public string UserName { get { return S(2); } }
		/// <summary>
		/// The long fields are read back by casting the stored ulong, so a negative value written
		/// through Set returns unchanged.
		/// </summary>
		public long ExpTotal { get { return L(3); } }
		public long Coin { get { return L(4); } }
		public int Wins { get { return I(5); } }
		public int TotalGame { get { return I(6); } }
		public int IconIndex { get { return I(7); } }
		public int BowIndex { get { return I(8); } }
		public bool IsRobot { get { return B(9); } }
		public long LastCollectTime { get { return L(10); } }
		public long TotalAward { get { return L(11); } }
		public int WinsStreak { get { return I(12); } }
		public int MaxWinsStreak { get { return I(13); } }
		public string Tasks { get { return S(14); } }
		/// <summary>
		/// Has reports presence, not content: a field set to an empty string still counts, since
		/// Set removes a field only when given null.
		/// </summary>
		public bool HasTasks { get { return Has(14); } }
		public string RingCount { get { return S(15); } }
		public bool HasRingCount { get { return Has(15); } }

		/// <summary>
		/// One value for the whole process; CCMatchResponse.ParseFrom sets it whenever the parsed
		/// answer carries field 3.
		/// </summary>
		internal static CCPlayer opponent;

		/// <summary>
		/// The opponent of the last match answer, or an empty player when there is none.
		/// </summary>
		public static CCPlayer GetOpponent()
		{
			// When no opponent is stored, each call builds a fresh empty player whose getters give
			// 0, false or empty strings, so callers never get null here.
			return opponent ?? new CCPlayer();
		}

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetUserId(string v) { return Set(1, v); }
			public Builder SetUserName(string v) { return Set(2, v); }
			public Builder SetExpTotal(long v) { return Set(3, v); }
			public Builder SetCoin(long v) { return Set(4, v); }
			public Builder SetWins(int v) { return Set(5, v); }
			public Builder SetTotalGame(int v) { return Set(6, v); }
			public Builder SetIconIndex(int v) { return Set(7, v); }
			public Builder SetBowIndex(int v) { return Set(8, v); }
			public Builder SetIsRobot(bool v) { return Set(9, v); }
			public Builder SetLastCollectTime(long v) { return Set(10, v); }
			public Builder SetTotalAward(long v) { return Set(11, v); }
			public Builder SetWinsStreak(int v) { return Set(12, v); }
			public Builder SetMaxWinsStreak(int v) { return Set(13, v); }
			public Builder SetTasks(string v) { return Set(14, v); }
			public Builder SetRingCount(string v) { return Set(15, v); }
		}
	}
}
