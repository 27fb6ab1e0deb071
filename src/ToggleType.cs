/// <summary>
/// Toggle modes. TurnOn is 0, so an unset field means TurnOn.
/// </summary>
public enum ToggleType
{
    TurnOn = 0,
    TurnOff = 1,
    Toggle = 2
}
