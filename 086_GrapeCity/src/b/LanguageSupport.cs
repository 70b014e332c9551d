/*
 * Declares LanguageSupport in namespace b as a fieldless 8-byte value type marked as native C++.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

namespace b
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    struct LanguageSupport
    {
    }
}
