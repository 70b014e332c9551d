/*
 * Moves the four corner handles of a rounded rectangle together, so dragging any one corner
 * changes all four radii by the same amount. It owns one SingleCornerHandleGlyph per corner and
 * forwards hit testing, painting, location refresh and drag updates to them. GetHitTest records
 * which corner was hit. GetMappedMouseLocation uses that corner to mirror the mouse X across the
 * rectangle, so the left and right handles move toward or away from the centre by equal distances.
 * A drag therefore needs GetHitTest first, then CalulateMouseDelta at the grab, then
 * UpdateLocation on each move.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    internal sealed class AllCornersHandleGlyph : GrabHandleGlyph
    {
        /// <summary>
        /// Keyed by each concrete corner; CornerType.All has no entry, so lookups for it find
        /// nothing.
        /// </summary>
        private readonly Dictionary<CornerType, GrabHandleGlyph> _cornerGlyphs = new Dictionary<CornerType, GrabHandleGlyph>(4);
        /// <summary>
        /// Corner found by the last GetHitTest, or null; it decides which side the mouse mapping
        /// treats as the dragged one.
        /// </summary>
        private GrabHandleGlyph _hitGlyph;

        public AllCornersHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
            : base(behaviorService, roundingsController, CornerType.All)
        {
            _cornerGlyphs.Add(CornerType.TopLeft, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.TopLeft));
            _cornerGlyphs.Add(CornerType.TopRight, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.TopRight));
            _cornerGlyphs.Add(CornerType.BottomLeft, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.BottomLeft));
            _cornerGlyphs.Add(CornerType.BottomRight, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.BottomRight));
        }

        public override Cursor GetHitTest(Point point)
        {
            // Cleared first so a miss leaves no stale corner from an earlier test. If handles
            // overlap, the first one enumerated that reports a hit wins.
            _hitGlyph = null;
            foreach (var glyph in _cornerGlyphs.Values)
            {
                var cursor = glyph.GetHitTest(point);
                if (cursor != null)
                {
                    _hitGlyph = glyph;
                    return cursor;
                }
            }

            return null;
        }

        /// <summary>
        /// The top-left handle's bounds stand in for the whole group, as its radius does for Radius
        /// below.
        /// </summary>
        public override System.Drawing.Rectangle Bounds => _cornerGlyphs[CornerType.TopLeft].Bounds;

        public override void Paint(PaintEventArgs pe)
        {
            foreach (var glyph in _cornerGlyphs.Values)
            {
                var intersection = glyph.Bounds;
                // The clip is one pixel wider and taller than the handle so the outline on its
                // right and bottom edges is not cut off. It is reset after each handle so the next
                // one starts unclipped.
                intersection.Width += 1;
                intersection.Height += 1;
                pe.Graphics.SetClip(intersection);
                glyph.Paint(pe);
                pe.Graphics.ResetClip();
            }
        }

        public override Control ComponentDesigner => null;

        public override void UpdateLocation(Point mouseLocation)
        {
            // Point(int) takes X from the low 16 bits and Y from the high 16 bits, so these points
            // carry the mapped X with a Y of 0; the corner handles only use X.
            GetMappedMouseLocation(mouseLocation, out var leftLocation, out var rightLocation);
            _cornerGlyphs[CornerType.TopLeft].UpdateLocation(new Point(leftLocation));
            _cornerGlyphs[CornerType.BottomLeft].UpdateLocation(new Point(leftLocation));

            _cornerGlyphs[CornerType.TopRight].UpdateLocation(new Point(rightLocation));
            _cornerGlyphs[CornerType.BottomRight].UpdateLocation(new Point(rightLocation));
        }

        private void GetMappedMouseLocation(Point mouseLocation, out int leftLocation, out int rightLocation)
        {
            leftLocation = mouseLocation.X;
            rightLocation = mouseLocation.X;
            var bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);

            // A left corner was grabbed, so the right handles mirror its distance from the left
            // edge. With bounds Left 10, Right 110 and mouse X 30, left is 30 and right is 110 -
            // 20 = 90.
            if ((_hitGlyph == _cornerGlyphs[CornerType.TopLeft]) || (_hitGlyph == _cornerGlyphs[CornerType.BottomLeft]))
            {
                var leftOffset = mouseLocation.X - bounds.Left;
                rightLocation = bounds.Right - leftOffset;
            }
            else
            {
                // A right corner was grabbed, or nothing was hit, so the left side mirrors the
                // distance from the right edge. A mouse X of 95 gives right 95 and left 10 + 15 =
                // 25.
                var rightOffset = bounds.Right - mouseLocation.X;
                leftLocation = bounds.Left + rightOffset;
            }
        }

        protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
        {
            foreach (CornerType cornerType in _cornerGlyphs.Keys)
            {
                _cornerGlyphs[cornerType].UpdateLocationInternal(roundings);
            }
        }

        public override void CalulateMouseDelta(Point mouseLocation)
        {
            // Uses the same mapping as UpdateLocation, so each handle's stored delta matches the X
            // it will later receive.
            GetMappedMouseLocation(mouseLocation, out var leftLocation, out var rightLocation);
            _cornerGlyphs[CornerType.TopLeft].CalulateMouseDelta(new Point(leftLocation));
            _cornerGlyphs[CornerType.BottomLeft].CalulateMouseDelta(new Point(leftLocation));

            _cornerGlyphs[CornerType.TopRight].CalulateMouseDelta(new Point(rightLocation));
            _cornerGlyphs[CornerType.BottomRight].CalulateMouseDelta(new Point(rightLocation));
        }

        public override int Radius => _cornerGlyphs[CornerType.TopLeft].Radius;

        protected override void EnableGlyphInternal(CornerType cornerType, bool enabled)
        {
            // CornerType.All, and any other value without an entry, is ignored.
            if (_cornerGlyphs.TryGetValue(cornerType, out GrabHandleGlyph glyph))
            {
                glyph.SetEnabled(enabled);
            }
        }

        protected override RectangleRoundings GetUpdatedRoundings()
        {
            // RectangleRoundings is a struct, so this is a copy; the controller's own roundings
            // change only when the caller stores the result.
            var result = _roundingsController.Roundings;
            foreach (var pair in _cornerGlyphs)
            {
                result.SetRounding(pair.Value.Radius, pair.Key);
            }
            return result;
        }
    }
}
