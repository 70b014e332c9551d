namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Windows declarations the report definition designer's message filters compare against.
	/// </summary>
	internal static class Interop
	{
		/// <summary>
		/// Window message numbers.
		/// </summary>
		internal static class WM
		{
			public const int WM_NCMOUSEMOVE = 0x00A0;
			public const int WM_KEYDOWN = 0x0100;
			public const int WM_HSCROLL = 0x0114;
			public const int WM_VSCROLL = 0x0115;
		}
	}
}
