/*
 * Imports the COM interface ICorRuntimeHost for enumerating application domains: EnumDomains opens
 * a handle, NextDomain reads domains from it, and CloseEnum releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace mscoree
{
    [Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [TypeIdentifier]
    public interface ICorRuntimeHost
    {
        void EnumDomains(out IntPtr hEnum);

        void NextDomain(
            [In] IntPtr hEnum,
            [MarshalAs(UnmanagedType.IUnknown)] out object pAppDomain);

        void CloseEnum([In] IntPtr hEnum);
    }
}
