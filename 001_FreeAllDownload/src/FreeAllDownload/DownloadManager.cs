/*
 * Binds two native library exports as static P/Invoke methods using the cdecl convention.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace FreeAllDownload
{
    public class DownloadManager
    {
        /// <summary>
        /// The library is resolved by this file name when a declared method is first called, not
        /// when the class loads.
        /// </summary>
        const string DLL_NAME = @"dlmgr.dll";

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void dlmgr_setDownloadThreadCount(UInt32 count);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern Int32 dlmgr_getErrorCode(UInt64 dlID);
    }
}
