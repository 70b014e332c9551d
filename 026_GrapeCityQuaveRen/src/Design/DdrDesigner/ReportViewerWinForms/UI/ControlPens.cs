/*
 * Each read builds a new Pen from the shared ControlColors, and the caller then owns it.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public class ControlPens
	{
		private readonly ControlColors _colors;

		public ControlPens(ControlColors colors)
		{
			_colors = colors;
		}

		public Pen SelectedText => new Pen(_colors.SelectedText);

		public Pen ControlDark => new Pen(_colors.ControlDark);
	}
}
