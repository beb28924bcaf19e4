namespace Quaberex_GarlaNix
{
    /// <summary>
    /// One language of the program: its code without brackets (e.g. "hy") and its own name.
    /// </summary>
    public class DATA_WEBLANGUAGES_CLASS
    {
        public string LangCodeXX { get; set; }
        public string LangNative { get; set; }
    }
}
