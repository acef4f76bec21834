using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's state: what is saved goes through PlayerPrefs, the rest lives for the running game
/// (the chosen stage and mode, and the online match).
/// Categories are 0 bow, 1 arrow, 2 part, 3 character. Bows and characters are owned (1) or not
/// (0). An arrow's status is how many matches it is left for (arrow 0 is permanent). A part's
/// status is 0 not owned, 1 owned, 2 equipped, except the quiver (part 0) whose status is its
/// level 0..5.
/// </summary>
public class GameVar
{
    private static readonly string[] categoryKeys = { "Bow", "Arrow", "Part", "Character" };
    private static readonly string[] equipKeys = { "BowEquip", "ArrowEquip", null, "CharacterEquip" };
    private static bool inited;

    public static bool isFirstOpen;
    public static GameMode gameMode = GameMode.Single;
    public static int levelBig = -1;
    public static int levelSmall = -1;
    public static DataLevel dataLevel;
    public static float airSpeed;
    public static bool PressNextEnterScence;

    // The online match. roundIndex counts the turns of both players (0..9); row 0 of scoreArray
    // is this player, row 1 the opponent, one column a turn pair; -1 is an arrow not shot yet.
    public static int contestType;
    public static int EntryFee;
    public static int RewardCoin;
    public static bool isMyTurn;
    public static int roundIndex;
    public static zenradex.CCRoundData vsOnlineData;
    public static int pvpType = -1;
    public static Vector3 pvpAimPos;
    public static int pvpArrowIndex;
    public static int pvpNextRoundIndex = -1;
    public static bool pvpNextIsMyTurn;
    public static zenradex.CCRoundData pvpNextRoundData;
    public static int[,] scoreArray = new int[2, Var.SCORE_COUNT];
    public static int gameResult = -1;
    private static zenradex.CCMatchResponse matchResponse;
    private static int pvpShotRound = -1;

    /// <summary>
    /// Safe to call again: only the first call in a run decides whether this is the first open.
    /// </summary>
    public static void init()
    {
        if (inited)
        {
            return;
        }
        inited = true;
        isFirstOpen = PlayerPrefs.GetInt("Opened", 0) == 0;
        PlayerPrefs.SetInt("Opened", 1);
        SetMatchResponse(null);
    }

    #region coins
    public static int GetUserCoins()
    {
        return PlayerPrefs.GetInt("UserCoins", 0);
    }

    public static void SaveCoins(long delta)
    {
        PlayerPrefs.SetInt("UserCoins", (int)(GetUserCoins() + delta));
    }
    #endregion

    #region shop
    private static int GetStatus(int category, int index)
    {
        return PlayerPrefs.GetInt(categoryKeys[category] + index, (index == 0 && category != 2) ? 1 : 0);
    }

    public static void SetEquipStatus(int category, int index, int status)
    {
        PlayerPrefs.SetInt(categoryKeys[category] + index, status);
    }

    /// <summary>
    /// With a price the item is paid for and gained (one more arrow, the next quiver level);
    /// with price 0 it is equipped.
    /// </summary>
    public static void ShoppingBuy(int category, int index, int price)
    {
        if (price == 0)
        {
            SetShopEquip(category, index);
            return;
        }
        SaveCoins(-price);
        int status = GetStatus(category, index);
        if (category == 1)
        {
            status += Var.BUY_ARROW_COUNT;
        }
        else if (category == 2 && index == 0)
        {
            status = Math.Min(status + 1, 5);
        }
        else if (status == 0)
        {
            status = 1;
        }
        SetEquipStatus(category, index, status);
    }

    /// <summary>
    /// Equips an owned item. Parts other than the quiver stay equipped until used.
    /// </summary>
    public static void SetShopEquip(int category, int index)
    {
        if (GetStatus(category, index) <= 0)
        {
            return;
        }
        if (category == 2)
        {
            if (index != 0)
            {
                SetEquipStatus(2, index, 2);
            }
        }
        else
        {
            PlayerPrefs.SetInt(equipKeys[category], index);
        }
    }

    public static bool GetBowsBuyStatus(int index)
    {
        return GetStatus(0, index) > 0;
    }

    public static int GetBowEquipIndex()
    {
        return PlayerPrefs.GetInt("BowEquip", 0);
    }

    public static int GetArrowStatus(int index)
    {
        return GetStatus(1, index);
    }

