/// <summary>
/// Jewel kinds. Unknown is -1, so default(JewelType) is Chimp, not Unknown.
/// </summary>
public enum JewelType
{
    Unknown = -1,
    Chimp = 0,
    Howler = 1,
    Mandrill = 2,
    Squirrel = 3
}
