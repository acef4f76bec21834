/// <summary>
/// Season from GameHelper.GetFestivalType: Christmas throughout December, otherwise None.
/// </summary>
public enum Festivals
{
    None,
    Christmas
}
