/// <summary>
/// Two play states. Capture is 0, the value of an unset field.
/// </summary>
public enum GamePlayState
{
    Capture = 0,
    Shoot = 1
}
