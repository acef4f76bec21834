using UnityEngine;

/// <summary>
/// One world on the world list.
/// </summary>
public class LevelBigData
{
    public string name;
    public Texture2D picture;
    public bool locked;
}
