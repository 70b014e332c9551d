/*
 * Supplies list box sizing for the control layout: the height is a fixed 0.666667 inches, which
 * the control rendering converts to vertical pixels.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    using System;

    internal sealed class ListBoxInfo : ControlInfo
    {
        private const float _listBoxHeight = 0.666667f;

        public ListBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) :
            base(serviceProvider, controlRendering)
        {
        }

        public override int Height => this.ControlRendering.InchesToPixelsY(_listBoxHeight);
    }
}
