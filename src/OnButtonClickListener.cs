/// <summary>
/// Callback that receives the id of a clicked button.
/// </summary>
public interface OnButtonClickListener
{
    void OnButtonClick(int buttonId);
}
