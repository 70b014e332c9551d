/*
 * Heading label for a group of controls: bold text in the rendering's control-text colour, aligned
 * middle-left, with only a bottom border.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class ControlGroupHeadingLabel : LabelEx
    {
        public ControlGroupHeadingLabel(IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            var cr = new ControlRendering(serviceProvider, null);
            ForeColor = cr.Colors.ControlText;
            TextAlign = ContentAlignment.MiddleLeft;
            // Bold variant of the shared control font, keeping its family and size.
            Font = new Font(ControlInfo.Font.FontFamily, ControlInfo.Font.Size, FontStyle.Bold);
            BorderEdgeStyle = EdgeStyle.Default;
            BorderEdges = Edges.Bottom;
        }
    }
}
