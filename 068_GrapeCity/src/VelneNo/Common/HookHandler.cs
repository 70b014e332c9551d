/*
 * Callback in native hook-procedure shape: an int code, two pointer-sized arguments, a
 * pointer-sized result.
 */
namespace VelneNo.Common
{
    using System;

    internal delegate IntPtr HookHandler(int ncode, IntPtr wparam, IntPtr lparam);
}
