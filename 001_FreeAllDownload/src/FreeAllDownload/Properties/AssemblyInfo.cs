using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyProduct("FreeAllDownload")]
[assembly: InternalsVisibleTo("Tests")]
