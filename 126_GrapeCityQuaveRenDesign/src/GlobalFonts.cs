using GrapeCity.QuaveRen.Drawing.Core;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// The process-wide fonts the designer measures and draws with (DesignTimeFontFactory) and that the
	/// section document looks up by this name: the installed fonts of <see cref="FontsFactory.Instance"/>.
	/// </summary>
	public static class GlobalFonts
	{
		public static IFontsFactory Fonts => FontsFactory.Instance;
	}
}
