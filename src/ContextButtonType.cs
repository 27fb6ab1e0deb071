/// <summary>
/// Context button kinds. Unknown (0) is a separate value from Nothing (1).
/// </summary>
public enum ContextButtonType
{
    Unknown = 0,
    Nothing = 1,
    Camera = 2,
    Leap = 3,
    PogoStick = 4,
    StopPogo = 5,
    Climb = 6,
    Grab = 7,
    Release = 8,
    Carry = 9,
    Smash = 10,
    Interact = 11,
    Capture = 12,
    Sell = 13,
    PickUp = 14,
    Open = 15,
    Accept = 16,
    Clean = 17,
    Drop = 18
}
