/*
 * Declares a COM interface, matched by its GUID, whose one method passes a bitmap byte buffer, its
 * pixel size, row order and a background value across the COM boundary.
 */
namespace Microsoft.VisualStudio.Shell.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier]
    [Guid("2B70EA30-51F2-48BB-ABA8-051946A37283")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVsUIShell5
    {
        /// <summary>
        /// SizeParamIndex=0 makes the marshaler take the array's element count from dwBitmapLength,
        /// so that argument describes pBitmap.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ThemeDIBits([In] uint dwBitmapLength, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex=0)] byte[] pBitmap, [In] uint dwPixelWidth, [In] uint dwPixelHeight, [In] bool fIsTopDownBitmap, [In] uint crBackground);
    }
}
