/*
 * A login answer that mixes nested messages, 64-bit times, flags and a repeated list of CCMap
 * entries. Singular fields keep the last value written, while field 6 keeps every added map in
 * order.
 */
using System.Collections.Generic;

namespace zenradex
{
	public class CCLoginResponse : ProtoMessage<CCLoginResponse>
	{
		public CCStatus Status { get { return M<CCStatus>(1); } }
		public CCPlayer Player { get { return M<CCPlayer>(2); } }
		public long CurrTimestamp { get { return L(3); } }
		public bool IsShowOnlinePlayer { get { return B(4); } }
		public bool IsShowRank { get { return B(5); } }
		/// <summary>
		/// Each read returns a new read-only list, parsing any map still held as bytes once and
		/// caching the parsed object in its place.
		/// </summary>
		public IList<CCMap> MapsList { get { return R<CCMap>(6); } }
		public int OnsaleType { get { return I(7); } }
		public int OnsaleBowIndex { get { return I(8); } }
		public long OnsaleTime { get { return L(9); } }

		public static Builder CreateBuilder() { return new Builder(); }

		public class Builder : Builder<Builder>
		{
			public Builder SetStatus(CCStatus v) { return Set(1, v); }
			public Builder SetPlayer(CCPlayer v) { return Set(2, v); }
			public Builder SetCurrTimestamp(long v) { return Set(3, v); }
			public Builder SetIsShowOnlinePlayer(bool v) { return Set(4, v); }
			public Builder SetIsShowRank(bool v) { return Set(5, v); }
			/// <summary>
			/// Add appends to field 6 rather than replacing it, so each call adds one more map.
			/// </summary>
			public Builder AddMaps(CCMap v) { return Add(6, v); }
			public Builder SetOnsaleType(int v) { return Set(7, v); }
			public Builder SetOnsaleBowIndex(int v) { return Set(8, v); }
			public Builder SetOnsaleTime(long v) { return Set(9, v); }
		}
	}
}
