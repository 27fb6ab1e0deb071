/// <summary>
/// Character kinds with explicit values, so reordering members keeps each number. Unknown is 0,
/// which is the value of an unset field.
/// </summary>
public enum CharacterType
{
    Unknown = 0,
    Main = 1,
    Henry = 2,
    Frank = 3,
    Tess = 4, 
    Bystander = 5,
    Mandrill = 6,
    Chimp = 7,
    Howler = 8,
    Squirrel = 9,
    Gorilla = 10,
    Mandros = 11,
    Dragonfly = 12,
    Spider = 13,
    AttractTotem = 14,
    CurseTotem = 15,
    HealTotem = 16,
    LaserTotem = 17,
    RepelTotem = 18,
    PoisonPlant = 19,
    MonkeyTotem = 20,
    Proboscis = 21
}
