/*
 * Base for glyphs that draw the outline of a rounded rectangle on the adorner layer. Constructing
 * one subscribes it to the controller's RoundingUpdatedInternal event. Each event refreshes the
 * glyph bounds from the editor utilities and copies the four corner radii, with disabled corners
 * set to 0. Derived classes call CreateBorderPath to turn those bounds and radii into a closed
 * figure. Hit testing always returns null, so the border never takes the mouse.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal abstract class BorderGlyph : Glyph
    {
        protected readonly SmartPanelBehaviorService _behaviorService;
        protected readonly RectangleRoundingsController _roundingsController;
        /// <summary>
        /// Stays empty until the first rounding update arrives while an adorner window exists.
        /// </summary>
        private System.Drawing.Rectangle _bounds;

        /// <summary>
        /// Radii in pixels used by CreateBorderPath; 0 means a square corner.
        /// </summary>
        protected int _topLeftRadius, _topRightRadius, _bottomLeftRadius, _bottomRightRadius;

        protected BorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController) : base(new TransparentBehavior())
        {
            _behaviorService = behaviorService;
            _roundingsController = roundingsController;
            _roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
        }

        public SmartPanelBehaviorService BehaviorService => _behaviorService;

        private void SetBounds()
        {
            // Without an adorner window the previous bounds are kept.
            if (BehaviorService != null && BehaviorService.AdornerWindowControl != null)
            {
                _bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(BehaviorService);
            }
        }

        private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
        {
            SetBounds();
            // Bounds are refreshed even when args is null; the radii then keep their last values.
            if (args != null)
            {
                SetRoundings(args.RectangleRoundings);
            }
        }

        protected void SetRoundings(RectangleRoundings roundings)
        {
            // A disabled corner is drawn square, whatever radius the roundings hold.
            _topLeftRadius = _roundingsController.IsEnabledRounding(CornerType.TopLeft) ? roundings.GetRounding(CornerType.TopLeft) : 0;
            _topRightRadius = _roundingsController.IsEnabledRounding(CornerType.TopRight) ? roundings.GetRounding(CornerType.TopRight) : 0;
            _bottomLeftRadius = _roundingsController.IsEnabledRounding(CornerType.BottomLeft) ? roundings.GetRounding(CornerType.BottomLeft) : 0;
            _bottomRightRadius = _roundingsController.IsEnabledRounding(CornerType.BottomRight) ? roundings.GetRounding(CornerType.BottomRight) : 0;
        }

        public override System.Drawing.Rectangle Bounds => _bounds;

        /// <summary>
        /// Builds the outline clockwise from the top-left. Each corner arc uses a square whose side
        /// is twice the radius, and straight lines join the arc ends. For bounds (0,0,100,50) with
        /// all radii 10: arc in (0,0,20,20), top line (10,0)-(90,0), arc in (80,0,20,20), right
        /// line (100,10)-(100,40), arc in (80,30,20,20), bottom line (90,50)-(10,50), arc in
        /// (0,30,20,20), left line (0,40)-(0,10).
        /// </summary>
        protected GraphicsPath CreateBorderPath()
        {
            var path = new GraphicsPath();
            var glyhpBounds = Bounds;

            var x = glyhpBounds.X + _topLeftRadius;
            var y = glyhpBounds.Y + _topLeftRadius;
            var xBounds = glyhpBounds.X + glyhpBounds.Width - _topRightRadius;
            var yBounds = glyhpBounds.Y + _topRightRadius;
            var lxBounds = glyhpBounds.X + _bottomLeftRadius;
            var lyBounds = glyhpBounds.Y + glyhpBounds.Height - _bottomLeftRadius;
            var rxBounds = glyhpBounds.X + glyhpBounds.Width - _bottomRightRadius;
            var ryBounds = glyhpBounds.Y + glyhpBounds.Height - _bottomRightRadius;

            var topLeftGlyphWidth = _topLeftRadius * 2;
            var topRightGlyphWidth = _topRightRadius * 2;
            var bottomLeftGlyphWidth = _bottomLeftRadius * 2;
            var bottomRightGlyphWidth = _bottomRightRadius * 2;

            path.StartFigure();
            // A zero radius skips the arc, so the two adjoining lines meet at the corner point.
            if (topLeftGlyphWidth != 0)
                path.AddArc(Bounds.X, Bounds.Y, topLeftGlyphWidth, topLeftGlyphWidth, 180, 90);
            path.AddLine(x, Bounds.Y, xBounds, Bounds.Y);
            if (topRightGlyphWidth != 0)
                path.AddArc(xBounds - _topRightRadius, Bounds.Y, topRightGlyphWidth, topRightGlyphWidth, 270, 90);
            // xBounds + _topRightRadius always equals the right edge, and ryBounds +
            // _bottomRightRadius on the next line equals the bottom edge.
            path.AddLine(xBounds + _topRightRadius, yBounds, xBounds + _topRightRadius, ryBounds);
            if (bottomRightGlyphWidth != 0)
                path.AddArc(rxBounds - _bottomRightRadius, ryBounds - _bottomRightRadius, bottomRightGlyphWidth, bottomRightGlyphWidth, 0, 90);
            path.AddLine(rxBounds, ryBounds + _bottomRightRadius, lxBounds, ryBounds + _bottomRightRadius);
            if (bottomLeftGlyphWidth != 0)
                path.AddArc(Bounds.X, lyBounds - _bottomLeftRadius, bottomLeftGlyphWidth, bottomLeftGlyphWidth, 90, 90);
            path.AddLine(Bounds.X, lyBounds, Bounds.X, y);

            // Closing the figure links the end of the left line back to the start of the top-left
            // arc.
            path.CloseFigure();

            return path;
        }

        public override Cursor GetHitTest(Point point) => null;

        public override Control ComponentDesigner => null;
    }
}
