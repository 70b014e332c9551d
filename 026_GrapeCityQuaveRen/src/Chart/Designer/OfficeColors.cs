/*
 * Holds a fixed palette of static read-only colors: a background, a border, and start and end
 * color pairs for the normal, current, hot, selected and hot-selected states. The current and
 * selected pairs share the same values, and the hot-selected pair combines the hot start color
 * with the selected end color.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal sealed class OfficeColors
	{
		public OfficeColors()
		{
		}

		#region public stuff
		public static readonly Color BackColor              = Color.AliceBlue;
		public static readonly Color NormalStartColor		= Color.FromArgb(202, 225, 252);
		public static readonly Color NormalEndColor			= Color.FromArgb(125, 165, 224);
		public static readonly Color CurrentStartColor		= Color.FromArgb( 89, 135, 214);
		public static readonly Color CurrentEndColor		= Color.FromArgb(	3,  56, 147);
		public static readonly Color HotStartColor			= Color.FromArgb(255, 244, 204);
		public static readonly Color HotEndColor			= Color.FromArgb(255, 214, 154);
		public static readonly Color SelectedStartColor		= Color.FromArgb( 89, 135, 214);
		public static readonly Color SelectedEndColor		= Color.FromArgb(	3,  56, 147);
		public static readonly Color HotSelectedStartColor	= Color.FromArgb(255, 244, 204);
		public static readonly Color HotSelectedEndColor	= Color.FromArgb(	3,  56, 147);
		public static readonly Color BorderColor			= Color.FromArgb(  0,  45, 150);

		#endregion
	}
}
