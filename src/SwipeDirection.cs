/// <summary>
/// Swipe directions. Unknown is 0 here, whereas in DirectionType it is 4.
/// </summary>
public enum SwipeDirection
{
    Unknown = 0,
    Left = 1,
    Right = 2,
    Up = 3,
    Down = 4
}
