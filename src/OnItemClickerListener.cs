/// <summary>
/// Receives list-item clicks, naming the scroll view and the item id.
/// </summary>
public interface OnItemClickerListener
{
    void OnItemClick(int scrollViewId, int itemId);
}
