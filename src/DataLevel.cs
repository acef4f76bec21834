/// <summary>
/// Holds one level's settings as public fields with no behavior: score and arrow counts with their
/// maxima, an air speed range, target type, position and sideways speed, hit and miss counts, map
/// type and coin reward.
/// </summary>
public class DataLevel
{    
    public int scoreTarget;
    public int arrowCount;
    public float airSpeedMin = 0;
    public float airSpeedMax;
    public int targetType = 0;
    public float targetPosX;
    public float targetPosY;
    public float targetMoveSpeedX;
    public int target9Count;
    public int target10Count;
    public int bullEyeCount;
    public int missCount;
    public int mapType;
    public int coinReward;

    public int scoreTargetMax = 0;
    public int arrowCountMax = 0;
}
