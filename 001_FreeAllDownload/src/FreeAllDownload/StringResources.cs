/*
 * Six text properties, each giving its own name as a fixed word: Dot gives "Dot".
 */
namespace FreeAllDownload
{
	internal static class StringResources
	{
		internal static string Underline { get { return "Underline"; } }
		internal static string Dot { get { return "Dot"; } }
		internal static string Comma { get { return "Comma"; } }
		internal static string Dash { get { return "Dash"; } }
		internal static string Space { get { return "Space"; } }
		internal static string None { get { return "None"; } }
	}
}
