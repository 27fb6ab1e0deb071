/// <summary>
/// Simon game states. Start is 0, the value of an unset field.
/// </summary>
public enum SimonState
{
    Start = 0,
    Pattern = 1,
    Guess = 2,
    Wrong = 3
}
