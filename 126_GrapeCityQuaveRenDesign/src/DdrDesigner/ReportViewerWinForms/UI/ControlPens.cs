using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Class that has all fo the common pens that we use in the controls.
	/// </summary>
	public class ControlPens
	{
		/// <summary>
		/// Pens read the current colours on each access.
		/// </summary>
		private readonly ControlColors _colors;

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlPens" /> class.
		/// </summary>
		/// <param name="colors">The colors.</param>
		public ControlPens(ControlColors colors)
		{
			_colors = colors;
		}

		/// <summary>
		/// Gets the color of the selected text.
		/// </summary>
		/// <value>
		/// The color of the selected text.
		/// </value>
		public Pen SelectedText => new Pen(_colors.SelectedText);

		/// <summary>
		/// Gets the color of the control dark.
		/// </summary>
		/// <value>
		/// The color of the control dark.
		/// </value>
		public Pen ControlDark => new Pen(_colors.ControlDark);
	}
}
