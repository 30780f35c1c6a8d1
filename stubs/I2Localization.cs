// Stand-in for I2 Localization's generated ScriptLocalization terms (not the plug-in itself):
// the English text of the five terms that the scripts use.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string LIKE_GAME { get { return "Do you like the game?"; } }
        public static string PLEASE_RATE { get { return "Please rate it in the store."; } }
        public static string RATE { get { return "Rate"; } }
        public static string LATER { get { return "Later"; } }
        public static string CANCEL { get { return "No, thanks"; } }
    }
}
