/*
 * Groups check-box settings as plain settable properties with no logic: alignment, color, checked
 * state, per-side border widths and an optional size.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class CheckSettings
	{
		public CheckAlignment CheckAlignment { get; set; }
		public System.Drawing.Color Color { get; set; }
		public bool IsChecked { get; set; }
		public int LeftWidthBorder { get; set; }
		public int RightWidthBorder { get; set; }
		public int TopWidthBorder { get; set; }
		public int BottomWidthBorder { get; set; }
		/// <summary>
		/// Nullable, so an unset size stays null and is distinct from zero.
		/// </summary>
		public int? CheckSizeTwips { get; set; }
		public bool NeedBorder { get; set; }
	}
}
