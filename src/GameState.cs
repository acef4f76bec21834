/// <summary>
/// Shot phases, kept in order: GameController replays the opponent's aim only while at or before
/// Touching.
/// </summary>
public enum GameState
{
    Prepare,
    Idle,
    StartTouching,
    Touching,
    add_fire,
    add_over,
    Flying,
    Dead,
    CameraMoveBack
}
