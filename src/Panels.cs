/// <summary>
/// Panel identifiers: the game-begin panel and the online rematch panel.
/// </summary>
public enum Panels
{
    PANEL_GAME_BEGIN,
    PANEL_VS_ONLINE_REMATCH
}
