/// <summary>
/// One achievement task from Resources/tasks.txt. Tasks of one id_big form a chain ordered by
/// id_small; count is the progress needed and reward the coins it pays.
/// </summary>
public class ItemTask
{
    public int id;
    public int id_big;
    public int id_small;
    public int count;
    public int reward;
    public int icon_index;
    public string desp;
}
