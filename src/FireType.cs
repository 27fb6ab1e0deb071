/// <summary>
/// Firing modes. CannonRanged is 0, the value of an unset field.
/// </summary>
public enum FireType
{
    CannonRanged = 0,
    CannonClose = 1,
    Throw = 2
}
