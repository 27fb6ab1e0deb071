/// <summary>
/// Sprite kinds whose integer values index SpriteManager.spriteObjects: CreateSprite casts the
/// value to int and uses it as the array position. Each prefab must therefore sit at the slot equal
/// to its value, and adding a member needs a matching slot. Unknown is -1, which CreateSprite
/// rejects, so default(SpriteType) is CharacterMainMale rather than Unknown.
/// </summary>
public enum SpriteType
{
    Unknown = -1,

    CharacterMainMale = 0,
    CharacterMainFemale = 1, 
    CharacterMonkeyChimp = 2,
    CharacterMonkeyMandrill = 3,
    CharacterMonkeySquirrel = 4,
    CharacterMonkeyProboscis = 5, 
    CharacterMonkeyHowler = 6,
    CharacterStoryTandee = 7,
    CharacterStoryScott = 8,
    CharacterStoryFrank = 9,
    CharacterStoryLance = 10,
    CharacterStoryHenry = 11,
    CharacterStoryTess = 12,
    CharacterStoryLaida = 13,
    CharacterStoryLaidaParents = 14,
    CharacterStoryPunk = 15,
    CharacterStoryPygmyFairies = 16,

    ItemBanonkey = 17,
    ItemBanana = 18,
    ItemRedBanana = 19,
    ItemBushelBananas = 20,
    ItemBananaPeel = 21,
    ItemJuice = 22,
    ItemCoconut = 23,
    ItemAnts = 24,
    ItemWatermelon = 25,
    ItemBananaBread = 26,
    ItemPumpkinBread = 27,
    ItemTruck = 28,
    ItemTruckLarge = 29,
    ItemTranqGun = 30,
    ItemBlueDart = 31,
    ItemRedDart = 32,
    ItemNet = 33,
    ItemRocketNet = 34,
    ItemLargeFan = 35,
    ItemHedgeClippers = 36,
    ItemHedgeClippersUpgrade = 37,
    ItemPlane = 38,
    ItemGloves = 39,
    ItemThickGloves = 40,
    ItemWalkyTalky = 41,
    ItemLadder = 42,
    ItemHat = 43,
    ItemClub = 44,
    ItemBarrel = 45,
    ItemSwing = 46,
    ItemMopBucket = 47,
    ItemMerryPush = 48,
    ItemMerryRide = 49,
    ItemBall = 50,
    CharacterMonkeyChimpPlane = 51,
    CharacterMainPlane = 52,
    ItemMailSack = 53,
    ItemLetter = 54,
    ItemKeys = 55,
    ItemTools = 56,

    CharacterStoryMonumentGuy = 57,
    
    ItemBananaBurger = 58
}
