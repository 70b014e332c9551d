namespace DataDynamics.QuaveRen.Interop
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Windows OLE client site interface, as the insert object dialog's structure names it; the
	/// dialog passes it as null, so no member is declared (Windows only).
	/// </summary>
	[ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IOleClientSite
	{
	}

	/// <summary>
	/// The Windows structured storage interface, as the insert object dialog's structure names it;
	/// the dialog passes it as null, so no member is declared (Windows only).
	/// </summary>
	[ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IStorage
	{
	}
}
