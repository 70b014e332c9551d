/*
 * Styles a label as a bold, left-aligned group heading in the themed text color, with a border
 * under it.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls {
	internal sealed class ControlGroupHeadingLabel : LabelEx {
		public ControlGroupHeadingLabel(IServiceProvider serviceProvider) : base(serviceProvider) {
			var controlRendering = new ControlRendering(serviceProvider);
			ForeColor = controlRendering.Colors.ControlText;
			TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// Copies the family and size from ControlInfo.Font, so only the weight changes to
			// bold.
			Font = new System.Drawing.Font(ControlInfo.Font.FontFamily, ControlInfo.Font.Size,
				System.Drawing.FontStyle.Bold);
			BorderEdgeStyle = EdgeStyle.Default;
			// Only the bottom edge is drawn.
			BorderEdges = Edges.Bottom;
		}
	}
}
