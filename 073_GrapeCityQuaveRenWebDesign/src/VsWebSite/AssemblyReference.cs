/*
 * Declares a COM interop interface for an assembly reference object, exposing read-only Name,
 * FullPath and DTE through fixed dispatch IDs. ComImport with TypeIdentifier matches the type to
 * the COM interface by its GUID, and DefaultMember makes DTE, at dispatch ID 0, the default
 * member.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VsWebSite
{
    [Guid("229F3491-6E60-4E50-90E5-7DB14B0DC004"), TypeIdentifier, ComImport, DefaultMember("DTE")]
    public interface AssemblyReference
    {
        [DispId(2)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(5)]
        string FullPath
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(0)]
        EnvDTE.DTE DTE
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
