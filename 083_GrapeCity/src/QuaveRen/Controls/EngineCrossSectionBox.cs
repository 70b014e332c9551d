/*
 * Draws a box that can run across several page sections as one rectangle piece per section. Each
 * piece's outline goes straight to the page, and its fill is queued in inches as canvas items.
 * Render asks the base class for the pieces, draws each one through DrawRunningInstance, then
 * clears them. For each piece, its state decides whether the top and bottom edges are drawn. An
 * open edge is pushed outside a clip region so only the side lines show. Each corner radius falls
 * back to the default and then to zero, and is capped by the piece's shorter side.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Diagnostics;
using Color = System.Drawing.Color;
using LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle;

namespace GrapeCity.QuaveRen.Controls
{
    internal class EngineCrossSectionBox : CrossSectionControlBase
    {
        /// <summary>
        /// Widens the clip on the left, right and any closed top by this much, so strokes along
        /// those borders stay inside it.
        /// </summary>
        private const float ClipDelta = 1f;
        /// <summary>
        /// Radii below this count as zero and give a square rectangle; it is also the tolerance
        /// when radii are compared.
        /// </summary>
        private const float Precision = 0.01f;

        /// <summary>
        /// One radius serves every corner; no per-corner value is set here, so each falls back to
        /// it.
        /// </summary>
        public EngineCrossSectionBox(CrossSectionCoordinate start, CrossSectionCoordinate end, float width, float radius, float lineWeight, LineStyle lineStyle, Color color, Color backColor, bool closeBorder)
            : base(start, end, lineWeight, lineStyle, color)
        {
            _cornersRadius.Default = radius;
            _backColor = backColor;
            _width = width;
            _closeBorder = closeBorder;
        }

        /// <summary>
        /// A non-null corner radius overrides the default for that corner only.
        /// </summary>
        public EngineCrossSectionBox(CrossSectionCoordinate start, CrossSectionCoordinate end, float width, float radius, float? radiusTL, float? radiusTR, float? radiusBR, float? radiusBL, float lineWeight, LineStyle lineStyle, Color color, Color backColor, bool closeBorder)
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
 

        public override void Render(Page page, LayoutDrawingLog drawingLog, System.Collections.Generic.ICollection<CanvasItem> backitems)
        {
            CreateDrawInstances(page, drawingLog);
            foreach (DrawInstance instance in _instances)
                DrawRunningInstance(page, instance, backitems);
            ClearDrawInstances();
        }

        /// <summary>
        /// The width is fixed for every piece, while each piece supplies its own X, Start and End.
        /// </summary>
        private readonly float _width;
        private readonly CornersRadius _cornersRadius;
        private readonly Color _backColor;
        private readonly bool _closeBorder;

        private void DrawRunningInstance(Page page, DrawInstance instance, System.Collections.Generic.ICollection<CanvasItem> backitems)
        {
            // The top edge is open when the piece carries on from an earlier one (Continued or
            // JustFinished); _closeBorder forces it closed. Example: a JustFinished piece without
            // _closeBorder gets closeT false and closeB true.
            var closeT = ((instance.State == DrawInstanceState.Continued || instance.State == DrawInstanceState.JustFinished) ? false : true) || _closeBorder;
            // The bottom edge is open when the piece goes on to a later one (Continued or
            // UnFinished).
            var closeB = ((instance.State == DrawInstanceState.Continued || instance.State == DrawInstanceState.UnFinished) ? false : true) || _closeBorder;
            // Clipping is needed only when at least one edge is open.
            var isClip = !(closeT && closeB);
            // Half of _lineWeight after dividing it by 144; strokes are inset by this so they fall
            // inside the rectangle.
            var thik = _lineWeight / 144 / 2;
            var y1 = instance.Start;
            var x = instance.X;
            var width = _width;
            var height = instance.End - instance.Start;
            // The shorter side caps every radius and is also how far an open edge is moved out.
            // Example: width 2, height 0.5 gives edge 0.5.
            var edge = Math.Min(height, width);
            var rt = _cornersRadius.TopLeft ?? _cornersRadius.Default ?? 0;
            var rtr = _cornersRadius.TopRight ?? _cornersRadius.Default ?? 0;
            var rbr = _cornersRadius.BottomRight ?? _cornersRadius.Default ?? 0;
            var rbl = _cornersRadius.BottomLeft ?? _cornersRadius.Default ?? 0;
            // The rectangle reported here is the unmoved piece, and ControlInfoEnd at the end
            // closes it.
            page.ControlInfoBegin(ControlType.CrossSectionBox, "CrossSectionBox", RectangleF.FromLTRB(x, y1, x + width, y1 + height));

            float clipY = 0, clipHeight = 0;
            if (isClip)
            {
                // The clip is saved here and restored right after the outline, so later drawing is
                // unaffected.
                page.SaveClip();
                clipY = closeT ? y1 - ClipDelta : y1;
                // A closed top gains ClipDelta above and a closed bottom gains 3 below, while an
                // open side is clipped at the piece bound. Example: y1 10, height 5, closed top,
                // open bottom gives clipY 9 and clipHeight 6.
                clipHeight = closeT ? height + ClipDelta : height;
                clipHeight = closeB ? clipHeight + 3f : clipHeight;
                page.IntersectClip(x - ClipDelta, clipY, width + 2 * ClipDelta, clipHeight);
            }
            // The outline is drawn with a transparent back color, because the fill is queued
            // separately in backitems.
            page.BackColor = Color.Transparent;
            page.ForeColor = _color;
            // An open edge is moved out by edge so its line and corners land outside the clip.
            // Example: y1 10, height 5, width 2, open top gives edge 2, y1 8 and height 7.
            height = closeB ? height : height + edge;
            height = closeT ? height : height + edge;
            y1 = closeT ? y1 : y1 - edge;
            RectangleF rect = new RectangleF(x, y1, width, height);
            if (_lineStyle == LineStyle.Double)
            {
                // Double draws two solid outlines, each with a pen a third of the line weight.
                page.PenStyle = PenStyles.Solid;
                page.PenWidth = (short)(_lineWeight / 3);
                if (rt < Precision && rtr < Precision && rbl < Precision && rbr < Precision)
                {
                    // The outer square outline is inset by thik/3, and the inner one a further
                    // 4·thik/3 on each side.
                    rect.Inflate(-thik / 3, -thik / 3);
                    page.DrawRect(rect);
                    rect.Inflate(-thik / 3 * 4, -thik / 3 * 4);
                    page.DrawRect(rect);
                }
                else
                {
                    // The rounded outer outline uses the rectangle as it is. The inner one is
                    // inset and its radii are shrunk by ToInternalEdge. Example: rt 0.2 and thik
                    // 0.01 give an inner radius of 0.16.
                    page.DrawRoundRect(rect.Left, rect.Top, rect.Width, rect.Height, Math.Min(rt, edge), Math.Min(rtr, edge), Math.Min(rbl, edge), Math.Min(rbr, edge), Precision);
                    rect.Inflate(-thik / 3 * 4, -thik / 3 * 4);
                    // This is recomputed so the inner radii are capped by the smaller inner
                    // rectangle.
                    edge = Math.Min(rect.Width, rect.Height);
                    page.DrawRoundRect(rect.Left, rect.Top, rect.Width, rect.Height, Math.Min(ToInternalEdge(rt, thik * 2), edge), Math.Min(ToInternalEdge(rtr, thik * 2), edge), Math.Min(ToInternalEdge(rbl, thik * 2), edge), Math.Min(ToInternalEdge(rbr, thik * 2), edge), Precision);
                }
            }
            else
            {
                // The LineStyle value is reused as the PenStyles value.
                page.PenStyle = (PenStyles)(byte)_lineStyle;
                page.PenWidth = (short)_lineWeight;
                if (rt < Precision && rtr < Precision && rbl < Precision && rbr < Precision)
                {
                    // A single square outline is inset by half the line thickness.
                    rect.Inflate(-thik, -thik);
                    page.DrawRect(rect);
                }
                else
                    page.DrawRoundRect(rect.Left, rect.Top, rect.Width, rect.Height, Math.Min(rt, edge), Math.Min(rtr, edge), Math.Min(rbl, edge), Math.Min(rbr, edge), Precision);
            }
            if (isClip)
                page.RestoreClip();
            // A fill is queued only when the back color is neither Empty nor Transparent, compared
            // by ARGB value.
            if (_backColor.ToArgb() != Color.Empty.ToArgb())
            {
                if (_backColor.ToArgb() != Color.Transparent.ToArgb())
                {
                    if (isClip)
                    {
                        // The fill is wrapped in the same clip as the outline, converted to
                        // inches.
                        backitems.Add(new ClipRect(CanvasType.SaveClip));
                        backitems.Add(new IntersectClip(new RectangleF(
                            ConvertUnitsToInches(page.Units, x - ClipDelta),
                            ConvertUnitsToInches(page.Units, clipY),
                            ConvertUnitsToInches(page.Units, width + 2 * ClipDelta),
                            ConvertUnitsToInches(page.Units, clipHeight))));
                    }
                    // The fill is given in inches too, like its clip.
                    var rectBrush = new RectangleF(ConvertUnitsToInches(page.Units, x), ConvertUnitsToInches(page.Units, y1),
                        ConvertUnitsToInches(page.Units, width), ConvertUnitsToInches(page.Units, height));
                    edge = ConvertUnitsToInches(page.Units, edge);
                    rt = ConvertUnitsToInches(page.Units, rt);
                    rtr = ConvertUnitsToInches(page.Units, rtr);
                    rbr = ConvertUnitsToInches(page.Units, rbr);
                    rbl = ConvertUnitsToInches(page.Units, rbl);
                    // The fill is drawn with a null pen style so no border is stroked over it.
                    backitems.Add(new BackColor(_backColor));
                    backitems.Add(new PenWidth((short)_lineWeight));
                    backitems.Add(new PenStyle(PenStyles.Null));
                    if (rt >= Precision || rtr >= Precision || rbl >= Precision || rbr >= Precision)
                    {
                        // When all four radii agree within Precision, a RoundRect with one radius
                        // is queued. Example: 0.1, 0.1, 0.105 and 0.1 count as equal.
                        if (IsAlmostEqual(Precision, rt, rtr, rbl, rbr))
                        {
                            var r = Math.Min(rt, edge);
                            backitems.Add(new RoundRect(rectBrush.Left, rectBrush.Top, rectBrush.Width, rectBrush.Height, r, r));
                        }
                        else
                            backitems.Add(new RoundRectEx(rectBrush.Left, rectBrush.Top, rectBrush.Width, rectBrush.Height, Math.Min(rt, edge), Math.Min(rtr, edge), Math.Min(rbl, edge), Math.Min(rbr, edge)));
                    }
                    else
                        backitems.Add(new Rect(rectBrush.Left, rectBrush.Top, rectBrush.Width, rectBrush.Height));
                    // After the shape, pen style, back color and pen width are set to Solid, White
                    // and 1 for the items that follow.
                    backitems.Add(new PenStyle(PenStyles.Solid));
                    backitems.Add(new BackColor(Color.White));
                    if (isClip)
                        backitems.Add(new ClipRect(CanvasType.RestoreClip));
                    backitems.Add(new PenWidth(1));
                }
            }

            page.ControlInfoEnd();
        }

        /// <summary>
        /// Shrinks an outer radius by twice lineThink but keeps at least half of lineThink.
        /// Example: (0.2, 0.02) gives 0.16, and (0.01, 0.02) gives 0.01.
        /// </summary>
        private float ToInternalEdge(float outEdge, float lineThink) => Math.Max(outEdge - lineThink * 2, lineThink / 2);

        /// <summary>
        /// True only when value1 lies strictly within precision of value2. Example: 0.1 and 0.105
        /// with 0.01 give true.
        /// </summary>
        private static bool IsAlmostEqual(float precision, float value1, float value2)
        {
            if (value1 < value2 + precision)
                return value1 > value2 - precision;
            return false;
        }

        /// <summary>
        /// Each value is compared with value1, not with its neighbour, so all of them must lie
        /// within precision of value1.
        /// </summary>
        private bool IsAlmostEqual(float precision, float value1, float value2, params float[] values)
        {
            if (!IsAlmostEqual(precision, value1, value2))
                return false;
            float nextValue;
            foreach (var value in values)
            {
                nextValue = (float)value;
                if (!IsAlmostEqual(precision, value1, nextValue))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Divides by the units per inch for each supported unit, and any other Units value throws.
        /// Example: 192 pixels give 2, and 2.54 centimeters give 1.
        /// </summary>
        internal static float ConvertUnitsToInches(Units units, float value)
        {
            switch (units)
            {
                case Units.Centimeters:
                    return value / 2.54f;
                case Units.Pixels:
                    return value / 96f;
                case Units.Inches:
                    return value;
                case Units.Twips:
                    // Twips are converted here at 1440 per inch.
                    return value / 1440f;
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }
    }
}
