/// <summary>
/// Hit sides. Unknown is 3, so an unset field reads as Front, not Unknown.
/// </summary>
public enum HitDirection
{
    Front = 0,
    Side = 1,
    Back = 2,
    Unknown = 3
}
