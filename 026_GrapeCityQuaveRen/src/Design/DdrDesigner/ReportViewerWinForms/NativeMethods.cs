using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms
{
	/// <summary>
	/// System colours by their Windows colour index, as the designer's control colours read them.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Windows system colour indexes (the values GetSysColor takes).
		/// </summary>
		internal enum SysColorIndex
		{
			COLOR_GRADIENTACTIVECAPTION = 27,
			COLOR_GRADIENTINACTIVECAPTION = 28,
		}

		/// <summary>
		/// The system colour of the given index, read through the framework's system colour table
		/// (which reads GetSysColor on Windows and the desktop theme elsewhere).
		/// </summary>
		internal static Color GetSysColorEx(SysColorIndex index)
		{
			switch (index)
			{
				case SysColorIndex.COLOR_GRADIENTACTIVECAPTION:
					return SystemColors.GradientActiveCaption;
				case SysColorIndex.COLOR_GRADIENTINACTIVECAPTION:
					return SystemColors.GradientInactiveCaption;
				default:
					return Color.Empty;
			}
		}
	}
}
