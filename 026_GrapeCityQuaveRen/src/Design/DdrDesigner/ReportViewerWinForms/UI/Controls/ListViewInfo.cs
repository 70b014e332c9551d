/*
 * Supplies list view sizing for the control layout: the height is a fixed 1.14583 inches, which
 * the control rendering converts to vertical pixels.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal class ListViewInfo : ControlInfo
    {
        private const float _listViewHeight = 1.14583f;

        public ListViewInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) :
            base(serviceProvider, controlRendering)
        {
        }

        public override int Height => ControlRendering.InchesToPixelsY(_listViewHeight);
    }
}
