/*
 * Declares the COM command-target interface for querying and executing commands, along with the
 * OLECMDF flags that report a command's state.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.VisualStudio.Designers;

namespace DataDynamics.QuaveRen.Interop
{
    /// <summary>
    /// ComImport with this Guid binds to the existing IUnknown-based interface, so its methods must
    /// stay in vtable order, QueryStatus before Exec.
    /// </summary>
    [ComVisible(true)]
    [Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    internal interface IOleCommandTarget
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT as an int instead of turning a failure into an
        /// exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig()]
        int QueryStatus(ref Guid pguidCmdGroup, int cCmds, [In, Out] tagOLECMD prgCmds, [In, Out] IntPtr pCmdText);

        [PreserveSig()]
        [return: MarshalAs(UnmanagedType.I4)]
        int Exec(ref Guid pguidCmdGroup, int nCmdID, int nCmdexecopt, [MarshalAs(UnmanagedType.LPArray), In] object[] pvaIn, IntPtr pvaOut);
    }

    /// <summary>
    /// The flags are distinct powers of two and combine with OR, e.g. OLECMDF_SUPPORTED |
    /// OLECMDF_ENABLED is 3.
    /// </summary>
    internal enum OLECMDF
    {
        OLECMDF_DEFHIDEONCTXTMENU = 32,
        OLECMDF_ENABLED = 2,
        OLECMDF_INVISIBLE = 16,
        OLECMDF_LATCHED = 4,
        OLECMDF_NINCHED = 8,
        OLECMDF_SUPPORTED = 1,
    }
}
