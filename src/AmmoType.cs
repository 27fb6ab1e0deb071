/// <summary>
/// Ammunition kinds. Unknown is 0, so an unset field reads as Unknown.
/// </summary>
public enum AmmoType
{
    Unknown = 0,
    Banana = 1,
    Watermelon = 2,
    Coconut = 3,
    CloseBanana = 4,
    Glue = 5,
    Bomb = 6,
    BugBomb = 7,
    StarFruit = 8
}
