/*
 * Declares FMap, a fieldless 40-byte native C++ value type, with a nested fieldless 32-byte
 * internal type named CAssoc.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
struct FMap
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    [MiscellaneousBits(65)]
    [DebugInfoInPDB]
    internal struct CAssoc
    {
    }
}
