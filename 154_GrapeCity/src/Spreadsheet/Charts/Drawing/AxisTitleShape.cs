/*
 * Completes the layout of an axis title once general layout has run. It finds the axis shape for
 * the same axis, the label shape matched to that axis shape, and any display-unit shape. It
 * converts those shapes and the data table from relative to absolute coordinates. It then runs the
 * plot area's LayoutTitle3D on all of them together and converts each one back. The title's
 * rotation and position both come from the axis it was built with.
 */
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    class AxisTitleShape : TitleShape
    {
        /// <summary>
        /// Set only by the constructor. Used for the position, the default rotation and for finding
        /// the matching axis shape.
        /// </summary>
        Axis _axis;
        internal Position Position
        {
            get
            {
                return _axis.Position;
            }
        }
        internal Axis Axis
        {
            get
            {
                return _axis;
            }
        }
        internal AxisTitleShape(Axis axis, Title title, GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr) :
            base(title, spPr, true)
        {
            _axis = axis;
        }
        internal override void OnAfterLayout(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext)
        {
            PlotAreaShape plotAraeshape = context.ChartShape.PlotAreaShape;
            Position position = _axis.GetAxisTitlePosition(context);
            GrapeCity.Drawing.Rectangle plotAreaRect = context.PlotAreaRect;
            ChartElementShape axisTitleLayer = plotAraeshape.AxisTitleLayer;
            // This is the absolute rectangle of the axis-title layer, found by applying the
            // layer's relative bounds to the plot area. The title's own bounds are relative to
            // this rectangle.
            GrapeCity.Drawing.Rectangle plotAreaRatio = plotAreaRect.ApplyRelative(axisTitleLayer.BoundsCore);
            AxisShape shape = null;
            LabelShape labelshape = null;
            DisplayUnitShapeBase unitshape = null;
            var legacyDrawingShape = plotAraeshape.AxisShapes;
            if (legacyDrawingShape != null)
            {
                int ct = legacyDrawingShape.Count;
                for (int i = 0; i < ct; i++)
                {
                    // The object casts force a reference comparison, so any overloaded equality on
                    // Axis is bypassed. The loop stops at the first match.
                    if ((object)legacyDrawingShape[i].Axis == (object)_axis)
                    {
                        shape = legacyDrawingShape[i];
                        break;
                    }
                }
            }
            if (shape != null)
            {
                // Search for axislabels
                int ct = plotAraeshape.AxisLabelsLayer.ChildCount;
                if (ct > 0)
                {
                    GrapeCity.Drawing.Rectangle rc = plotAreaRect.ApplyRelative(plotAraeshape.AxisLabelsLayer.BoundsCore);
                    // Each label shape whose AxisShape is this axis shape is made absolute. If
                    // several match, labelshape keeps the last one.
                    for (int i = 0; i < ct; i++)
                    {
                        LabelShape l = plotAraeshape.AxisLabelsLayer.GetChildShape(i) as LabelShape;
                        if ((object)shape == (object)l.AxisShape)
                        {
                            labelshape = l;
                            l.FromRelative(rc);
                        }
                    }
                }
                // Only a ValueAxis3DShape can carry a display-unit label. Its bounds are made
                // absolute using the unit layer's rectangle.
                ValueAxis3DShape valueshape = shape as ValueAxis3DShape;
                if (valueshape != null)
                {
                    if ((unitshape = valueshape.LabelUnitShape) != null)
                    {
                        GrapeCity.Drawing.Rectangle rc5 = plotAreaRect.ApplyRelative(plotAraeshape.AxisUnitShapeLayer.BoundsCore);
                        unitshape.FromRelative(rc5);
                    }
                }
            }

            // The data table's bounds are relative to the plot area itself, so plotAreaRect is
            // used directly. The null-conditional skips charts that have no data table.
            plotAraeshape.DataTableShape?.FromRelative(plotAreaRect);

            // Each FromRelative here is paired with a ToRelative after LayoutTitle3D, using the
            // same rectangle, because the layout works in absolute units. Leaving out a ToRelative
            // would leave that shape stored in absolute units.
            this.FromRelative(plotAreaRatio);
            plotAraeshape.LayoutTitle3D(context, Utils.ZoomScaleIncludeDpi(drawingContext), plotAreaRect, shape, labelshape, this, context.ChartObject.View3D._rAngAx);
            this.ToRelative(plotAreaRatio);

            plotAraeshape.DataTableShape?.ToRelative(plotAreaRect);

            if (labelshape != null)
            {
                GrapeCity.Drawing.Rectangle rc2 = plotAreaRect.ApplyRelative(plotAraeshape.AxisLabelsLayer.BoundsCore);
                labelshape.ToRelative(rc2);
            }
            if (unitshape != null)
            {
                GrapeCity.Drawing.Rectangle rc3 = plotAreaRect.ApplyRelative(plotAraeshape.AxisUnitShapeLayer.BoundsCore);
                unitshape.ToRelative(rc3);
            }
        }
        /// <summary>
        /// The title takes its default rotation from its axis.
        /// </summary>
        internal override double GetAutoRotation(ChartObject chartObject)
        {
            return _axis.GetDefaultRotation(chartObject);
        }
    }
}
