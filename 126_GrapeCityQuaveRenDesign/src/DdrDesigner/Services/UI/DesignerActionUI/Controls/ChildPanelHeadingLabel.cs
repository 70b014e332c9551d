/*
 * Heading label for a child panel, drawn as bold text on the rendering theme's highlight colours
 * and left-aligned and vertically centred, so it stands out from the panel contents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class ChildPanelHeadingLabel : LabelEx
    {
        public ChildPanelHeadingLabel(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            ControlRendering rendering = new ControlRendering(serviceProvider);
            BackColor = rendering.Colors.Highlight;
            ForeColor = rendering.Colors.HighlightText;
            TextAlign = ContentAlignment.MiddleLeft;
            TextFormat = TextFormatFlags.TextBoxControl;
            // The bold font keeps the family and size of ControlInfo.Font and changes only the
            // style.
            Font = new Font(ControlInfo.Font.FontFamily, ControlInfo.Font.Size, FontStyle.Bold);
        }
    }
}
