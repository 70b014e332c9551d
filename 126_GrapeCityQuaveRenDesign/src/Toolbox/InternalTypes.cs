/*
 * Declares small toolbox enums for background, border, button, listbar, image alignment and scroll
 * direction styles. It also declares a COM import of the OLE command target interface. That
 * interface uses IUnknown layout and PreserveSig, so QueryStatus and Exec hand back HRESULT codes
 * as ints instead of throwing, and callers must check them.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	// BackgroundStyle Enumeration
	internal enum BackgroundStyle
	{
		Normal,
		GradientVertical,
		GradientHorizontal,
		Picture
	}

	// BorderStyle Enumeration
	internal enum BorderStyle
	{
		Normal,
		Flat
	}

	// ButtonStyle Enumeration
	internal enum ButtonStyle
	{
		Normal,
		Check
	}

	// GroupListbarStyle Enumeration
	internal enum GroupListbarStyle
	{
		Office,
		VisualStudio
	}

	// ImageAlignment Enumeration
	internal enum ImageAlignment
	{
		Left,
		Top,
		Right,
		Bottom
	}

	// ScrollDirection Enumeration
	internal enum ScrollDirection
	{
		Left,
		Top,
		Right,
		Bottom
	}
}

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// ComImport with this Guid lets the runtime cast a COM object to this interface when the
	/// object implements the matching interface ID.
	/// </summary>
	[ComImport]
	[Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.ComVisible( true )]
	internal interface IOleCommandTarget
	{
		/// <summary>
		/// PreserveSig keeps the raw HRESULT, so a failure comes back as a negative int rather than
		/// as an exception.
		/// </summary>
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.I4)]
		int QueryStatus(
			ref System.Guid pguidCmdGroup,
			int cCmds,
			[In, Out] OLECMD prgCmds,
			[In, Out] System.IntPtr pCmdText
			);

		[PreserveSig]
		[return: MarshalAs(UnmanagedType.I4)]
		int Exec(
			ref System.Guid pguidCmdGroup,
			int nCmdID,
			int nCmdexecopt,
			[MarshalAs(UnmanagedType.LPArray)]
			[In] object[] pvaIn,
			System.IntPtr pvaOut
			);
	}
}
