/// <summary>
/// Animation kinds. SpriteObject joins a member name with a DirectionType name to form an animation
/// name such as "WalkUp", so renaming a member breaks those lookups.
/// </summary>
public enum AnimationType
{
    Unknown = 0,
    Walk = 1,
    Run = 2,
    Idle = 3,
    KnockOut = 4,
    KnockOutIdle = 5,
    GetUp = 6,
    Throw = 7,
    Splat = 8,
    Capture = 9,
    Smash = 10,
    StartPogo = 11,
    Pogo = 12,
    StopPogo = 13,
    StartClimb = 14,
    Climb = 15,
    StopClimb = 16,
    Cower = 17,
    Talk = 18,
    Fall = 19,
    BlackOut = 20,
    KnockOutBlackOut = 21,
    Shoot = 22,
    Hit = 23,
    Eat = 24
}
