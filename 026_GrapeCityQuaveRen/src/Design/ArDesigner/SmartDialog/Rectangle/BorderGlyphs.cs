/*
 * Draws the outline of a rectangle report control with separately rounded corners as a designer
 * adorner glyph. The abstract base listens to the roundings controller's RoundingUpdatedInternal
 * event, which refreshes both the glyph bounds and the four corner radii. It also builds the
 * closed GraphicsPath that the subclasses stroke in Paint. The dashed variant also refreshes its
 * radii on RoundingChanging and the solid one on RoundingChanged, so between those two events the
 * outlines can differ.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal abstract class BorderGlyph : Glyph
    {
        protected readonly SmartPanelBehaviorService _behaviorService;
        protected readonly RectangleRoundingsController _roundingsController;

        /// <summary>
        /// Assigned only by SetBounds. It stays an empty rectangle until RoundingUpdatedInternal
        /// fires, and it keeps its previous value while the service or its adorner window is
        /// missing.
        /// </summary>
        private System.Drawing.Rectangle _bounds;

        /// <summary>
        /// Radii read by CreateBorderPath; a corner the controller reports as not enabled gets 0
        /// and is drawn square.
        /// </summary>
        protected int _topLeftRadius;
        protected int _topRightRadius;
        protected int _bottomLeftRadius;
        protected int _bottomRightRadius;

        protected BorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController) :
            base(new TransparentBehavior())
        {
            _behaviorService = behaviorService;
            _roundingsController = roundingsController;
            // Both the dashed and the solid glyph follow this event, so both pick up new bounds
            // and radii when it is raised.
            _roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
        }

        public SmartPanelBehaviorService BehaviorService { get { return this._behaviorService; } }

        private void SetBounds()
        {
            if (BehaviorService != null && BehaviorService.AdornerWindowControl != null)
                _bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(BehaviorService);
        }

        private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
        {
            // Bounds are refreshed even when args is null; the radii then keep their last values.
            SetBounds();

            if (args != null)
            {
                SetRoundings(args.RectangleRoundings);
            }
        }

        /// <summary>
        /// For example, TopLeft enabled with rounding 8 and TopRight disabled with rounding 8 give
        /// radii 8 and 0.
        /// </summary>
        protected void SetRoundings(RectangleRoundings roundings)
        {
            this._topLeftRadius = (_roundingsController.IsEnabledRounding(CornerType.TopLeft)) ? roundings.GetRounding(CornerType.TopLeft) : 0;
            this._topRightRadius = (_roundingsController.IsEnabledRounding(CornerType.TopRight)) ? roundings.GetRounding(CornerType.TopRight) : 0;
            this._bottomLeftRadius = (_roundingsController.IsEnabledRounding(CornerType.BottomLeft)) ? roundings.GetRounding(CornerType.BottomLeft) : 0;
            this._bottomRightRadius = (_roundingsController.IsEnabledRounding(CornerType.BottomRight)) ? roundings.GetRounding(CornerType.BottomRight) : 0;
        }

        public override System.Drawing.Rectangle Bounds => _bounds;

        /// <summary>
        /// Walks clockwise from the top-left: arc, top edge, arc, right edge, arc, bottom edge,
        /// arc, left edge, adding an arc only for a non-zero radius. For bounds (0,0,100,50) with
        /// only a top-left radius of 10, this gives an arc in the box (0,0,20,20) from 180 to 270
        /// degrees. Lines (10,0)-(100,0), (100,0)-(100,50), (100,50)-(0,50) and (0,50)-(0,10)
        /// follow.
        /// </summary>
        protected GraphicsPath CreateBorderPath()
        {
            var path = new GraphicsPath();

            var x1 = Bounds.X + _topLeftRadius;
            var y1 = Bounds.Y + _topLeftRadius;
            var x2 = Bounds.X + Bounds.Width - _topRightRadius;
            var y2 = Bounds.Y + _topRightRadius;
            var x4 = Bounds.X + _bottomLeftRadius;
            var y4 = Bounds.Y + Bounds.Height - _bottomLeftRadius;
            var x3 = Bounds.X + Bounds.Width - _bottomRightRadius;
            var y3 = Bounds.Y + Bounds.Height - _bottomRightRadius;

            int diameter1 = _topLeftRadius * 2;
            int diameter2 = _topRightRadius * 2;
            int diameter3 = _bottomLeftRadius * 2;
            int diameter4 = _bottomRightRadius * 2;

            path.StartFigure();

            if (diameter1 != 0)
            {
                path.AddArc(Bounds.X, Bounds.Y, diameter1, diameter1, 180, 90);
            }
            path.AddLine(x1, Bounds.Y, x2, Bounds.Y);
            if (diameter2 != 0)
            {
                path.AddArc(x2 - _topRightRadius, Bounds.Y, diameter2, diameter2, 270, 90);
            }
            // x2 + _topRightRadius always equals the right edge of Bounds, just as y3 +
            // _bottomRightRadius below equals its bottom edge.
            path.AddLine(x2 + _topRightRadius, y2, x2 + _topRightRadius, y3);
            if (diameter4 != 0)
            {
                path.AddArc(x3 - _bottomRightRadius, y3 - _bottomRightRadius, diameter4, diameter4, 0, 90);
            }
            path.AddLine(x3, y3 + _bottomRightRadius, x4, y3 + _bottomRightRadius);
            if (diameter3 != 0)
            {
                path.AddArc(Bounds.X, y4 - _bottomLeftRadius, diameter3, diameter3, 90, 90);
            }
            path.AddLine(Bounds.X, y4, Bounds.X, y1);
            path.CloseFigure();

            return path;
        }

        public override Cursor GetHitTest(Point point)
        {
            return null;
        }

        public override Control ComponentDesigner
        {
            get { return null; }
        }
    }

    internal sealed class RectangleDashedBorderGlyph : BorderGlyph
    {
        public RectangleDashedBorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController) :
            base(behaviorService, roundingsController)
        {
            // Only the dashed outline follows RoundingChanging; the solid one waits for
            // RoundingChanged.
            roundingsController.RoundingChanging += RoundingChanging;
        }

        private void RoundingChanging(RoundingChangedEventArgs args)
        {
            if (args != null)
            {
                SetRoundings(args.RectangleRoundings);
            }
        }

        public override void Paint(PaintEventArgs pe)
        {
            var borderPath = CreateBorderPath();

            using (var pen = new Pen(Color.Black))
            {
                pen.DashStyle = DashStyle.Dash;
                // Dashes and gaps are 5 pen widths each, so with this one-pixel pen the line is 5
                // pixels on and 5 off.
                pen.DashPattern = new float[] { 5, 5 };

                pe.Graphics.DrawPath(pen, borderPath);
            }
        }
    }

    internal sealed class RectangleSolidBorderGlyph : BorderGlyph
    {
        public RectangleSolidBorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController) :
            base(behaviorService, roundingsController)
        {
            roundingsController.RoundingChanged += RoundingChanged;
        }

        private void RoundingChanged(RoundingChangedEventArgs args)
        {
            if (args != null)
            {
                SetRoundings(args.RectangleRoundings);
            }
        }

        public override void Paint(PaintEventArgs pe)
        {
            var borderPath = CreateBorderPath();

            using (var pen = new Pen(Color.Black))
            {
                pe.Graphics.DrawPath(pen, borderPath);
            }
        }
    }
}
