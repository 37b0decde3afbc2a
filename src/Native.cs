/*
 * Declares kernel32 entry points for loading, looking up and freeing native DLLs at run time and
 * for changing where Windows searches for them.
 */
using System;
using System.Runtime.InteropServices;

namespace WelleNex
{
    static class NativeMethods
    {
        #region Library Loading

        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);
        /// <summary>
        /// Marshals procName as ANSI, the only form of this export, and returns IntPtr.Zero for an
        /// unknown name.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        #endregion //#region Library Loading

        #region PATH Environment variable setting

        [DllImport("kernel32.dll")]
        public static extern bool SetDllDirectory(string path);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern Int32 AddDllDirectory(string path);

        /// <summary>
        /// Returns an already-loaded module without adding a reference.
        /// </summary>
        [DllImport("kernel32.dll")] // https://msdn.microsoft.com/en-us/library/windows/desktop/ms683200(v=vs.85).aspx
        public static extern IntPtr GetModuleHandle(string path);

        #endregion //#region PATH Environment variable setting
    }
}
