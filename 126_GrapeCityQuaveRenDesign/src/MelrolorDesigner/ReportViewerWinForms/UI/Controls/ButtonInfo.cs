/*
 * Rendering settings for buttons: adds a fixed text padding of 9 to what the base ControlInfo
 * builds from the service provider and renderer.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Design.MelrolorDesigner.ReportViewerWinForms.UI.Controls
{
    public sealed class ButtonInfo : ControlInfo
    {
        private const int _defaultButtonTextPadding = 9;

        public ButtonInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
            : base(serviceProvider, controlRendering)
        {

        }

        public int ButtonTextPadding => _defaultButtonTextPadding;
    }
}
