/*
 * Draws one 8-by-8 grab handle for a single corner and turns its horizontal drag position into
 * that corner's radius. UpdateLocationInternal places the handle at the corner origin, shifted
 * inward by the current radius, and sets the range it may move in. CalulateMouseDelta records
 * where the mouse grabbed the handle, and UpdateLocation then moves it with the mouse inside that
 * range. Radius is the handle's distance from the origin, so it reads back whatever the drag
 * produced.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal sealed class SingleCornerHandleGlyph : GrabHandleGlyph
    {
        private bool _hide;
        private Point _location;
        private bool _isDisposed;
        private int _verticalDelta;
        private int _horizontalDelta;
        private int _leftBound, _rightBound;
        /// <summary>
        /// X of the corner origin that Radius is measured from.
        /// </summary>
        private int _origin;

        public SingleCornerHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController, CornerType cornerType)
            : base(behaviorService, roundingsController, cornerType)
        {
        }

        protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
        {
            var origin = RectangleRoundingsEditorUtils.GetGrabHandleOrigin(_behaviorService, CornerType);

            _origin = origin.X;
            _location.X = origin.X;
            _location.Y = origin.Y;
            // All uses the top-left radius.
            int glyphRadius = roundings.GetRounding(CornerType == CornerType.All ? CornerType.TopLeft : CornerType);

            //offset glyph to align with the center of the radius border
            if (CornerType == CornerType.All || CornerType == CornerType.TopLeft || CornerType == CornerType.BottomLeft)
            {
                _location.X += glyphRadius;
            }
            else if (CornerType == CornerType.TopRight || CornerType == CornerType.BottomRight)
            {
                _location.X -= glyphRadius;
            }

            var bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
            // Movement is limited to half the shorter side of the rectangle. For bounds 100 wide
            // and 60 high the limit is 30, so a left corner with origin 10 moves within [10, 40]
            // and a right corner with origin 110 within [80, 110].
            float minOffset = System.Math.Min(bounds.Width, bounds.Height);

            minOffset /= 2f;
            if ((CornerType == CornerType.All) || (CornerType == CornerType.TopLeft) || (CornerType == CornerType.BottomLeft))
            {
                _leftBound = _origin;
                _rightBound = (int)(_leftBound + minOffset);
            }
            else
            {
                _leftBound = (int)(_origin - minOffset);
                _rightBound = _origin;
            }

        }

        public override Cursor GetHitTest(Point point)
        {
            // Disabled handles never report a hit; a hit returns whatever cursor is current.
            var newCursor = Enabled ? (Bounds.Contains(point) ? Cursor.Current : null) : null;
            return newCursor;
        }

        public override void Paint(PaintEventArgs pe)
        {
            if (Enabled == false)
                return;

            var path = RectangleRoundingsEditorUtils.CreateHandleGlyphBorder(Bounds);
            using (Brush brush = new SolidBrush(BackgroundColor))
                pe.Graphics.FillPath(brush, path);
            using (Pen pen = new Pen(BorderColor))
                pe.Graphics.DrawPath(pen, path);

        }

        public override Control ComponentDesigner => null;

        public override System.Drawing.Rectangle Bounds => new System.Drawing.Rectangle(_location.X, _location.Y, 8, 8);

        public override void UpdateLocation(Point mouseLocation)
        {
            var locationX = mouseLocation.X + _horizontalDelta;
            // A position outside the range is ignored, leaving the handle where it was rather than
            // clamping it; Y never changes during a drag.
            if (locationX <= _rightBound && locationX >= _leftBound)
            {
                _location.X = locationX;
            }
        }

        public override void CalulateMouseDelta(Point mouseLocation)
        {
            // Keeps the grab point under the mouse. With the handle at X 40 and the mouse at 43,
            // the delta is -3, so a later mouse X of 50 puts the handle at 47.
            _horizontalDelta = _location.X - mouseLocation.X;
        }

        /// <summary>
        /// With origin 10 and the handle at X 25, the radius is 15. Because the drag range is
        /// bounded, a dragged radius never exceeds half the shorter side.
        /// </summary>
        public override int Radius => System.Math.Abs(_origin - Bounds.X);

        public override string ToString()
        {
            return string.Format(Resources.RectangleSmartPanel.GrabHandleGlyphRadiusBounds, CornerType, Radius, Bounds);
        }
    }
}
