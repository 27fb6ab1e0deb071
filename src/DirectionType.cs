/// <summary>
/// Directions whose names end SpriteObject's conditional animation names. Unknown is 4, so
/// default(DirectionType) is Left.
/// </summary>
public enum DirectionType
{
    Left = 0,
    Right = 1,
    Up = 2,
    Down = 3,
    Unknown = 4
}
