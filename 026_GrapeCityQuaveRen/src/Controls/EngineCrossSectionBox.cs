/*
 * Draws a box, with optional rounded corners, as one piece per page that a cross section spans.
 * Render asks the base class for the draw instances, draws each one, then clears them. For each
 * piece, the top and bottom edges are hidden unless the piece starts or ends the box or
 * `_closeBorder` is set. A hidden edge is pushed outside a clip region so it is never drawn. The
 * frame is drawn straight onto the page. The background fill is queued as separate canvas items in
 * inches.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace GrapeCity.QuaveRen.Controls
{
    internal class EngineCrossSectionBox : CrossSectionControlBase
    {
        /// <summary>
        /// Width of the box in page units. Each piece takes its X, top and bottom from the draw
        /// instance instead.
        /// </summary>
        private readonly float _width;
        /// <summary>
        /// Per-corner radii. Any corner left null falls back to `Default`, and a missing value
        /// counts as zero.
        /// </summary>
        private readonly CornersRadius _cornersRadius;
        private readonly Color _backColor;
        private readonly bool _closeBorder;
        /// <summary>
        /// Margin the clip region adds on the left, on the right and above a shown top edge, so the
        /// outer half of the stroke is not cut.
        /// </summary>
        private const float ClipDelta = 1.0f;
        /// <summary>
        /// Radii below this value count as square corners. It is also the tolerance for treating
        /// radii as equal, and it is passed to `DrawRoundRect`.
        /// </summary>
        private const float Precision = 0.01f;

        public EngineCrossSectionBox(CrossSectionCoordinate start, CrossSectionCoordinate end, float width, float radius,
            float lineWeight, LineStyle lineStyle, Color color, Color backColor, bool closeBorder)
            : base(start, end, lineWeight, lineStyle, color)
        {
            // Only `Default` is set here, so every corner uses the same radius.
            _cornersRadius.Default = radius;
            _backColor = backColor;
            _width = width;
            _closeBorder = closeBorder;
        }

        public EngineCrossSectionBox(CrossSectionCoordinate start, CrossSectionCoordinate end, float width, float radius,
            float? radiusTL, float? radiusTR, float? radiusBR, float? radiusBL,
            float lineWeight, LineStyle lineStyle, Color color, Color backColor, bool closeBorder)
            : base(start, end, lineWeight, lineStyle, color)
        {
            _cornersRadius = new CornersRadius
            {
                Default = radius,
                TopLeft = radiusTL,
                TopRight = radiusTR,
                BottomRight = radiusBR,
                BottomLeft = radiusBL
            };
            _backColor = backColor;
            _width = width;
            _closeBorder = closeBorder;
        }

        public override void Render(Page page, LayoutDrawingLog drawingLog, ICollection<CanvasItem> backitems)
        {
            CreateDrawInstances(page, drawingLog);
            foreach (var instance in _instances)
            {
                DrawRunningInstance(page, instance, backitems);
            }
            ClearDrawInstances();
        }

        private void DrawRunningInstance(Page page, DrawInstance instance, ICollection<CanvasItem> backitems)
        {
            // The top edge is hidden on pieces in the `Continued` or `JustFinished` state. The
            // bottom edge is hidden on pieces in the `Continued` or `UnFinished` state.
            // `_closeBorder` shows both edges on every piece.
            var showFrontLine = instance.State != DrawInstanceState.Continued && instance.State != DrawInstanceState.JustFinished ||
                                _closeBorder;
            var showBackLine = instance.State != DrawInstanceState.Continued && instance.State != DrawInstanceState.UnFinished ||
                               _closeBorder;
            var needClip = !showFrontLine || !showBackLine;
            // Half of the line weight divided by 144. The rectangle is inset by this value (or
            // parts of it) so the stroke stays inside the box.
            var halfLine = _lineWeight / 144f / 2.0f;
            var ctrlY = instance.Start;
            var ctrlX = instance.X;
            var ctrlW = _width;
            var ctrlH = instance.End - instance.Start;

            // Upper bound for every corner radius. It is also the distance a hidden edge is moved
            // out of view.
            var delta = Math.Min(ctrlH, ctrlW);

            var radiusTl = (_cornersRadius.TopLeft ?? _cornersRadius.Default).GetValueOrDefault();
            var radiusTr = (_cornersRadius.TopRight ?? _cornersRadius.Default).GetValueOrDefault();
            var radiusBr = (_cornersRadius.BottomRight ?? _cornersRadius.Default).GetValueOrDefault();
            var radiusBl = (_cornersRadius.BottomLeft ?? _cornersRadius.Default).GetValueOrDefault();

            page.ControlInfoBegin(ControlType.CrossSectionBox, "CrossSectionBox",
                RectangleF.FromLTRB(ctrlX, ctrlY, ctrlX + ctrlW, ctrlY + ctrlH));

            float clipY = 0;
            float clipHeight = 0;
            // Worked example: a `Continued` piece with Start 1, height 2 and width 0.5 gets a clip
            // from y=1 to y=3. Its drawn rectangle is then moved to y=0.5 with height 3, so both
            // horizontal edges fall outside the clip.
            if (needClip)
            {
                page.SaveClip();
                clipY = showFrontLine ? ctrlY - ClipDelta : ctrlY;
                clipHeight = showFrontLine ? ctrlH + ClipDelta : ctrlH;
                // The 3 extra units leave room below the rectangle so the stroke of a shown bottom
                // edge is not cut.
                clipHeight = showBackLine ? (clipHeight + 3) : clipHeight;
                page.IntersectClip(ctrlX - ClipDelta, clipY, ctrlW + ClipDelta * 2, clipHeight);
            }

            page.BackColor = Color.Transparent;
            page.ForeColor = _color;

            // Lengthening the rectangle by `delta` past a hidden edge also moves that edge's
            // rounded corners out of the clip.
            ctrlH = showBackLine ? ctrlH : ctrlH + delta;
            ctrlH = showFrontLine ? ctrlH : ctrlH + delta;
            ctrlY = showFrontLine ? ctrlY : ctrlY - delta;
            var rectF = new RectangleF(ctrlX, ctrlY, ctrlW, ctrlH);

            if (_lineStyle == LineStyle.Double)
            {
                page.PenStyle = PenStyles.Solid;
                // Each of the two strokes gets a third of the weight, truncated to short. For
                // example, weight 5 gives pen width 1.
                page.PenWidth = (short)(_lineWeight / 3);
                if ((radiusTl >= Precision) || (radiusTr >= Precision) || (radiusBr >= Precision) || (radiusBl >= Precision))
                {
                    page.DrawRoundRect(rectF.Left, rectF.Top, rectF.Width, rectF.Height,
                        Math.Min(radiusTl, delta),
                        Math.Min(radiusTr, delta),
                        Math.Min(radiusBl, delta),
                        Math.Min(radiusBr, delta),
                        Precision);
                    // The inner outline is inset by 4/3 of `halfLine`. Its corner limit is taken
                    // again from the smaller rectangle, and its radii are reduced by
                    // `ToInternalEdge`.
                    rectF.Inflate(-halfLine / 3 * 4, -halfLine / 3 * 4);
                    delta = Math.Min(rectF.Width, rectF.Height);
                    page.DrawRoundRect(rectF.Left, rectF.Top, rectF.Width, rectF.Height,
                        Math.Min(ToInternalEdge(radiusTl, halfLine * 2), delta),
                        Math.Min(ToInternalEdge(radiusTr, halfLine * 2), delta),
                        Math.Min(ToInternalEdge(radiusBl, halfLine * 2), delta),
                        Math.Min(ToInternalEdge(radiusBr, halfLine * 2), delta),
                        Precision);
                }
                else
                {
                    // The first square outline is inset by a third of `halfLine`, and the second
                    // by a further 4/3 of `halfLine`.
                    rectF.Inflate(-halfLine / 3, -halfLine / 3);
                    page.DrawRect(rectF);
                    rectF.Inflate(-halfLine / 3 * 4, -halfLine / 3 * 4);
                    page.DrawRect(rectF);
                }
            }
            else
            {
                // Every style other than Double is cast to the pen style with the same numeric
                // value.
                page.PenStyle = (PenStyles)(byte)(int)_lineStyle;
                page.PenWidth = (short)_lineWeight;
                if ((radiusTl >= Precision) || (radiusTr >= Precision) || (radiusBr >= Precision) || (radiusBl >= Precision))
                    page.DrawRoundRect(rectF.Left, rectF.Top, rectF.Width, rectF.Height,
                        Math.Min(radiusTl, delta),
                        Math.Min(radiusTr, delta),
                        Math.Min(radiusBl, delta),
                        Math.Min(radiusBr, delta),
                        Precision);
                else
                {
                    // Only square corners are inset by `halfLine`. Rounded corners are drawn on
                    // the full rectangle.
                    rectF.Inflate(-halfLine, -halfLine);
                    page.DrawRect(rectF);
                }
            }
            if (needClip)
            {
                // This restores the clip saved before drawing, so later controls on the page are
                // not clipped to this box.
                page.RestoreClip();
            }
            // A fill is queued only when the back color differs by ARGB from both `Empty` and
            // `Transparent`.
            if (_backColor.ToArgb() != Color.Empty.ToArgb()
                && _backColor.ToArgb() != Color.Transparent.ToArgb())
            {
                if (needClip)
                {
                    // The queued clip repeats the frame's clip region in inches, so the fill is
                    // also cut at hidden edges.
                    backitems.Add(new ClipRect(CanvasType.PushClipRect));
                    backitems.Add(new IntersectClip(new RectangleF(
                        ConvertUnitsToInches(page.Units, ctrlX - ClipDelta),
                        ConvertUnitsToInches(page.Units, clipY),
                        ConvertUnitsToInches(page.Units, ctrlW + ClipDelta * 2),
                        ConvertUnitsToInches(page.Units, clipHeight))));
                }
                // The fill uses the rectangle after the hidden-edge extension, but without any
                // stroke inset.
                var rect = new RectangleF(
                    ConvertUnitsToInches(page.Units, ctrlX),
                    ConvertUnitsToInches(page.Units, ctrlY),
                    ConvertUnitsToInches(page.Units, ctrlW),
                    ConvertUnitsToInches(page.Units, ctrlH));
                delta = ConvertUnitsToInches(page.Units, delta);
                radiusTl = ConvertUnitsToInches(page.Units, radiusTl);
                radiusTr = ConvertUnitsToInches(page.Units, radiusTr);
                radiusBr = ConvertUnitsToInches(page.Units, radiusBr);
                radiusBl = ConvertUnitsToInches(page.Units, radiusBl);
                backitems.Add(new BackColor(_backColor));
                backitems.Add(new PenWidth((short)_lineWeight));
                backitems.Add(new PenStyle(PenStyles.Transparent));
                // Here the `Precision` threshold is applied to radii already converted to inches.
                if ((radiusTl >= Precision) || (radiusTr >= Precision) || (radiusBr >= Precision) || (radiusBl >= Precision))
                {
                    // When all four radii agree within `Precision`, one radius is used. The
                    // top-left value, limited by `delta`, stands for all corners.
                    if (IsAlmostEqual(Precision, radiusTl, radiusTr, radiusBr, radiusBl))
                    {
                        var radius = Math.Min(radiusTl, delta);
                        backitems.Add(new RoundRect(rect.Left, rect.Top, rect.Width, rect.Height, radius, radius));
                    }
                    else
                    {
                        backitems.Add(new RoundRectEx(rect.Left, rect.Top, rect.Width, rect.Height, Math.Min(radiusTl, delta),
                            Math.Min(radiusTr, delta), Math.Min(radiusBl, delta), Math.Min(radiusBr, delta)));
                    }
                }
                else
                {
                    backitems.Add(new Rect(rect.Left, rect.Top, rect.Width, rect.Height));
                }
                // These items reset the pen style, back color, clip stack and pen width after the
                // fill, so later back items start from these values.
                backitems.Add(new PenStyle(PenStyles.Solid));
                backitems.Add(new BackColor(Color.White));
                if (needClip)
                {
                    backitems.Add(new ClipRect(CanvasType.PopClipRect));
                }
                backitems.Add(new PenWidth(1));

            }
            page.ControlInfoEnd();
        }

        /// <summary>
        /// Gives the radius for the inner outline of a double line. It subtracts twice `lineThink`
        /// and never goes below half of `lineThink`. For example, 0.2 with `lineThink` 0.02 gives
        /// max(0.16, 0.01) = 0.16.
        /// </summary>
        private float ToInternalEdge(float outEdge, float lineThink)
        {
            return Math.Max(outEdge - (lineThink * 2), lineThink / 2);
        }

        /// <summary>
        /// True when `value1` lies strictly within `precision` of `value2`. For example, 0.5 and
        /// 0.505 with precision 0.01 gives true.
        /// </summary>
        private static bool IsAlmostEqual(float precision, float value1, float value2)
        {
            return (value1 < value2 + precision) && (value1 > value2 - precision);
        }

        /// <summary>
        /// Every extra value is compared against `value1`, not against the value before it.
        /// </summary>
        private bool IsAlmostEqual(float precision, float value1, float value2, params float[] values)
        {
            if (!IsAlmostEqual(precision, value1, value2))
            {
                return false;
            }

            foreach (var value in values)
            {
                if (!IsAlmostEqual(precision, value1, value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts a length in the page's units to inches. For example, 600 Document units gives 2
        /// and 96 Pixels gives 1. Any other unit throws `ArgumentOutOfRangeException`.
        /// </summary>
        internal static float ConvertUnitsToInches(Units units, float value)
        {
            switch (units)
            {
                case Units.Centimeters:
                    return value / 2.54f;
                case Units.Document:
                    return value / 300f;
                case Units.Pixels:
                    return value / 96f;
                case Units.Inches:
                    return value;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value));
            }
        }
    }
}
