/*
 * Declares _s__RTTIBaseClassDescriptor2, a fieldless 36-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
struct _s__RTTIBaseClassDescriptor2
{
}
