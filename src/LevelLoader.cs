/*
 * Loads the stage grid and the task list once from two text resources into static fields.
 * ReadTable drops blank and # lines and cuts each line on spaces into at most the given number of
 * fields, so the last field keeps its own spaces. LoadLevels must run before getLevel or
 * GetAchievement, which read those fields.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads the stage table (Resources/levels.txt, one stage a line) and the achievement tasks
/// (Resources/tasks.txt, one task a line). Lines starting with # are comments.
/// </summary>
public class LevelLoader
{
    public static ItemTask[] taskList;
    private static DataLevel[,] levels;

    private static List<string[]> ReadTable(string name, int columns)
    {
        List<string[]> rows = new List<string[]>();
        // Resources.Load finds the text asset by its name without an extension.
        TextAsset textAsset = (TextAsset)Resources.Load(name);
        foreach (string line in textAsset.text.Split('\n'))
        {
            string row = line.Trim();
            if (row.Length > 0 && !row.StartsWith("#"))
            {
                // With the count limit, a task description such as "hit ten targets" stays one
                // field.
                rows.Add(row.Split(new char[] { ' ' }, columns));
            }
        }
        return rows;
    }

    private static float F(string value)
    {
        // The invariant culture keeps "1.5" parsing the same on devices whose locale uses a
        // decimal comma.
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    public static void LoadLevels()
    {
        // Later calls return at once, so the files are read only once.
        if (levels != null)
        {
            return;
        }
        levels = new DataLevel[Var.MAX_LEVEL_BIG_COUNT, Var.MAX_LEVEL_SMALL_COUNT];
        // world stage scoreTarget arrowCount airSpeedMin airSpeedMax targetType targetPosX
        // targetPosY targetMoveSpeedX target9Count target10Count bullEyeCount missCount mapType
        // coinReward scoreTargetMax arrowCountMax (world and stage count from 1)
        foreach (string[] c in ReadTable("levels", 18))
        {
            DataLevel level = new DataLevel();
            level.scoreTarget = int.Parse(c[2]);
            level.arrowCount = int.Parse(c[3]);
            level.airSpeedMin = F(c[4]);
            level.airSpeedMax = F(c[5]);
            level.targetType = int.Parse(c[6]);
            level.targetPosX = F(c[7]);
            level.targetPosY = F(c[8]);
            level.targetMoveSpeedX = F(c[9]);
            level.target9Count = int.Parse(c[10]);
            level.target10Count = int.Parse(c[11]);
            level.bullEyeCount = int.Parse(c[12]);
            level.missCount = int.Parse(c[13]);
            level.mapType = int.Parse(c[14]);
            level.coinReward = int.Parse(c[15]);
            level.scoreTargetMax = int.Parse(c[16]);
            level.arrowCountMax = int.Parse(c[17]);
            // The file counts from 1 and the array from 0: world 2 stage 3 goes to [1, 2], and
            // cells with no line stay null.
            levels[int.Parse(c[0]) - 1, int.Parse(c[1]) - 1] = level;
        }
        // id id_big id_small count reward icon_index description
        List<ItemTask> tasks = new List<ItemTask>();
        foreach (string[] c in ReadTable("tasks", 7))
        {
            ItemTask task = new ItemTask();
            task.id = int.Parse(c[0]);
            task.id_big = int.Parse(c[1]);
            task.id_small = int.Parse(c[2]);
            task.count = int.Parse(c[3]);
            task.reward = int.Parse(c[4]);
            task.icon_index = int.Parse(c[5]);
            task.desp = c[6];
            tasks.Add(task);
        }
        taskList = tasks.ToArray();
    }

    public static DataLevel getLevel(int levelBig, int levelSmall)
    {
        // Indices are zero-based, one less than in levels.txt.
        return levels[levelBig, levelSmall];
    }

    public static ItemTask GetAchievement(int taskId)
    {
        // A linear search that returns null when no task has the id.
        foreach (ItemTask task in taskList)
        {
            if (task.id == taskId)
            {
                return task;
            }
        }
        return null;
    }
}
