/*
 * Declares tagBITMAPINFOHEADER, a fieldless 40-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
struct tagBITMAPINFOHEADER
{
}
