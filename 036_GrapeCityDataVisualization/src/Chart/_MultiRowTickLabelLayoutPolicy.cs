/*
 * Lays out axis tick labels over several stacked rows when an axis has a category dimension built
 * from two or more data fields, and otherwise defers to the default policy. Each method deals the
 * labels round-robin into the configured number of rows, so label i goes to row i % rows. It then
 * measures or places each row with the base logic. Widths combine as the widest row and heights
 * add up row by row. _layout moves its working rectangle after every row, so later rows are placed
 * beside earlier ones instead of on top of them.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MultiRowTickLabelLayoutPolicy : _DefaultTickLabelLayoutPolicy
    {

        /// <summary>
        /// Number of label rows, fixed at construction; zero makes every multi-row path return an
        /// empty size or place nothing.
        /// </summary>
        private readonly int rows;

        public _MultiRowTickLabelLayoutPolicy(int row)
        {
            this.rows = row;
        }

        /// <summary>
        /// Returns the unrotated size of the stacked rows: the widest row's width and the sum of
        /// all row heights, each row measured by the base policy on its own subset of labels.
        /// </summary>
        public override ISize _calculateMaxLabelSize(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
        {

            _Size size = null;

            // Axes without a multi-field category keep the single-row behaviour.
            bool bNearest = this.hasMultiFieldCategory(axis);
            if (bNearest == false)
                return base._calculateMaxLabelSize(axis, labels, axisLabelLayoutPolicy, render, suggestedSize);

            // Checked before the modulo below, where a row count of zero would cause a division by
            // zero.
            if (this.rows == 0)
            {
                return new _Size(0, 0);
            }


            _Map<int, List<IAxisTickLabelView>> rowLabels = new _Map<int, List<IAxisTickLabelView>>();

            for (int i = 0; i < this.rows; i++)
            {
                var labels2 = new List<IAxisTickLabelView>();
                rowLabels._set(i, labels2);
            }

            // Round-robin assignment: with 2 rows and 5 labels, row 0 gets labels 0, 2 and 4 and
            // row 1 gets labels 1 and 3.
            for (int i = 0; i < labels.Count; i++)
            {
                var labels2 = rowLabels._get(i % this.rows);
                labels2.push(labels.get(i));
            }

            size = new _Size(0, 0);

            for (int r = 0; r < this.rows; r++)
            {
                var labels2 = rowLabels._get(r);

                var size2 = base._calculateMaxLabelSize(axis, labels2, axisLabelLayoutPolicy, render, suggestedSize);

                if (size2.width > size.width)
                    size.width = size2.width;

                size.height = size.height + size2.height;
            }


            return size;
        }

        /// <summary>
        /// Like _calculateMaxLabelSize, but applies the axis label style first and converts each
        /// row's size into the bounding box of the rotated text before combining rows.
        /// </summary>
        public override ISize _measure(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
        {
            bool bNearest = this.hasMultiFieldCategory(axis);
            if (bNearest == false)
                return base._measure(axis, labels, axisLabelLayoutPolicy, render, suggestedSize);

            if (this.rows == 0)
            {
                return new _Size(0, 0);
            }


            render.beginTransform();
            {
                _Map<int, List<IAxisTickLabelView>> rowLabels = new _Map<int, List<IAxisTickLabelView>>();
                for (int i = 0; i < this.rows; i++)
                {
                    var labels2 = new List<IAxisTickLabelView>();
                    rowLabels._set(i, labels2);
                }

                // The style is set on the render inside the transform so that the base measurement
                // below uses the label font.
                var labelStyle = axis._getDefinition()._option.labelStyle;
                _OptionUtility._applyTextStyleOption(render, labelStyle);

                for (int i = 0; i < labels.Count; i++)
                {
                    var labels2 = rowLabels._get(i % this.rows);
                    labels2.push(labels.get(i));
                }

                var size = new _Size(0, 0);

                for (int r = 0; r < this.rows; r++)
                {
                    var labels2 = rowLabels._get(r);

                    var size2 = base._calculateMaxLabelSize(axis, labels2, axisLabelLayoutPolicy, render, suggestedSize);

                    double? deg = axis._getCorrectAngle();

                    // The nullable angle is cast directly here, unlike _layout, which treats a
                    // null angle as 0.
                    double radians = ((double)(deg) * Math.PI) / 180;

                    double width;
                    {
                        double wh = size2.width;
                        double ht = size2.height;

                        width = wh;

                        // Rotated bounding width; for a row of 40 by 10 at 90 degrees, this gives
                        // 40·0 + 10·1 = 10.
                        if (deg != 0)
                            width = wh * Math.abs(Math.cos(radians)) + ht * Math.abs(Math.sin(radians));

                        if (width > size.width)
                            size.width = width;
                    }



                    // Rotated bounding height, computed even at 0 degrees, where it reduces to the
                    // row height; the same 40 by 10 row at 90 degrees adds 40.
                    double height = size2.height * Math.abs(Math.cos(radians)) + size2.width * Math.abs(Math.sin(radians));

                    size.height = size.height + height;
                }


                render.restoreTransform();
                return size;
            }
        }

        /// <summary>
        /// Measures and positions each row's labels, then shrinks the working rectangle by that
        /// row's rotated height so that the next row gets the remaining space.
        /// </summary>
        public override void _layout(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, IRectangle rectangle, IRenderContext context)
        {
            bool bMultiRow = this.hasMultiFieldCategory(axis);
            if (bMultiRow == false)
            {
                base._layout(axis, labels, axisLabelLayoutPolicy, render, rectangle, context);
                return;

            }


            if (this.rows == 0)
            {
                return;
            }


            render.beginTransform();
            {

                // The label style is applied after the general text style, so any settings it
                // defines take precedence.
                var textStyle = axis._getDefinition()._option.textStyle;
                _OptionUtility._applyTextStyleOption(render, textStyle);
                var labelStyle = axis._getDefinition()._option.labelStyle;
                _OptionUtility._applyTextStyleOption(render, labelStyle);

                var rowLabels = new _Map<int, List<IAxisTickLabelView>>();
                for (int i = 0; i < this.rows; i++)
                {
                    var labels2 = new List<IAxisTickLabelView>();
                    rowLabels._set(i, labels2);
                }

                for (int i = 0; i < labels.Count; i++)
                {
                    var labels2 = rowLabels._get(i % this.rows);
                    labels2.push(labels.get(i));
                }



                double? deg = axis._getCorrectAngle();
                double angle = deg != null ? (double)deg : 0;
                double radians = _Utility._degreeToRadian(angle);
                IMargin labelMargins = this._getPadding(axis);

                // Chooses whether labels hang from the rectangle's top edge or sit on its bottom
                // edge.
                bool bNearest = this._isNear(axis);

                // A clone, so advancing rows never changes the caller's rectangle.
                var rect = rectangle.clone();
                for (int r = 0; r < this.rows; r++)
                {
                    var labels2 = rowLabels._get(r);

                    double maxtickHeight = 0;
                    double maxtickWidth = 0;


                    foreach (var label in labels2)
                    {

                        if (axis._labels() != AxisPosition.Hide)
                        {
                            label._setAutoOverflow(axis._autoOverflow);

                            // The overflow allowance is computed from the number of labels in this
                            // row, not the whole axis.
                            var labelMargin = this._labelsOverflowSize(axis, axisLabelLayoutPolicy, render, rect.size, label, labels2.Count, angle);

                            label._measure(render, labelMargin);

                            ISize labelSize = label._textView()._getMeasureInfo()._size;
                            maxtickHeight = Math.max(labelSize.height, maxtickHeight);
                            maxtickWidth = Math.max(labelSize.width, maxtickWidth);
                        }
                    }

                    // The tallest rotated extent of this row, built from the largest label width
                    // and height found above; it sets how far the next row moves.
                    var heightOffset = maxtickWidth * Math.sin(Math.abs(((double)radians))) + maxtickHeight * Math.cos(Math.abs(radians));

                    foreach (var label in labels2)
                    {

                        ISize size = (axis._labels() == AxisPosition.Hide) ? new _Size(0, 0) : label._textView()._getMeasureInfo()._size;


                        var value = axis._scaleModel._value(label.tick);
                        // Ticks with no scale position are hidden and skipped rather than placed
                        // at an undefined coordinate.
                        if (value == null || double.IsNaN((double)value))
                        {
                            label._visible = false;
                            continue;
                        }




                        _Point point = new _Point((double)value, 0);

                        if (bNearest == true)
                        {
                            point.y = rect.top + labelMargins.top;

                            // _RectangleShape receives the angle in radians, while the
                            // _fromTopConnectingPoint helper on the next lines receives it in
                            // degrees.
                            label._setRotatedRectangle(_RectangleShape._fromTopConnectingPoint(point, size, radians));
                            label._setTextAngle(angle);
                            label._setTextLocation(point);
                            label._layout(render, _fromTopConnectingPoint(point, size, angle), context);

                        }
                        else
                        {
                            point.y = rect.bottom - labelMargins.bottom;

                            label._setTextLocation(point);
                            label._setTextAngle(angle);
                            label._setRotatedRectangle(_RectangleShape._fromBottomConnectingPoint(point, size, radians));

                            label._layout(render, _fromBottomConnectingPoint(point, size, angle), context);
                        }
                    }


                    // Only the near side moves its top edge; both sides reduce the remaining
                    // height by the row's extent.
                    if (bNearest == true)
                    {
                        rect.top = rect.top + heightOffset;
                    }


                    rect.height = rect.height - heightOffset;
                }


                render.restoreTransform();
            }
        }

        /// <summary>
        /// True when any axis dimension has a definition whose encoding is an
        /// ICategoryEncodingDefinition with at least two data field definitions; dimensions without
        /// a definition or with another encoding never qualify.
        /// </summary>
        private bool hasMultiFieldCategory(IAxisView axis)
        {
            if (!(axis._getDimensions().some(d =>
            {
                var g = d._getDefinition();

                if (g == null)
                    return false;

                if (g._getEncodingDefinition() as ICategoryEncodingDefinition == null)
                    return false;

                bool l = g._getDataFieldDefinitions().Length >= 2;

                return l;
            })))
            {
                return false;
            }

            return true;
        }
    }
}
