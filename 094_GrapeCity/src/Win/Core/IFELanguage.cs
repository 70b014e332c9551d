using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Core
{
    /// <summary>
    /// The IME's morphological-analysis interface (msime.h), used for reading conversions and the
    /// conversion-mode capabilities. All methods return the HRESULT; the methods must stay in the
    /// interface's vtable order.
    /// </summary>
    [ComImport]
    [Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFELanguage
    {
        [PreserveSig]
        int Open();

        [PreserveSig]
        int Close();

        [PreserveSig]
        int GetJMorphResult(uint dwRequest, uint dwCMode, int cwchInput, IntPtr pwchInput, IntPtr pfCInfo, out IntPtr ppResult);

        [PreserveSig]
        int GetConversionModeCaps(out int pdwCaps);

        [PreserveSig]
        int GetPhonetic([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);

        [PreserveSig]
        int GetConversion([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);
    }
}
