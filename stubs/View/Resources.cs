// Stand-in for View.Resources: the images of the list view, as blank placeholders (ThreeChecks: three 16-pixel check boxes side by side).
using System.Drawing;

namespace View
{
    public static class Resources
    {
        public static Bitmap ThreeChecks { get; } = new Bitmap(48, 16);
    }
}
