/// <summary>
/// Attachment points. Unknown is 0, so an unset field reads as Unknown.
/// </summary>
public enum ItemAttachPoint
{
    Unknown = 0,
    Head = 1,
    LeftHand = 2,
    RightHand = 3,
    Base = 4
}
