/*
 * Keeps one shared instance, made on the first Instance() call, holding my player, the cached
 * opponent, the server's map list and ranks by user id. My player is restored in the constructor
 * from a saved Base64 CCPlayer, and Save writes it back after each change to name, icon, rewards
 * or server data. Getters take a player type and go through GetPlayer, which rebuilds the opponent
 * only when the opponent data changes; EnterMatch clears the opponent first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zenradex;

/// <summary>
/// The two players of the online mode (0 = me, 1 = the opponent), the maps and ranks from the server.
/// My player is kept in PlayerPrefs, so it shows before any login.
/// </summary>
public class ItemManager
{
	private static ItemManager _instance;

	public static bool is_oppo_left;
	public static bool is_show_rank;
	public static bool is_using_online_player;

	private Player me;
	private Player oppo;
	private CCPlayer oppo_data;
	private string unique_id;
	private IList<CCMap> maps;
	private Dictionary<string, int> ranks = new Dictionary<string, int>();

	private ItemManager()
	{
		string saved = PlayerPrefs.GetString("online_player", string.Empty);
		// An empty saved string means no player was stored yet, so a default Player is used.
		me = saved.Length > 0 ? new Player(CCPlayer.ParseFrom(Convert.FromBase64String(saved))) : new Player();
		me.LoadAchievements();
	}

	public static ItemManager Instance()
	{
		if (_instance == null)
		{
			_instance = new ItemManager();
		}
		return _instance;
	}

	/// <summary>
	/// Level n starts at 50 * n * (n - 1) experience.
	/// </summary>
	public static int GetLevelFromExp(long exp)
	{
		int level = 1;
		// Climbs while exp reaches the next level's start: exp 100 gives level 2 (100 >= 100 but
		// not >= 300), and exp 300 gives level 3.
		while (exp >= 50L * (level + 1) * level)
			level++;
		return level;
	}

	public Player GetPlayer(int playerType)
	{
		if (playerType == Var.PLAYER_TYPE_ME)
			return me;
		CCPlayer data = CCPlayer.GetOpponent();
		// The opponent is rebuilt when none is cached, or when the data is a different object with
		// another user id; new data with the same id keeps the cached player.
		if (oppo == null || (data != oppo_data && data.UserId != oppo.user_id))
		{
			oppo = new Player(data);
			oppo_data = data;
			// Ranks are requested only when they are shown and a NetManager exists.
			if (is_show_rank && NetManager.Instance() != null)
				NetManager.Instance().PushEvent(ApiCode.API_RANKX_REQUEST);
		}
		return oppo;
	}

	public void UpdatePlayerInfo(int reason, CCPlayer player, long timestamp)
	{
		Player p = new Player();
		// My achievements are copied before init so they carry over to the new player; both the
		// achievements and the player record are then saved.
		p.achievements = me.achievements;
		p.init(player);
		me = p;
		unique_id = player.UserId;
		me.SaveAchievements();
		Save();
	}

	private void Save()
	{
		// Ring counts are joined with # into one field, e.g. 3#5#2#1 for rings 8 to 11.
		PlayerPrefs.SetString("online_player", Convert.ToBase64String(CCPlayer.CreateBuilder().SetUserId(me.user_id)
			.SetUserName(me.user_name).SetExpTotal(me.exp_total).SetCoin(me.coin).SetWins(me.wins)
			.SetTotalGame(me.total_game).SetIconIndex(me.icon_index).SetBowIndex(me.bow_index)
			.SetTotalAward(me.total_award).SetWinsStreak(me.win_streak).SetMaxWinsStreak(me.max_win_streak)
			.SetRingCount(me.ring8_count + "#" + me.ring9_count + "#" + me.ring10_count + "#" + me.ring11_count)
			.Build().ToByteArray()));
	}

	public string GetUniqueId()
	{
		return unique_id;
	}

	public string GetUserId(int playerType)
	{
		return GetPlayer(playerType).user_id;
	}

	public string GetOppoId()
	{
		return GetUserId(1);
	}

	public int GetLevel(int playerType)
	{
		return GetPlayer(playerType).level;
	}

	public float GetLevelProgress(int playerType)
	{
		Player p = GetPlayer(playerType);
		// Each level spans 100 * level experience; at level 2 with 200 exp, start is 100 and
		// progress is 100 / 200 = 0.5.
		long start = 50L * p.level * (p.level - 1);
		return (p.exp_total - start) / (float)(100L * p.level);
	}

	public string GetName(int playerType)
	{
		string name = GetPlayer(playerType).user_name;
		return Utils.isNull(name) ? "Guest" : name;
	}

	public void SetUserName(string userName)
	{
		me.user_name = userName;
		Save();
	}

	public int GetIconIndex(int playerType)
	{
		return GetPlayer(playerType).icon_index;
	}

	public void SetIconIndex(int index)
	{
		me.icon_index = index;
		Save();
		if (NetManager.Instance() != null)
			NetManager.Instance().ChangeIconIndex(index);
	}

	public void SetRank(string userId, int rank)
	{
		ranks[userId] = rank;
	}

	public int GetRank(int playerType)
	{
		int rank;
		string id = GetUserId(playerType);
		// A null id or one with no stored rank gives 0.
		return id != null && ranks.TryGetValue(id, out rank) ? rank : 0;
	}

	public long GetTotalAward(int playerType)
	{
		return GetPlayer(playerType).total_award;
	}

	public string GetWinningRate(int playerType)
	{
		Player p = GetPlayer(playerType);
		// Integer division: 7 wins of 9 games gives 77%, and no games gives 0%.
		return (p.total_game > 0 ? p.wins * 100 / p.total_game : 0) + "%";
	}

	public int GetBullEyeCount(int playerType)
	{
		// For me, the larger of the saved count and GameVar's ring-11 count.
		return playerType == Var.PLAYER_TYPE_ME ? Mathf.Max(me.ring11_count, GameVar.GetRingCount(11)) : GetPlayer(1).ring11_count;
	}

	public ArrayList GetAchievements(int playerType)
	{
		return GetPlayer(playerType).GetAchievements();
	}

	public bool IsTaskAwardCollected(int taskId)
	{
		return me.IsTaskCollected(taskId);
	}

	public void SaveSelfAchiv()
	{
		me.SaveAchievements();
	}

	/// <summary>
	/// Adds a match or achievement reward to my totals (the server's player comes before it).
	/// </summary>
	public void SetReward(int coinAdd, int exprAdd)
	{
		me.total_award += coinAdd;
		me.exp_total += exprAdd;
		me.level = GetLevelFromExp(me.exp_total);
		Save();
	}

	public void SetMapList(IList<CCMap> maps)
	{
		this.maps = maps;
	}

	public CCMap GetMap(int contestType)
	{
		if (maps != null)
		{
			foreach (CCMap map in maps)
			{
				if (map.ContestType == contestType)
					return map;
			}
		}
		return null;
	}

	public void EnterMatch()
	{
		// Clearing the opponent first makes GetPlayer build a new one for the next match.
		ReleaseOpponentData();
		if (NetManager.Instance() != null)
			NetManager.Instance().Match(GameVar.contestType, GameVar.GetBowEquipIndex());
	}

	public void ReleaseOpponentData()
	{
		// Clears the shared CCPlayer.opponent as well as the cached copies.
		CCPlayer.opponent = null;
		oppo = null;
		oppo_data = null;
	}
}
