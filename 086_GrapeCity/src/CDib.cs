/*
 * Declares CDib, a fieldless 24-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
struct CDib
{
}