    /// <summary>
    /// An arrow that has no match left falls back to the permanent arrow 0.
    /// </summary>
    public static int GetArrowIndex()
    {
        int index = PlayerPrefs.GetInt("ArrowEquip", 0);
        return GetArrowStatus(index) > 0 ? index : 0;
    }

    public static int GetPartsStatus(int index)
    {
        return GetStatus(2, index);
    }

    public static bool GetCharacterStatus(int index)
    {
        return GetStatus(3, index) > 0;
    }

    public static int GetCharacterIndex()
    {
        return PlayerPrefs.GetInt("CharacterEquip", 0);
    }
    #endregion

    #region on sale
    public static int GetOnSaleType()
    {
        return PlayerPrefs.GetInt("OnSaleType", -1);
    }

    public static void SetOnSaleType(int type)
    {
        PlayerPrefs.SetInt("OnSaleType", type);
    }

    public static int GetOnSaleBowIndex()
    {
        return PlayerPrefs.GetInt("OnSaleBowIndex", 0);
    }

    public static void SetOnSaleBowIndex(int index)
    {
        PlayerPrefs.SetInt("OnSaleBowIndex", index);
    }

    public static int GetOnSaleBuyCount()
    {
        return PlayerPrefs.GetInt("OnSaleBuyCount", 0);
    }

    public static void SetOnSaleBuyCount(int count)
    {
        PlayerPrefs.SetInt("OnSaleBuyCount", count);
    }

    private static long Now()
    {
        return DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
    }

    /// <summary>
    /// time is the offer's length in seconds from now. Starting a new offer clears its buy count.
    /// </summary>
    public static void SetTimeOnSale(long time)
    {
        PlayerPrefs.SetString("OnSaleEnd", (Now() + time).ToString());
        SetOnSaleBuyCount(0);
    }

    /// <summary>
    /// Seconds left, negative once the offer is over (or when there never was one).
    /// </summary>
    public static long GetTimeOnSaleLeft()
    {
        long end;
        if (!long.TryParse(PlayerPrefs.GetString("OnSaleEnd", string.Empty), out end))
        {
            return -1;
        }
        return end - Now();
    }
    #endregion

    #region settings and records
    public static bool GetSoundOn()
    {
        return PlayerPrefs.GetInt("SoundOn", 1) == 1;
    }

    public static void SetSoundOn(bool on)
    {
        PlayerPrefs.SetInt("SoundOn", on ? 1 : 0);
    }

    public static bool GetMusicOn()
    {
        return PlayerPrefs.GetInt("MusicOn", 1) == 1;
    }

    public static void SetMusicOn(bool on)
    {
        PlayerPrefs.SetInt("MusicOn", on ? 1 : 0);
    }

    /// <summary>
    /// Records a claimed daily bonus: one more bonus, and the run of days in a row grows when the
    /// last claim was yesterday (else it starts again at 1). The longest run is kept.
    /// </summary>
    public static void Setloginday()
    {
        string today = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        string last = PlayerPrefs.GetString("LoginDate", string.Empty);
        int run = PlayerPrefs.GetInt("LoginRun", 0);
        if (last != today)
        {
            run = (last == DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) ? run + 1 : 1;
        }
        PlayerPrefs.SetString("LoginDate", today);
        PlayerPrefs.SetInt("LoginRun", run);
        PlayerPrefs.SetInt("LoginDays", Math.Max(run, GetMaxLoginDays()));
        PlayerPrefs.SetInt("BonusCount", GetBonusCount() + 1);
    }

    public static int GetMaxLoginDays()
    {
        return PlayerPrefs.GetInt("LoginDays", 0);
    }

    public static int GetBonusCount()
    {
        return PlayerPrefs.GetInt("BonusCount", 0);
    }

    /// <summary>
    /// World 0 is always open. Another opens when bought (SetLevelBigLockStatus) or when the world
    /// before it holds Var.LEVEL_PASS_STAR_COUNT stars.
    /// </summary>
    public static bool IsLevelBigLocked(int levelBig)
    {
        if (levelBig <= 0 || PlayerPrefs.GetInt("LevelBigUnlock" + levelBig, 0) == 1)
        {
            return false;
        }
        int stars = 0;
        for (int i = 0; i < Var.MAX_LEVEL_SMALL_COUNT; i++)
        {
            stars += GetLevelSmallStarCount(levelBig - 1, i);
        }
        return stars < Var.LEVEL_PASS_STAR_COUNT[levelBig];
    }

