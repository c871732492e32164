// Config.menu is the Create-menu prefix that GameInfo.cs's [CreateAssetMenu] attribute names.
public static class Config
{
    public const string menu = "Parkour/";
}
