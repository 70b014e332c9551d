/*
 * Turns fixed inch values into pixel metrics for controls associated with a check box, using the
 * control rendering's horizontal conversion for the indent and its vertical conversion for the
 * spacing.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class CheckBoxAssociatedControlsInfo : AssociatedControlsInfo
    {
        /// <summary>
        /// About one sixth of an inch, converted with InchesToPixelsX on each read; the zero
        /// spacing below converts to no vertical gap.
        /// </summary>
        private const float _controlIndent = 0.16667f;
        private const float _controlSpacing = 0f;

        public CheckBoxAssociatedControlsInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
        {
        }

        public override int ControlIndent
        {
            get { return ControlRendering.InchesToPixelsX(_controlIndent); }
        }

        public override int ControlSpacing
        {
            get { return ControlRendering.InchesToPixelsY(_controlSpacing); }
        }
    }
}
