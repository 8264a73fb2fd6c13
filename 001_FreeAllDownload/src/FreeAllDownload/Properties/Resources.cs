/*
 * Hands out a lazily created ResourceManager whose string lookups all give null, and a blank 32×32
 * icon built from a new bitmap.
 */
namespace FreeAllDownload.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static Icon mainIcon;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new EmptyResourceManager();
                return resourceMan;
            }
        }

        internal static Icon main_icon
        {
            get
            {
                if (mainIcon == null)
                    mainIcon = Icon.FromHandle(new Bitmap(32, 32).GetHicon());
                return mainIcon;
            }
        }

        // The program ships no string resources: every name is missing.
        private sealed class EmptyResourceManager : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                return null;
            }
        }
    }
}
