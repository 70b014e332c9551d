/*
 * Turns ControlColors into GDI+ brushes. Each property read or Create call builds a new brush from
 * the current colors, so the caller owns it and disposes it; WindowText instead returns the shared
 * system brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public class ControlBrushes
	{
		private readonly ControlColors _colors;

		public ControlBrushes(ControlColors colors)
		{
			_colors = colors;
		}

		public Brush ControlBackground => new SolidBrush(_colors.ControlBackground);

		/// <summary>
		/// The gradient runs from ControlStart to ControlEnd at the given angle across the
		/// rectangle.
		/// </summary>
		public Brush CreateControlBrush(Rectangle rectangle, float angle)
		{
			return new LinearGradientBrush(rectangle, _colors.ControlStart, _colors.ControlEnd, angle);
		}

		public Brush CreateControlLightBrush(Rectangle rectangle, float angle)
		{
			return new LinearGradientBrush(
				rectangle,
				_colors.ControlStartLight,
				_colors.ControlEndLight,
				angle);
		}

		public Brush Focused => new SolidBrush(_colors.Focus);

		public Brush Selected => new SolidBrush(_colors.Selected);

		public Brush ActiveCaptionText => new SolidBrush(_colors.ActiveCaptionText);

		public Brush WindowText => SystemBrushes.WindowText;
	}
}
