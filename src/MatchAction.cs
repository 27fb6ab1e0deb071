/// <summary>
/// Match outcomes. None is 0, so an unset field means no action.
/// </summary>
public enum MatchAction
{
    None = 0,
    Shuffle = 1,
    AddBanana = 2
}
