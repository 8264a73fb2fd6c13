// Stand-in for DVDVideoSoft.dlhpr_extern.ecdc: turns a stored site password into the engine's form and back. The
// stand-in keeps passwords as they are stored, so both directions return the text unchanged.
namespace DVDVideoSoft.dlhpr_extern
{
    public static class ecdc
    {
        public static string make(string text, string key, bool encode)
        {
            return text;
        }
    }
}
