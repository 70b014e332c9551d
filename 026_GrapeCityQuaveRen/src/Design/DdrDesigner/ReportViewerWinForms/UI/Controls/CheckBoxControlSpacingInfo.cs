/*
 * Gives the vertical gaps used when laying out check boxes, returning fixed inch amounts through
 * the control rendering's InchesToPixelsY on every read. As a result, the pixel values follow
 * whatever conversion the rendering applies at the time they are read.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class CheckBoxControlSpacingInfo : ControlSpacingInfo
    {
        /// <summary>
        /// About one twelfth of an inch between a header and its label.
        /// </summary>
        private const float _betweenHeaderLabel = 0.083333f;
        private const float _betweenStandardControls = 0f;
        /// <summary>
        /// A sixteenth of an inch, returned by BetweenAssociatedControlGroups rather than by a
        /// property of the same name.
        /// </summary>
        private const float _betweenAssociatedControls = 0.0625f;

        public CheckBoxControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
        {
        }

        public override int BetweenHeaderLabel
        {
            get { return ControlRendering.InchesToPixelsY(_betweenHeaderLabel); }
        }

        public override int BetweenAssociatedControlGroups
        {
            get { return ControlRendering.InchesToPixelsY(_betweenAssociatedControls); }
        }

        public override int BetweenStandardControls
        {
            get { return ControlRendering.InchesToPixelsY(_betweenStandardControls); }
        }
    }
}
