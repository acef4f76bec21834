using UnityEngine;

/// <summary>
/// Hands a click on a list item to its listener. A disabled clicker ignores clicks.
/// </summary>
public class ItemClicker : MonoBehaviour
{
    public OnItemClickerListener itemClickListener;
    public int scrollViewId;
    public int id;

    private void OnClick()
    {
        if (enabled && itemClickListener != null)
        {
            itemClickListener.OnItemClick(scrollViewId, id);
        }
    }
}
