/*
 * Gives the numeric up-down editor its own ControlInfo type, which it requires, and adds nothing
 * to the base ControlInfo values.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class NumericUpDownInfo : ControlInfo
    {
        public NumericUpDownInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) :
            base(serviceProvider, controlRendering)
        {
        }
    }
}
