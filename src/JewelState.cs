/// <summary>
/// Jewel states. Unknown is 0, the value of an unset field.
/// </summary>
public enum JewelState
{
    Unknown = 0,
    Idle = 1,
    Switch = 2,
    Fall = 3,
    Match = 4,
    Selected = 5
}
