/// <summary>
/// Profile screen states. Opening is 0, the value of an unset field.
/// </summary>
public enum ProfileScreenState
{
    Opening = 0,
    Eula = 1,
    SelectProfile = 2,
    Delete = 3,
    SelectDelete = 4,
    ScaleGUI = 5,
    TutorialOpt = 6
}
