/*
 * Bold heading label for a group of controls, in the theme's normal control-text colour, with a
 * border drawn only along its bottom edge to separate the heading from the controls below.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class ControlGroupHeadingLabel : LabelEx
    {
        public ControlGroupHeadingLabel(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            ControlRendering rendering = new ControlRendering(serviceProvider);
            ForeColor = rendering.Colors.ControlText;
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Font = new Font(ControlInfo.Font.FontFamily, ControlInfo.Font.Size, FontStyle.Bold);
            // Add a border separator.
            BorderEdgeStyle = EdgeStyle.Default;
            // With only the bottom edge set, no frame is drawn around the text, just a rule under
            // it.
            BorderEdges = Edges.Bottom;
        }
    }
}
