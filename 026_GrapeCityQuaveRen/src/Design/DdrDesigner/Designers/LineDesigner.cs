/*
 * Holds the line designer's fields and LineBodyGlyph, the glyph that paints a line and its two
 * grab handles, hit-tests along its outline and supplies snap points. The glyph reads the
 * designer's signed LineSize and IsWidthNegative/IsHeightNegative to decide which corner of a
 * rectangle is the start point and which is the end. The cached black pen is shared with the
 * outline code and released in Dispose, and the static constructor registers the type's preferable
 * default size once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    [ToolboxItem(false)]
    public sealed partial class LineDesigner : ReportItemDesigner, IWizardProvider
    {
        /// <summary>
        /// Created lazily by ControlGlyph.
        /// </summary>
        private LineBodyGlyph _controlGlyph;
        /// <summary>
        /// Size in display pixels of each square grab handle; GetSizeMoveCapabilities also uses it
        /// for the band in which the pointer counts as being at a line end.
        /// </summary>
        private const int GrabHandleThickness = 6;
        private Pen _blackPen;
        /// <summary>
        /// -1 means no cached pen exists.
        /// </summary>
        private int _blackPenWidth = -1;
        /// <summary>
        /// Style values compared and set by Initialize.
        /// </summary>
        private static readonly ExpressionInfo TransparentLineStyle = ExpressionInfo.FromString("Transparent");
        private static readonly ExpressionInfo NoneLineStyle = ExpressionInfo.FromString("None");
        private static readonly ExpressionInfo SolidLineStyle = ExpressionInfo.FromString("Solid");

        /// <summary>
        /// Runs once for the type. When a DesignerCultureService is available globally, it records
        /// the default report-item width with an empty height as the preferable size for new lines.
        /// </summary>
        static LineDesigner()
        {
            var culture = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            if (culture != null)
            {
                culture.AddPreferableComponentSize(typeof(LineDesigner),
                                                   new DesignSize(culture.ReportItemDefaultWidth, Length.Empty));
            }
        }

        internal sealed class LineBodyGlyph : ControlBodyGlyph
        {
            private readonly LineDesigner _designer;
            private Rectangle _startGrabHandle;
            private Rectangle _endGrabHandle;
            /// <summary>
            /// 2pt converted to display pixels without scaling; added to the line width when
            /// hit-testing so that thin lines can still be hit.
            /// </summary>
            private static readonly int hitTestThreshold = ConversionService.ToDisplayWidthUnscaled(new Length("2pt"));
            private LineDesigner Designer { get { return _designer; } }

            /// <summary>
            /// Attaches a LineBehavior, so this glyph's mouse and drag events run through the
            /// line-specific handling.
            /// </summary>
            public LineBodyGlyph(BehaviorService behaviorService, LineDesigner designer)
                : base(behaviorService, designer, null)
            {
                _designer = designer;
                Behavior = new LineBehavior(designer);
            }

            public override void Paint(PaintEventArgs pe)
            {
                if (pe == null)
                    throw new System.ArgumentException("Invalind PaintEventArgs", "pe");

                // Two passes: the selection pass draws both grab handles, and only for a selected
                // line; the other pass draws the line itself.
                if (PaintSelectionOnly(pe))
                {
                    if (_designer.IsComponentSelected)
                    {
                        // Handles are computed from the clip rectangle, or from Bounds when the
                        // clip is empty, and cached for GetSelectionFrameBounds.
                        CalculateGrabHandleAreas(pe.ClipRectangle.IsEmpty ? Bounds : pe.ClipRectangle);
                        bool primarySelection = BehaviorService.GetPrimarySelection() == Component;
                        DrawGrabHandle(pe.Graphics, _startGrabHandle, primarySelection);
                        DrawGrabHandle(pe.Graphics, _endGrabHandle, primarySelection);
                    }
                }
                else
                {
                    if (!PaintSelectionOnly(pe))
                    {
                        // ------ draw line ---------
                        string styleName = _designer.Evaluator.EvaluateAsString(_designer.LineStyle);
                        // A null pen means style "None", so nothing is drawn; a created pen is
                        // disposed after drawing.
                        Pen pen = GetPen(styleName);
                        if (pen != null)
                        {
                            using (pen)
                            {
                                bool widthNegative = Designer.IsWidthNegative;
                                bool heightNegative = Designer.IsHeightNegative;
                                // The line spans the clip rectangle's corners, and a zero LineSize
                                // axis makes it vertical or horizontal. When exactly one axis is
                                // negative the X ends are swapped to draw the other diagonal.
                                // Example: width positive, height negative draws from (Right, Top)
                                // to (Left, Bottom).
                                int x1 = pe.ClipRectangle.X;
                                int y1 = pe.ClipRectangle.Y;
                                int x2 = _designer.LineSize.Width == 0 ? x1 : pe.ClipRectangle.Right;
                                int y2 = _designer.LineSize.Height == 0 ? y1 : pe.ClipRectangle.Bottom;
                                if ((!heightNegative || !widthNegative) && (heightNegative || widthNegative))
                                {
                                    var nx = x2;
                                    x2 = x1;
                                    x1 = nx;
                                }
                                // "Double" is matched case-insensitively and drawn with
                                // DrawDoubleLine; the early return still leaves the using block,
                                // so the pen is disposed.
                                if (
                                    string.Equals(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.LineStyle.Double.ToString(),
                                                  styleName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    pe.Graphics.DrawDoubleLine(pen, x1, y1, x2, y2);
                                    return;
                                }
                                pe.Graphics.DrawLine(pen, x1, y1, x2, y2);
                            }
                        }
                    }
                }
            }

            public override Region GetSelectionFrameBounds()
            {
                // The handle rectangles from the last CalculateGrabHandleAreas call, each grown by
                // one pixel on every side, are added to the base frame region.
                var region = base.GetSelectionFrameBounds();
                region.Union(Rectangle.Inflate(_startGrabHandle, 1, 1));
                region.Union(Rectangle.Inflate(_endGrabHandle, 1, 1));
                return region;
            }

            public override Region ClipRegion
            {
                // The clip region is the line outline with no extra hit-test margin.
                get { return GetOutlineRegion(0); }
            }

            /// <summary>
            /// Over a grab handle of a selected, unbound line it returns a diagonal size cursor:
            /// SizeNWSE when exactly one axis is negative, otherwise SizeNESW. Those cursors switch
            /// LineBehavior into sizing. Elsewhere on the widened outline the behavior's cursor is
            /// used, and off the line null is returned.
            /// </summary>
            public override Cursor GetHitTest(Point point)
            {
                Cursor cursor = null;
                if (Designer.IsComponentSelected && !ControlIsBound)
                {
                    CalculateGrabHandleAreas(Bounds);
                    if (_startGrabHandle.Contains(point) || _endGrabHandle.Contains(point))
                    {
                        if (Designer.IsHeightNegative ^ Designer.IsWidthNegative)
                            cursor = Cursors.SizeNWSE;
                        else
                            cursor = Cursors.SizeNESW;
                    }
                }

                if (cursor != null)
                    return cursor;

                if (HitTestRegion.IsVisible(point))
                    cursor = Behavior.Cursor;

                return cursor;
            }

            private Region HitTestRegion
            {
                get { return GetOutlineRegion(hitTestThreshold); }
            }

            protected override bool FullControlDrag
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Builds the line's outline from start to end point, widened by a pen of display line
            /// width + extraSpace - 1 pixels. Example: a 2px line with extraSpace 3 widens by 4px.
            /// A width of 0 or less, or a zero-length line, is not widened. The region is then
            /// moved by the parent glyph's location into surface coordinates.
            /// </summary>
            private Region GetOutlineRegion(int extraSpace)
            {
                var path = new GraphicsPath();
                path.AddLine(_designer.DesignerLocation, _designer.DesignerEndPoint);

                // Add in extra space useful for margin and in order for points drawn width of one unit
                // to be hit. We subtract one as drawing a line of width 2px will actuall draw
                // one pixel to the left and one to the right therefore the actually width will be 3 
                // not 4.

                var width = _designer.ConversionService.ToDisplayWidth(_designer.GetLineWidth()) + extraSpace - 1;
                if (width > 0 && _designer.DesignerLocation != _designer.DesignerEndPoint)
                    path.Widen(_designer.GetCachedBlackPen(width));

                var region = new Region(path);

                // Offset region by location of laying component
                if (_designer.Parent != null && _designer.Parent.ControlGlyph != null)
                {
                    Point p = _designer.Parent.ControlGlyph.Bounds.Location;
                    region.Translate(p.X, p.Y);
                }

                return region;
            }

            /// <summary>
            /// Each handle is a GrabHandleThickness square centred on a corner of area; right and
            /// bottom take one pixel more off because Right/Bottom lie just outside the rectangle.
            /// A zero LineSize axis collapses both handles onto left/top. Example: area
            /// (10,20,100,50) gives left 7, top 17, right 106, bottom 66, so a positive line starts
            /// at (7,17) and ends at (106,66).
            /// </summary>
            private void CalculateGrabHandleAreas(Rectangle area)
            {
                bool widthNegative = Designer.IsWidthNegative;
                bool heightNegative = Designer.IsHeightNegative;
                var size = new Size(GrabHandleThickness, GrabHandleThickness);
                var left = area.X - size.Width / 2;
                var top = area.Y - size.Height / 2;
                var right = _designer.LineSize.Width == 0 ? left : area.Right - (size.Width / 2) - 1;
                var bottom = _designer.LineSize.Height == 0 ? top : area.Bottom - (size.Height / 2) - 1;

                Point startPoint = Point.Empty;
                startPoint.X = widthNegative ? right : left;
                startPoint.Y = heightNegative ? bottom : top;

                Point endPoint = Point.Empty;
                endPoint.X = widthNegative ? left : right;
                endPoint.Y = heightNegative ? top : bottom;

                _startGrabHandle = new Rectangle(startPoint, size);
                _endGrabHandle = new Rectangle(endPoint, size);
            }

            /// <summary>
            /// Returns null for style "None". A transparent color is replaced by
            /// SystemColors.ControlText, and the width is the evaluated line width in display
            /// pixels. The caller owns and disposes the pen.
            /// </summary>
            private Pen GetPen(string style)
            {
                DashStyle? dashStyle = DashStyleFromString(style);
                if (dashStyle == null)
                    return null;
                Color color = Utils.ColorFromString(_designer.Evaluator.EvaluateAsString(_designer.LineColor));
                if (color == Color.Transparent)
                    color = SystemColors.ControlText;
                int lineWidth = _designer.ConversionService.ToDisplayWidth(_designer.GetLineWidth());
                return new Pen(color, lineWidth) { DashStyle = dashStyle.Value };
            }

            /// <summary>
            /// Matching is case-insensitive and culture-invariant. Null or empty gives Solid,
            /// "None" gives null, and any other unrecognized name, such as "Solid" or "Double",
            /// falls back to Solid.
            /// </summary>
            private static DashStyle? DashStyleFromString(string style)
            {
                if (string.IsNullOrEmpty(style))
                    return DashStyle.Solid;

                if (string.Compare("None", style, true, CultureInfo.InvariantCulture) == 0)
                    return null;

                if (string.Compare("Dashed", style, true, CultureInfo.InvariantCulture) == 0 || string.Compare("Dash", style, true, CultureInfo.InvariantCulture) == 0)
                    return DashStyle.Dash;

                if (string.Compare("Dotted", style, true, CultureInfo.InvariantCulture) == 0 || string.Compare("Dot", style, true, CultureInfo.InvariantCulture) == 0)
                    return DashStyle.Dot;

                if (string.Compare("DashDot", style, true, CultureInfo.InvariantCulture) == 0)
                    return DashStyle.DashDot;
                if (string.Compare("DashDotDot", style, true, CultureInfo.InvariantCulture) == 0)
                    return DashStyle.DashDotDot;
                return DashStyle.Solid;
            }

            internal override void DrawDragged(Rectangle frame)
            {
                // Drag feedback is a snap line along the frame diagonal, drawn behind in the
                // decoration layer, plus the glyph's shadow.
                DrawDragged(Component, frame, Designer.IsHeightNegative, Designer.IsWidthNegative, _designer.GetDesignerBackColor());
                DrawShadow(frame);
            }

            /// <summary>
            /// Draws from top-left to bottom-right by default, and from bottom-left to top-right
            /// when exactly one axis is negative. component must not be null; without a site or a
            /// decoration layer nothing is drawn.
            /// </summary>
            internal static void DrawDragged(IComponent component, Rectangle frame, bool isHeightNegative,
                                           bool isWidthNegative, Color backColor)
            {
                Point startPoint = frame.Location;
                Point endPoint = new Point(frame.Right, frame.Bottom);
                if (isHeightNegative ^ isWidthNegative)
                {
                    startPoint.Y = frame.Bottom;
                    endPoint.Y = frame.Top;
                }
                IServiceProvider sp = component.Site;
                var layer = sp != null ? sp.GetService(typeof(DecorationLayer)) as DecorationLayer : null;
                if (layer != null)
                {
                    layer.AddBehind(new SnapLine(SnapLineType.Control, startPoint, endPoint, backColor));
                }
            }

            /// <summary>
            /// Start and end come from ComponentLocation and EndPoint in twips, shifted by the
            /// report offset. A hit on the upper-left handle snaps all four bound types at the
            /// start, a lower-right hit at the end, and a move uses both ends; any other hit gives
            /// no snap points.
            /// </summary>
            internal override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
            {
                var designer = ComponentDesigner as ReportComponentDesigner;
                if (designer == null)
                    return new SnapPoint[0];

                SizeF reportOffset = designer.GetReportOffset();

                DesignPoint desLocation = _designer.ComponentLocation;
                var startPoint = new PointF(desLocation.Left.ToTwips(), desLocation.Top.ToTwips())
                    + reportOffset;
                DesignEndPoint desEndPoint = _designer.EndPoint;
                var endPoint = new PointF(desEndPoint.Horizontal.ToTwips(), desEndPoint.Vertical.ToTwips())
                    + reportOffset;

                switch (hitTestPoints)
                {
                    case HitTestPoints.HitUpperLeft:
                        return new[]
                            {
                                new SnapPoint(SnapLineType.BoundTop, startPoint),
                                new SnapPoint(SnapLineType.BoundBottom, startPoint),
                                new SnapPoint(SnapLineType.BoundLeft, startPoint),
                                new SnapPoint(SnapLineType.BoundRight, startPoint)
                            };
                    case HitTestPoints.HitLowerRight:
                        return new[]
                            {
                                new SnapPoint(SnapLineType.BoundTop, endPoint),
                                new SnapPoint(SnapLineType.BoundBottom, endPoint),
                                new SnapPoint(SnapLineType.BoundLeft, endPoint),
                                new SnapPoint(SnapLineType.BoundRight, endPoint)
                            };
                    case HitTestPoints.HitMove:
                        return GetMovingPoints(startPoint, endPoint);
                }
                return new SnapPoint[0];
            }

            /// <summary>
            /// Each bound type goes to whichever end lies on that side. Example: start (100,500),
            /// end (300,200) gives top and right at the end, bottom and left at the start. When the
            /// Y or X values are equal, top or left goes to the end and bottom or right to the
            /// start.
            /// </summary>
            internal static IEnumerable<SnapPoint> GetMovingPoints(PointF startPoint, PointF endPoint)
            {
                var start = startPoint.Y < endPoint.Y;
                var horizontal = startPoint.X < endPoint.X;
                return new[]
                    {
                        new SnapPoint(SnapLineType.BoundTop, start ? startPoint : endPoint),
                        new SnapPoint(SnapLineType.BoundBottom, !start ? startPoint : endPoint),
                        new SnapPoint(SnapLineType.BoundLeft, horizontal ? startPoint : endPoint),
                        new SnapPoint(SnapLineType.BoundRight, !horizontal ? startPoint : endPoint)
                    };
            }

            internal override IEnumerable<SnapPoint> GetFixedPoints()
            {
                // A line's fixed points are the same as its moving points for a whole-line move.
                return GetMovingPoints(HitTestPoints.HitMove);
            }

            /// <summary>
            /// Maps the corners of bounds to start and end by the signs of LineSize; a zero axis
            /// counts as positive, so its start is Left or Top.
            /// </summary>
            internal void GetLineEndPoints(Rectangle bounds, out Point start, out Point end)
            {
                start = new Point();
                end = new Point();

                if (_designer.LineSize.Width < 0)
                {
                    start.X = bounds.Right;
                    end.X = bounds.Left;
                }
                else
                {
                    start.X = bounds.Left;
                    end.X = bounds.Right;
                }

                if (_designer.LineSize.Height < 0)
                {
                    start.Y = bounds.Bottom;
                    end.Y = bounds.Top;
                }
                else
                {
                    start.Y = bounds.Top;
                    end.Y = bounds.Bottom;
                }
            }
        }

        /// <summary>
        /// The cached pen is released only on an explicit dispose, and then base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _blackPen != null)
            {
                _blackPen.Dispose();
                _blackPen = null;
            }
            base.Dispose(disposing);
        }

        #region IWizardProvider Members

        /// <summary>
        /// Builds the line's wizard starting at its home page.
        /// </summary>
        public IWizardNavigator CreateWizard()
        {
            return LineWizard.CreateHomePageWizard(this);
        }

        #endregion IWizardProvider Members
    }
}
