/*
 * Lays out a circle reference line label in two passes. The standard
 * _CircleReferencelineLabelLayouter places the label first. Then, for Inside and Outside positions
 * only, the label is shifted by an offset given as a "dx,dy" string. The label option is captured
 * in the constructor. layout reads the offset through IKrewRadarReferenceLineLabelOffsetOption,
 * wrapping a plain option when needed, and _getOffset turns the string into two numbers.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _KrewRadarReferenceLineLabelLayout : IReferenceLineLabelLayout
    {
        private readonly IOverlayLabelOption _label;

        private readonly ICircleReferenceLineCartesianOverlayItemView _referenceLine;

        public _KrewRadarReferenceLineLabelLayout(ICircleReferenceLineCartesianOverlayItemView referenceLine)
        {
            _label = referenceLine._cartesianReferenceLineOverlayView()._referenceLineOverlayDefinition()._option
                .label;
            _referenceLine = referenceLine;
        }

        /**
        * @member GrapeCity.DataVisualization.Chart._KrewRadarReferenceLineLabelLayout#layout
        */
        public void layout(IRender render, IRenderContext context)
        {
            OverlayLabelPosition labelPosition;
            IKrewRadarReferenceLineLabelOffsetOption labelOption = null;
            _ReferenceLineLabelView labelView;
            IRectangle labelRect;
            IPoint labelLocation;
            List<double> offest;
            double labelDx = 0;
            double labelDy = 0;
            ISize labelSize;
            double tdx;
            double tdy;
            // A label option without the offset interface is wrapped with its raw option and its
            // strict mode, or null when the label has no strict mode.
            if (_label is IKrewRadarReferenceLineLabelOffsetOption)
            {
                labelOption = (IKrewRadarReferenceLineLabelOffsetOption) _label;
            }
            else
            {
                labelOption = new _KrewRadarReferenceLineLabelOffsetOption(_label.option(),
                    _label is IOptionStrictMode ? ((IOptionStrictMode) _label)._strictMode : null);
            }

            _CircleReferencelineLabelLayouter clo = new _CircleReferencelineLabelLayouter(_referenceLine);
            // The shift below is added to the rectangle and text location that the label view
            // holds after this standard pass.
            clo.layout(render, context);
            labelPosition = _label.position;
            // Other positions keep the standard result with no offset.
            if (labelPosition != OverlayLabelPosition.Outside && labelPosition != OverlayLabelPosition.Inside)
            {
                return;
            }

            labelView = _referenceLine._labelView();
            labelRect = labelView._getRectangle();
            labelLocation = labelView._getTextLocation();
            offest = this._getOffset(labelOption.offset);
            if (offest != null)
            {
                labelDx = offest[0];
                labelDy = offest[1];
            }

            labelSize = labelRect.size;
            // Example: offset "10,5" and a label 40 wide give tdx = 10 + 20 = 30 and tdy = -5, and
            // both the text location and the rectangle move by that amount. With no usable offset,
            // the label still moves right by half its width.
            tdx = labelDx + 0.5 * labelSize.width;
            tdy = -labelDy;
            labelLocation.x += tdx;
            labelLocation.y += tdy;
            labelView._setTextLocation(labelLocation);
            // The label is laid out again at the shifted rectangle, matching the new text
            // location.
            labelView._layout(render,
                new _Rectangle(labelRect.left + tdx, labelRect.top + tdy, labelSize.width, labelSize.height),
                context);
        }

        /// <summary>
        /// Accepts exactly two comma-separated numbers: "3,4" gives [3, 4], while null, "3",
        /// "1,2,3" or "a,4" give null. Any exception raised while splitting or parsing is rethrown
        /// as an Error with a fixed message.
        /// </summary>
        private List<double> _getOffset(string offset)
        {
            try
            {
                if (offset != null)
                {
                    var split = StringExtension.split(offset, ",");
                    if (split.Count == 2)
                    {
                        double dx = GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(split[0]);
                        if (!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(dx))
                        {
                            double dy = GrapeCity.DataVisualization.TypeScript.Functions.parseFloat(split[1]);
                            if (!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(dy))
                            {
                                return new List<double>(){dx,dy};
                            }
                        }
                    }
                }
            }
            catch
            {
                throw new Error("offest\u4E0D\u80FD\u89E3\u6790_krew");
            }

            return null;
        }
    }
}
