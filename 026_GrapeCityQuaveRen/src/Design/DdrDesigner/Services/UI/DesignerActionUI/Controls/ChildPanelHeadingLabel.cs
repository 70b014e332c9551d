/*
 * Heading label for a child panel: it takes the current rendering's highlight and highlight-text
 * colors, aligns text middle-left, and uses a bold copy of the control font.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class ChildPanelHeadingLabel : DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx
	{
		public ChildPanelHeadingLabel(System.IServiceProvider serviceProvider)
			: base(serviceProvider, null)
		{
			var rendering = new ControlRendering(serviceProvider, null);
			BackColor = rendering.Colors.Highlight;
			ForeColor = rendering.Colors.HighlightText;
			TextAlign = ContentAlignment.MiddleLeft;
			Font = new Font(ControlInfo.Font.FontFamily, ControlInfo.Font.Size, FontStyle.Bold);
		}
	}
}
