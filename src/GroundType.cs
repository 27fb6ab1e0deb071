/// <summary>
/// Ground surface kinds. Unknown is 0, so an unset field reads as Unknown.
/// </summary>
public enum GroundType
{
    Unknown = 0,
    Dirt = 1,
    Grass = 2,
    Stone = 3,
    Wood = 4,
    Carpet = 5,
    WetStone = 6,
    Ice = 7,
    PushBlock = 8,
    BrokenStone = 9,
    Button = 10,
    Water = 11
}
