/*
 * Declares tagBITMAPFILEHEADER, a fieldless 14-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 14)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
struct tagBITMAPFILEHEADER
{
}