    public static void SetLevelBigLockStatus(int levelBig)
    {
        PlayerPrefs.SetInt("LevelBigUnlock" + levelBig, 1);
    }

    public static int GetLevelSmallUnlockCount(int levelBig)
    {
        return PlayerPrefs.GetInt("LevelSmallUnlock" + levelBig, 0);
    }

    public static void SetLevelSmallUnlockCount(int levelBig, int count)
    {
        PlayerPrefs.SetInt("LevelSmallUnlock" + levelBig, Math.Max(count, GetLevelSmallUnlockCount(levelBig)));
    }

    public static int GetLevelSmallStarCount(int levelBig, int levelSmall)
    {
        return PlayerPrefs.GetInt("Star" + levelBig + "_" + levelSmall, 0);
    }

    public static void SetLevelSmallStarCount(int levelBig, int levelSmall, int stars)
    {
        PlayerPrefs.SetInt("Star" + levelBig + "_" + levelSmall, Math.Max(stars, GetLevelSmallStarCount(levelBig, levelSmall)));
    }

    public static int GetLevelHighestScore(int levelBig, int levelSmall)
    {
        return PlayerPrefs.GetInt("HighScore" + levelBig + "_" + levelSmall, 0);
    }

    public static void SetLevelHighestScore(int levelBig, int levelSmall, int score)
    {
        PlayerPrefs.SetInt("HighScore" + levelBig + "_" + levelSmall, Math.Max(score, GetLevelHighestScore(levelBig, levelSmall)));
    }

    /// <summary>
    /// Counts one more arrow in the given ring (8..10, 11 the bull's eye).
    /// </summary>
    public static void SetRingCount(int ring)
    {
        PlayerPrefs.SetInt("Ring" + ring, GetRingCount(ring) + 1);
    }

    public static int GetRingCount(int ring)
    {
        return PlayerPrefs.GetInt("Ring" + ring, 0);
    }

    /// <summary>
    /// Counts one more game played in the given scene (world).
    /// </summary>
    public static void SetScenePlayCount(int scene)
    {
        PlayerPrefs.SetInt("ScenePlay" + scene, GetScenePlayCount(scene) + 1);
    }

    public static int GetScenePlayCount(int scene)
    {
        return PlayerPrefs.GetInt("ScenePlay" + scene, 0);
    }

    public static bool GetIsIconChanged()
    {
        return PlayerPrefs.GetInt("IconChanged", 0) == 1;
    }

    public static void SetIconChanged()
    {
        PlayerPrefs.SetInt("IconChanged", 1);
    }

    public static bool GetIsNoticeChritstmasShow()
    {
        return PlayerPrefs.GetInt("ChristmasNotice", 0) == 1;
    }

    public static void SetIsNoticeChritstmasShow()
    {
        PlayerPrefs.SetInt("ChristmasNotice", 1);
    }

    public static string GetUUID()
    {
        return PlayerPrefs.GetString("UUID", string.Empty);
    }

    public static void SetUUID(string uuid)
    {
        PlayerPrefs.SetString("UUID", uuid);
    }

    public static string GetFacebookId()
    {
        return PlayerPrefs.GetString("FacebookId", string.Empty);
    }

    public static int GetVsOnlineSceneIndex()
    {
        return PlayerPrefs.GetInt("VsOnlineScene", 0);
    }

    public static void SetVsOnlineSceneIndex(int index)
    {
        PlayerPrefs.SetInt("VsOnlineScene", index);
    }
    #endregion

    #region online match
    /// <summary>
    /// A new match (or none): its per-turn round data is kept, and the scoreboard and the turn
    /// state start again.
    /// </summary>
    public static void SetMatchResponse(zenradex.CCMatchResponse response)
    {
        matchResponse = response;
        for (int j = 0; j < 2; j++)
        {
            for (int i = 0; i < Var.SCORE_COUNT; i++)
            {
                scoreArray[j, i] = -1;
            }
        }
        roundIndex = 0;
        pvpType = -1;
        pvpNextRoundIndex = -1;
        pvpNextRoundData = null;
        pvpShotRound = -1;
    }

