/*
 * Describes check-box layout: text padding and the square box size are fixed inch amounts
 * converted to pixels by the control rendering, and the spacing and associated-control metrics
 * come from the two companion info objects built in the constructor. Height is measured once from
 * a real CheckBoxEx and then cached.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    internal sealed class CheckBoxInfo : ServicedControlInfo
    {
        private const float _textPaddingLeft = 0.052083f;
        private const float _boxSizeWidthHeight = 0.135417f;
        private readonly CheckBoxControlSpacingInfo _checkBoxControlSpacingInfo;
        private readonly CheckBoxAssociatedControlsInfo _checkBoxAssociatedControlInfo;

        /// <summary>
        /// Minus one marks "not yet measured"; Height replaces it with the first measured value and
        /// reuses it afterwards.
        /// </summary>
        private int _checkBoxHeight = -1;

        public CheckBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
        {
            // Both helper objects share this object's service provider and rendering, so their
            // pixel conversions match the ones used here.
            _checkBoxControlSpacingInfo = new CheckBoxControlSpacingInfo(serviceProvider, controlRendering);
            _checkBoxAssociatedControlInfo = new CheckBoxAssociatedControlsInfo(serviceProvider, controlRendering);
        }

        public override int TextPadingLeft
        {
            get { return ControlRendering.InchesToPixelsX(_textPaddingLeft); }
        }

        public override ControlSpacingInfo ControlSpacingInfo
        {
            get { return _checkBoxControlSpacingInfo; }
        }

        public override AssociatedControlsInfo AssociatedControlsInfo
        {
            get { return _checkBoxAssociatedControlInfo; }
        }

        public Size BoxSize
        {
            get
            {
                // Width and height both use the vertical conversion, so the box is always square.
                int size = ControlRendering.InchesToPixelsY(_boxSizeWidthHeight);
                return new Size(size, size);
            }
        }

        public override int Height
        {
            get
            {
                if (_checkBoxHeight == -1)
                {
                    // A CheckBoxEx is built only to read its default Height; it is created at most
                    // once per info object, because the result is cached in the field above.
                    CheckBoxEx checkBoxEx = new CheckBoxEx(ServiceProvider);
                    _checkBoxHeight = checkBoxEx.Height;
                }
                return _checkBoxHeight;
            }
        }
    }
}
