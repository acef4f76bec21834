/// <summary>
/// Integer codes for API messages. Most request codes run from 1 to 23 and have a response code 100
/// higher, e.g. login is 1 and 101, heartbeat is 23 and 123. The remaining constants are limits, a
/// no-code marker and special status values.
/// </summary>
public class ApiCode
{
	public const int API_ACCEPT_REQUEST = 8;
	public const int API_ACCEPT_RESPONSE = 108;
	public const int API_CHANGE_USER_NAME_REQUEST = 15;
	public const int API_CHANGE_USER_NAME_RESPONSE = 115;
	public const int API_CHAT_REQUEST = 17;
	public const int API_CHAT_RESPONSE = 117;
	public const int API_COLLECT_ACHIEVEMENT_REQUEST = 9;
	public const int API_COLLECT_ACHIEVEMENT_RESPONSE = 109;
	public const int API_COLLECT_MONEY_REQUEST = 16;
	public const int API_COLLECT_MONEY_RESPONSE = 116;
	public const int API_EXCHANGE_TURN_REQUEST = 6;
	public const int API_EXCHANGE_TURN_RESPONSE = 106;
	public const int API_HEART_BEAT_REQUEST = 23;
	public const int API_HEART_BEAT_RESPONSE = 123;
	public const int API_ICON_INDEX_REQUEST = 13;
	public const int API_ICON_INDEX_RESPONSE = 113;
	/// <summary>
	/// The kick-off code 401 has no matching request constant.
	/// </summary>
	public const int API_KICKOFF_RESPONSE = 401;
	public const int API_LEAVE_ROOM_REQUEST = 4;
	public const int API_LEAVE_ROOM_RESPONSE = 104;
	public const int API_LOGIN_REQUEST = 1;
	public const int API_LOGIN_RESPONSE = 101;
	public const int API_MATCH_QUIT_REQUEST = 11;
	public const int API_MATCH_QUIT_RESPONSE = 111;
	public const int API_MATCH_REQUEST = 2;
	public const int API_MATCH_RESPONSE = 102;
	public const int API_PVP_REQUEST = 3;
	public const int API_PVP_RESPONSE = 103;
	public const int API_RANK_REQUEST = 18;
	public const int API_RANK_RESPONSE = 118;
	/// <summary>
	/// 18000 has no paired response constant.
	/// </summary>
	public const int API_RANKX_REQUEST = 18000;
	public const int API_REMATCH_REQUEST = 7;
	public const int API_REMATCH_RESPONSE = 107;
	public const int API_SHOOT_REQUEST = 10;
	public const int API_SHOOT_RESPONSE = 110;
	public const int API_WIN_REQUEST = 5;
	public const int API_WIN_RESPONSE = 105;
	public const int APICODE_MAX = 10000;
	/// <summary>
	/// APICODE_NONE is far below every request and status code.
	/// </summary>
	public const int APICODE_NONE = -100000;
	public const int KICK_OFF = 3;
	public const int LOST_CONNECTION = -1;
	/// <summary>
	/// REQUEST_RESPONSE is the gap between a paired request and response, e.g. 15 + 100 = 115 for
	/// the user-name change.
	/// </summary>
	public const int REQUEST_RESPONSE = 100;
	public const int TIME_OUT = -2;
}
