using UnityEngine;

/// <summary>
/// Device class from the screen size. The layouts were made for 800x480; screenScale is the
/// screen's size relative to that.
/// </summary>
public class GlobalDefine
{
    public static Vector2 screenScale = new Vector2(1f, 1f);

    public static void init()
    {
        screenScale = new Vector2(Screen.width / 800f, Screen.height / 480f);
    }

    public static bool IsSmallPhone()
    {
        return System.Math.Max(Screen.width, Screen.height) < 800;
    }

    public static bool IsGoodPhone()
    {
        return Screen.width * Screen.height >= 800 * 480;
    }
}
