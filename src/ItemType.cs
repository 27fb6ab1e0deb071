/// <summary>
/// Item kinds with fixed explicit values. Unknown is 0, the value of an unset field, and real items
/// start at 1.
/// </summary>
public enum ItemType
{
    Unknown = 0,
    Banana = 1,
    Coconut = 2,
    Watermelon = 3,
    Tools = 4,
    MailBag = 5,
    Letter = 6,
    Keys = 7,
    Totem = 8,
    Monkey = 9,
    Banonkey = 10,
    Burger = 11,
    Smoothie = 12,
    GlugBottle = 13,
    GlugJug = 14,
    GlueBomb = 15,
    Bomb = 16,
    BugBomb = 17,
    BananaCannon = 18,
    MedKit = 19,
    StarFruit = 20,
    Antidote = 21,
    PoliceKeys = 22,
    StoryPage = 23
}
