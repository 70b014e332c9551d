/*
 * Declares Ole2Host, a public fieldless 224-byte value type marked as a native C++ class and as an
 * unsafe value type. It has no managed fields, so managed code sees only its fixed size and
 * sequential layout.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;

[StructLayout(LayoutKind.Sequential, Size = 224)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
[UnsafeValueType]
public struct Ole2Host
{
    /// <summary>
    /// Each of the six nested types is a public fieldless value type marked as not CLS-compliant.
    /// Five of them reserve 8 bytes, and ObjInPlaceSite reserves 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct CAdviseSink
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct CInPlaceFrame
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct ControlEventSink
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct ObjClientSite
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct ObjControlSite
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    [CLSCompliant(false)]
    public struct ObjInPlaceSite
    {
    }
}
