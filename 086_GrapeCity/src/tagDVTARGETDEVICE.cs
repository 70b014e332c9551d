/*
 * Declares tagDVTARGETDEVICE, a fieldless 16-byte native C++ value type marked as unsafe.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
[UnsafeValueType]
struct tagDVTARGETDEVICE
{
}
