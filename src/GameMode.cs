/// <summary>
/// Play mode; only Single awards stars, VsOnline follows online turns, others end when balloons run
/// out.
/// </summary>
public enum GameMode
{
    Single,
    Vs,
    VsNpc,
    VsOnline,
    Reward,
    Gift
}