    /// <summary>
    /// The opponent's aim (type 1: the bow's angles) or shot (type 2: the point the arrow flies
    /// to), replayed by PlayerAiming once the opponent's turn runs.
    /// </summary>
    public static void SetPVPResponse(zenradex.CCPVPResponse response)
    {
        pvpAimPos = new Vector3(response.AimPx, response.AimPy, response.AimPz);
        pvpArrowIndex = response.ArrowIndex;
        pvpType = response.Type;
    }

    /// <summary>
    /// The turn after my shot; PlayerAiming moves to it once the arrow has landed.
    /// </summary>
    public static void SetShootResponse(zenradex.CCShootResponse response)
    {
        pvpNextIsMyTurn = response.IsTurn;
        pvpNextRoundData = response.Data;
        pvpNextRoundIndex = response.Round;
    }

    /// <summary>
    /// scores holds a player's five arrows as "s0#s1#s2#s3#s4", -1 for an arrow not shot.
    /// </summary>
    public static void SetScoreArray(int playerIndex, string scores)
    {
        string[] parts = (scores == null) ? new string[0] : scores.Split('#');
        for (int i = 0; i < Var.SCORE_COUNT; i++)
        {
            int score;
            scoreArray[playerIndex, i] = (i < parts.Length && int.TryParse(parts[i], out score)) ? score : -1;
        }
    }

    /// <summary>
    /// Records the arrow of the turn just shot (each player has one turn a column); a miss counts
    /// as 0 so the arrow shows as shot.
    /// </summary>
    public static void SetTwoScoreArray(bool isMyTurn, int roundIndex, int score)
    {
        if (roundIndex >= 0 && roundIndex / 2 < Var.SCORE_COUNT)
        {
            scoreArray[isMyTurn ? 0 : 1, roundIndex / 2] = Math.Max(score, 0);
        }
    }

    /// <summary>
    /// Sends this player's aim (type 1, called with the bow's angles) or shot (type 2, called with
    /// the point the arrow flies to) to the opponent. A shot is sent in the frame of the round's
    /// target reference position, so a moving target scores the same on both sides. Nothing more
    /// is sent for a round once its shot went.
    /// </summary>
    public static void SetPvpOpponentPara(Vector3 aim, Vector3 targetPos, int round)
    {
        if (gameMode != GameMode.VsOnline || !isMyTurn || round == pvpShotRound || NetManager.Instance() == null)
        {
            return;
        }
        int type = Var.PVP_TYPE_AIMING;
        Vector3 angles = (PlayerAiming.Instance() != null) ? PlayerAiming.Instance().transform.localEulerAngles : Vector3.zero;
        // An aim is sent with the bow's angles while the player holds the touch; a shot that
        // missed everything may fly to a point equal to those angles, so it is told by no touch.
        if (PlayerAiming.Instance() == null || aim.x != angles.x || aim.y != angles.y || aim.z != angles.z || (Input.touchCount == 0 && !Input.GetMouseButton(0)))
        {
            type = Var.PVP_TYPE_SHOOT;
            pvpShotRound = round;
            if (vsOnlineData != null)
            {
                aim += new Vector3(vsOnlineData.Posx, vsOnlineData.Posy, vsOnlineData.Posz) - targetPos;
            }
        }
        NetManager.Instance().Pvp(aim, round, type, GetArrowIndex());
    }

    /// <summary>
    /// The target and wind of turn roundIndex, from the round data the match answer brought.
    /// </summary>
    public static void SetVSOnlineData()
    {
        if (matchResponse != null && roundIndex < matchResponse.DataList.Count)
        {
            vsOnlineData = matchResponse.DataList[roundIndex];
        }
        airSpeed = (vsOnlineData != null) ? vsOnlineData.WindSpeed : 0f;
    }

    /// <summary>
    /// The server's result when it came; otherwise, once both players shot all arrows, the
    /// result from the totals (Var.PVP_RESULT_*); -1 while the match goes on.
    /// </summary>
    public static int CalcuGameResult()
    {
        if (gameResult != -1)
        {
            return gameResult;
        }
        int[] total = new int[2];
        for (int j = 0; j < 2; j++)
        {
            for (int i = 0; i < Var.SCORE_COUNT; i++)
            {
                if (scoreArray[j, i] < 0)
                {
                    return -1;
                }
                total[j] += scoreArray[j, i];
            }
        }
        if (total[0] == total[1])
        {
            return Var.PVP_RESULT_DRAW;
        }
        return total[0] > total[1] ? Var.PVP_RESULT_WIN : Var.PVP_RESULT_LOSE;
    }
    #endregion
}
