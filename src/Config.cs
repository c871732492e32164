// The game's own Config class (missing from the sources): only Config.menu, the Create-menu prefix that
// GameInfo.cs's [CreateAssetMenu] attribute names.
public static class Config
{
    public const string menu = "Parkour/";
}
