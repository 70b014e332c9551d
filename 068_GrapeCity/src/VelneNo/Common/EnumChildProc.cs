/*
 * Callback taking a window handle and a caller-supplied pointer and returning a bool.
 */
namespace VelneNo.Common
{
    using System;

    internal delegate bool EnumChildProc(IntPtr hwnd, IntPtr lparam);
}
