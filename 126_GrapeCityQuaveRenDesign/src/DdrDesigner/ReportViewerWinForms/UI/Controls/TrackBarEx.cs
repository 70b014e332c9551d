/*
 * Track bar that takes its font from the ControlRendering info looked up for this type, and
 * exposes that info and an indent level for layout; the rendering object is used only in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public sealed class TrackBarEx : TrackBar, ILayoutControl, ILayoutIndentable
    {
        private readonly TrackBarInfo _controlInfo;
        private int _indentions;

        public TrackBarEx(IServiceProvider serviceProvider)
        {
            var controlRendering = new ControlRendering(serviceProvider, null);
            _controlInfo = controlRendering.ControlInfo(typeof(TrackBarEx)) as TrackBarInfo;
            Font = _controlInfo.Font;
        }

        public ControlInfo ControlInfo
        {
            get { return _controlInfo; }
        }

        public int Indentions
        {
            get { return _indentions; }
            set { _indentions = value; }
        }
    }
}
