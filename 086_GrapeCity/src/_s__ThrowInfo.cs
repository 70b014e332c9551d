/*
 * Declares _s__ThrowInfo, a fieldless 28-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
struct _s__ThrowInfo
{
}
