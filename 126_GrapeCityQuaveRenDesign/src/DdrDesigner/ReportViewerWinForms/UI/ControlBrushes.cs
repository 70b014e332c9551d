using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	///   Provides a set of GDI+ brushes sourced from <see cref="ControlColors" />.
	/// </summary>
	public class ControlBrushes
	{
		/// <summary>
		/// Colours are read through this reference on every access, so changes to the ControlColors
		/// instance show up in brushes created afterwards.
		/// </summary>
		private readonly ControlColors _colors;

		/// <summary>
		///   Initializes a new instance of the <see cref="ControlBrushes" /> class.
		/// </summary>
		/// <param name="colors">The standard colors to use.</param>
		public ControlBrushes(ControlColors colors)
		{
			_colors = colors;
		}

		/// <summary>
		/// Gets the background control brash.
		/// </summary>
		/// <value>
		/// The control background brash.
		/// </value>
		public Brush ControlBackground => new SolidBrush(_colors.ControlBackground);

		/// <summary>
		/// Gets the focused brash.
		/// </summary>
		/// <value>
		/// The focused brash.
		/// </value>
		public Brush Focused => new SolidBrush(_colors.Focus);

		/// <summary>
		/// Gets the selected brash.
		/// </summary>
		/// <value>
		/// The selected brash.
		/// </value>
		public Brush Selected => new SolidBrush(_colors.Selected);

		/// <summary>
		/// Creates the control brush.
		/// </summary>
		/// <param name="rectangle">The bounding rectangle.</param>
		/// <param name="angle">The gradient angle.</param>
		/// <returns>A brush.</returns>
		public Brush CreateControlBrush(Rectangle rectangle, float angle)
		{
			// The gradient runs from ControlStart (lighter) to ControlEnd (darker) across the
			// rectangle at the given angle; the caller disposes the brush. An empty rectangle is
			// not valid for LinearGradientBrush.
			return new System.Drawing.Drawing2D.LinearGradientBrush(
				rectangle,
				_colors.ControlStart,
				_colors.ControlEnd,
				angle);
		}

		/// <summary>
		/// Creates the control light brush.
		/// </summary>
		/// <param name="rectangle">The bounding rectangle.</param>
		/// <param name="angle">The gradient angle.</param>
		/// <returns>A brush.</returns>
		public Brush CreateControlLightBrush(Rectangle rectangle, float angle)
		{
			return new System.Drawing.Drawing2D.LinearGradientBrush(
				rectangle,
				_colors.ControlStartLight,
				_colors.ControlEndLight,
				angle);
		}

		/// <summary>
		/// Gets the active caption text brush.
		/// </summary>
		/// <value>
		/// The active caption text brush.
		/// </value>
		public Brush ActiveCaptionText => new SolidBrush(_colors.ActiveCaptionText);

		/// <summary>
		/// Gets the window text control brash.
		/// </summary>
		/// <value>
		/// The window text control brash.
		/// </value>
		public Brush WindowText => SystemBrushes.WindowText;
	}
}
