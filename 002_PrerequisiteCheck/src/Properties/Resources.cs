using System.Drawing;

namespace PrerequisiteCheck.Properties
{
	// The state icons. The art is not in the first commit: blank placeholders of the icons' size.
	internal static class Resources
	{
		internal static Bitmap Ok { get; } = new Bitmap(16, 16);

		internal static Bitmap Warning { get; } = new Bitmap(16, 16);
	}
}
