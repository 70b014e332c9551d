/*
 * Gives the list view its height by converting a fixed inch measure to pixels through
 * ControlRendering.InchesToPixelsY; everything else comes from ControlInfo.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal class ListViewInfo : ControlInfo
    {
        private const float _listViewHeight = 1.14583f;

        public ListViewInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(
            serviceProvider, controlRendering)
        {
        }

        public override int Height => ControlRendering.InchesToPixelsY(_listViewHeight);
    }
}
