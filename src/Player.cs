/*
 * Holds one player's profile and stats copied from a CCPlayer, with the level recomputed from
 * total experience. Completed task ids are parsed from a '#'-separated list into achievements
 * without duplicates, and up to four ring counts come from another '#'-separated list.
 * Achievements can also be stored to and restored from PlayerPrefs as a count plus one indexed key
 * per entry.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player
{
  public string user_id;
  public string user_name;
  public long exp_total;
  public long coin;
  public int wins;
  public int win_junior;
  public int win_medium;
  public int win_senior;
  public int total_junior;
  public int total_medium;
  public int total_senior;
  public int total_game;
  public int icon_index;
  public int bow_index;
  public int level = 1;
  public Int64 last_collect_time;
  public bool is_robot;
  public long total_award;
  public int win_streak;
  public int max_win_streak;

  public int ring8_count;
  public int ring9_count;
  public int ring10_count;
  public int ring11_count;

  public ArrayList achievements = new ArrayList();

  public Player()
  {
    level = 1;
    achievements = new ArrayList();
  }

  public Player(zenradex.CCPlayer player)
  {
    level = 1;
    achievements = new ArrayList();

    init(player);
  }

  public void init(zenradex.CCPlayer player)
  {
    this.user_id = player.UserId;
    this.user_name = player.UserName;
    this.exp_total = player.ExpTotal;
    this.coin = player.Coin;
    this.wins = player.Wins;
    this.total_game = player.TotalGame;
    this.icon_index = player.IconIndex;
    this.bow_index = player.BowIndex;
    this.is_robot = player.IsRobot;
    this.last_collect_time = player.LastCollectTime;
    this.level = ItemManager.GetLevelFromExp(exp_total);
    this.total_award = player.TotalAward;
    this.win_streak = player.WinsStreak;
    this.max_win_streak = player.MaxWinsStreak;

    if (player.HasTasks)
    {
      char[] delimiterChars = { '#' };
      string[] items = player.Tasks.Split(delimiterChars);
      for (int i = 0; i < items.Length; i++)
      {
        // Pieces rejected by Utils.isNull are skipped and repeats are ignored; for example,
        // "3#7#3" yields achievements 3 and 7.
        if (!Utils.isNull(items[i]))
        {
          int taskId = int.Parse(items[i]);
          bool hasAdd = false;
          for (int k = 0; k < achievements.Count; k++)
          {
            if (taskId == (int)achievements[k])
            {
              hasAdd = true;
              break;
            }
          }
          if (!hasAdd)
            achievements.Add(taskId);
        }
      }
    }

    if (player.HasRingCount)
    {
      char[] delimiterChars = { '#' };
      string[] items = player.RingCount.Split(delimiterChars);
      // Positions map to rings 8 through 11 in order, and missing or rejected positions keep their
      // previous value; for example, "5#2" sets only ring8 to 5 and ring9 to 2.
      if (items.Length > 0 && !Utils.isNull(items[0]))
        ring8_count = int.Parse(items[0]);
      if (items.Length > 1 && !Utils.isNull(items[1]))
        ring9_count = int.Parse(items[1]);
      if (items.Length > 2 && !Utils.isNull(items[2]))
        ring10_count = int.Parse(items[2]);
      if (items.Length > 3 && !Utils.isNull(items[3]))
        ring11_count = int.Parse(items[3]);
    }
  }

  public bool IsTaskCollected(int taskId)
  {
    for (int i = 0; i < achievements.Count; i++)
    {
      if ((int)achievements[i] == taskId)
        return true;
    }
    return false;
  }

  public void SaveAchievements()
  {
    int count = achievements.Count;
    for (int i = 0; i < count; i++)
    {
      // Entries are stored as boxed ints, so this cast fails if anything else was added to the
      // list.
      PlayerPrefs.SetInt("achievements" + i, (int)achievements.ToArray()[i]);
    }
    // The count written here bounds how many keys LoadAchievements reads; keys beyond it from an
    // earlier, longer save are ignored.
    PlayerPrefs.SetInt("achievements_cnt", count);
  }

  public void LoadAchievements()
  {
    ArrayList achievements = new ArrayList();
    int count = PlayerPrefs.GetInt("achievements_cnt", 0);
    for (int i = 0; i < count; i++)
    {
      int achievement = PlayerPrefs.GetInt("achievements" + i, 0);
      achievements.Add(achievement);
    }
    // Replaces the list wholesale, discarding any achievements added before loading.
    this.achievements = achievements;
  }

  public ArrayList GetAchievements()
  {
    return achievements;
  }
}
