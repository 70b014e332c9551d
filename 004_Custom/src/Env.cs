/*
 * Reports a 64-bit process when pointers are eight bytes wide.
 */
using System;

namespace Custom
{
    internal static class Env
    {
        public static bool Is64BitProcess
        {
            get { return IntPtr.Size == 8; }
        }
    }
}
