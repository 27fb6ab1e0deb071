/// <summary>
/// Two square states. Off is 0, so an unset field means Off.
/// </summary>
public enum SquareState
{
    Off = 0,
    On = 1
}
