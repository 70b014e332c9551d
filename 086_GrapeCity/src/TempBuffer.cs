/*
 * Declares TempBuffer, a fieldless 136-byte native C++ value type marked as unsafe.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
[UnsafeValueType]
struct TempBuffer
{
}
