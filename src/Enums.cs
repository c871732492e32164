// Characters and Skins have one member per character / skin of Resources/GameInfo.json (the code counts
// them with Enum.GetValues and casts indexes to them); Skin1 = 0 is the skin every character starts with.

public enum Characters
{
    Character1,
    Character2,
    Character3,
    Character4
}

public enum Skins
{
    Skin1,
    Skin2,
    Skin3
}

public enum CharacterData
{
    Speed,
    Mastery,
    Tricks
}

// Names match the keys of the remote config's RespectForGame object (parsed with Enum.Parse).
public enum GameMode
{
    TimeRace,
    CheckpointRun
}

public enum LocationStatus
{
    Available,
    NotAvailable,
    Vip
}

// The rival's difficulty (EnemyBehaviour.difficulty); no level sets one, so it stays at its default.
public enum Difficulties
{
}

public enum MusicID
{
    None
}

public enum TypeOfDevice
{
    iphone,
    ipad,
    iphoneX
}

// Hints = 0: TutorialSettings stage 0 is the "run forward" hint that GamePanel shows after the
// run-hint delay.
public enum TutorialType
{
    Hints
}

public enum PurchaseType
{
    money,
    free
}
