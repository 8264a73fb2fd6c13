/*
 * Static one-line wrappers that DownloadListStore calls for string and path work, file and
 * directory access, XmlReader and XmlWriter steps, list access, loading and saving images, and the
 * Windows Forms message pump. Most of them take object parameters and cast them to the real type
 * inside, so passing the wrong type throws InvalidCastException at run time instead of failing to
 * compile. Every one is marked NoInlining, so each stays its own call. They keep no state, and
 * each returns whatever the wrapped framework call returns.
 */
using System;

namespace DownloadStorage
{
    partial class DownloadListStore
    {
        /// <summary>
        /// Used with typeof(...).TypeHandle to get the Type back. GetTypeName then casts it to
        /// MemberInfo and returns the simple name without its namespace, for example
        /// DownloadListStore for the store's logger.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Type GetTypeOf(System.RuntimeTypeHandle handle) { return System.Type.GetTypeFromHandle(handle); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetTypeName(object type) { return ((System.Reflection.MemberInfo)type).Name; }

        /// <summary>
        /// Path.Combine drops first when second is rooted, so combining a folder with a rooted path
        /// returns that rooted path unchanged. A null argument throws ArgumentNullException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CombinePath(object first, object second) { return System.IO.Path.Combine((string)first, (string)second); }

        /// <summary>
        /// Concatenation treats null as empty, so ConcatStrings(null, "x") returns "x". JoinUrls
        /// relies on this when it adds its first URL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second) { return (string)first + (string)second; }

        /// <summary>
        /// File.Exists returns false instead of throwing for a null, empty or invalid path and when
        /// access is denied, so callers treat all of these as no file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path) { return System.IO.File.Exists((string)path); }

        /// <summary>
        /// string.EndsWith(string) with no comparison argument compares using the current culture.
        /// A null text throws NullReferenceException after the cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool EndsWithText(object text, object suffix) { return ((string)text).EndsWith((string)suffix); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToCharArray2(object text) { return ((string)text).ToCharArray(); }

        /// <summary>
        /// TrimEnd removes every trailing character that appears anywhere in the set, not a suffix
        /// string. For example, trimming the set {'x'} from "abxx" gives "ab".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object TrimEndChars(object text, object chars) { return ((string)text).TrimEnd((char[])chars); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFileNameOf(object path) { return System.IO.Path.GetFileName((string)path); }

        /// <summary>
        /// Directory.Move throws IOException when the destination already exists; the constructor's
        /// catch handles that.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void MoveDirectory(object source, object destination) { System.IO.Directory.Move((string)source, (string)destination); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetMessage(object exception) { return ((System.Exception)exception).Message; }

        /// <summary>
        /// True for both null and empty, so a result that is still null counts as empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyText(object text) { return string.IsNullOrEmpty((string)text); }

        /// <summary>
        /// The cast is to List&lt;DliItem&gt;; any other collection type throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearList(object list) { ((System.Collections.Generic.List<AlnoZa.Utils.DliItem>)list).Clear(); }

        /// <summary>
        /// string.Format with one argument fills the {0} placeholder; a null argument is formatted
        /// as empty text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object arg) { return string.Format((string)format, arg); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseReader(object reader) { ((System.Xml.XmlReader)reader).Close(); }

        /// <summary>
        /// Returns false at the end of input. Malformed XML throws XmlException, which goes up to
        /// the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ReadNode(object reader) { return ((System.Xml.XmlReader)reader).Read(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Xml.XmlNodeType GetNodeType(object reader) { return ((System.Xml.XmlReader)reader).NodeType; }

        /// <summary>
        /// IsStartElement first calls MoveToContent, skipping whitespace, comments and processing
        /// instructions, so the reader may move forward before the name is tested.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsStartElementNamed(object reader, object name) { return ((System.Xml.XmlReader)reader).IsStartElement((string)name); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetElementName(object reader) { return ((System.Xml.XmlReader)reader).Name; }

        /// <summary>
        /// Returns null when the current element has no attribute of that name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAttributeValue(object reader, object name) { return ((System.Xml.XmlReader)reader).GetAttribute((string)name); }

        /// <summary>
        /// Ordinal instance Equals: a null first argument throws NullReferenceException, and a null
        /// second argument gives false. NamesEqual and NamesNotEqual below use ==, which accepts
        /// null on either side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool EqualsText(object first, object second) { return ((string)first).Equals((string)second); }

        /// <summary>
        /// Application.DoEvents handles pending window messages, so other UI event handlers can run
        /// in the middle of a read loop.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ProcessMessages() { System.Windows.Forms.Application.DoEvents(); }

        /// <summary>
        /// Image.FromFile keeps the file open while the image lives, and throws for a missing file
        /// or an unsupported format.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LoadImageFile(object path) { return System.Drawing.Image.FromFile((string)path); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsEmptyElement(object reader) { return ((System.Xml.XmlReader)reader).IsEmptyElement; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool NamesEqual(object first, object second) { return (string)first == (string)second; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool NamesNotEqual(object first, object second) { return (string)first != (string)second; }

        /// <summary>
        /// Does nothing when the folder already exists, and creates any missing parent folders.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateDirectory(object path) { return System.IO.Directory.CreateDirectory((string)path); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteStartDocument2(object writer) { ((System.Xml.XmlWriter)writer).WriteStartDocument(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteStartElement2(object writer, object name) { ((System.Xml.XmlWriter)writer).WriteStartElement((string)name); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteAttribute(object writer, object name, object value) { ((System.Xml.XmlWriter)writer).WriteAttributeString((string)name, (string)value); }

        /// <summary>
        /// Always writes a separate closing tag, even for an element with no content.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteFullEndElement2(object writer) { ((System.Xml.XmlWriter)writer).WriteFullEndElement(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetCount(object list) { return ((System.Collections.Generic.List<AlnoZa.Utils.DliItem>)list).Count; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void FlushWriter(object writer) { ((System.Xml.XmlWriter)writer).Flush(); }

        /// <summary>
        /// Local time, not UTC.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.DateTime GetNow() { return System.DateTime.Now; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatThreeArgs(object format, object first, object second) { return string.Format((string)format, first, second); }

        /// <summary>
        /// A null image throws NullReferenceException after the cast; callers catch this and write
        /// an empty image attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SaveImage(object image, object path) { ((System.Drawing.Image)image).Save((string)path); }

        /// <summary>
        /// Writes the self-closing form when the element has no content, as for sub items.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteEndElement2(object writer) { ((System.Xml.XmlWriter)writer).WriteEndElement(); }
    }
}
