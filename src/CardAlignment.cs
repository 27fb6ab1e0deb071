/// <summary>
/// Alignment choices. Left is 0, so an unset field means Left.
/// </summary>
public enum CardAlignment
{
    Left = 0,
    Center = 1,
    Right = 2
}
