/*
 * Declares _POINTL, a fieldless 8-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
struct _POINTL
{
}
