/// <summary>
/// Block push states. None is 0, which is the value of an unset field.
/// </summary>
public enum BlockPushState
{
    None = 0,
    Push = 1,
    Pull = 2
}
