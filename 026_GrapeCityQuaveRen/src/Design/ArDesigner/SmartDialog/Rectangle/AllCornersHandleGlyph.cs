/*
 * Acts as one grab handle that drives all four corner roundings at once. It owns a single-corner
 * handle for each corner and passes every call on to them. A hit test remembers which corner was
 * grabbed. Mouse positions are then mirrored across the rectangle glyph, so the left and right
 * handles move toward or away from the centre by the same amount. Bounds and Radius come from the
 * top-left handle, and the updated roundings collect each child's radius under its own corner.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal sealed class AllCornersHandleGlyph : GrabHandleGlyph
	{
		/// <summary>
		/// Corner handle found by the last GetHitTest. It picks the mirror direction in
		/// GetMappedMouseLocation, so a hit test has to come before a drag. It is null when nothing
		/// was hit, which mirrors as if a right corner were held.
		/// </summary>
		private GrabHandleGlyph _hitGlyph;
		private readonly Dictionary<CornerType, GrabHandleGlyph> _cornerGlyphs = new Dictionary<CornerType, GrabHandleGlyph>(4);

		public AllCornersHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController) : base(behaviorService, roundingsController, CornerType.All)
		{
			_cornerGlyphs.Add(CornerType.TopLeft, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.TopLeft));
			_cornerGlyphs.Add(CornerType.TopRight, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.TopRight));
			_cornerGlyphs.Add(CornerType.BottomLeft, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.BottomLeft));
			_cornerGlyphs.Add(CornerType.BottomRight, new SingleCornerHandleGlyph(behaviorService, roundingsController, CornerType.BottomRight));
		}

		public override Cursor GetHitTest(Point point)
		{
			_hitGlyph = null;
			foreach (var glyph in _cornerGlyphs.Values)
			{
				// The first child that reports a non-null cursor wins, and it is remembered for
				// the drag that follows.
				var cursor = glyph.GetHitTest(point);
				if (cursor != null)
				{
					_hitGlyph = glyph;
					return cursor;
				}
			}

			return null;
		}

		public override System.Drawing.Rectangle Bounds
		{
			get
			{
				return _cornerGlyphs[CornerType.TopLeft].Bounds;
			}
		}

		public override void Paint(PaintEventArgs pe)
		{
			foreach (var glyph in _cornerGlyphs.Values)
			{
				var bounds = glyph.Bounds;
				bounds.Width += 1;
				bounds.Height += 1;
				// Each corner is clipped to its own square, widened and heightened by one pixel,
				// so painting one handle stays within that area.
				pe.Graphics.SetClip(bounds);
				glyph.Paint(pe);
				pe.Graphics.ResetClip();
			}
		}

		public override Control ComponentDesigner
		{
			get { return null; }
		}

		public override void UpdateLocation(Point mouseLocation)
		{
			int leftLocation, rightLocation;
			// Point(int) takes X from the low 16 bits and Y from the high bits; the single-corner
			// handles only read X.
			GetMappedMouseLocation(mouseLocation, out leftLocation, out rightLocation);

			_cornerGlyphs[CornerType.TopLeft].UpdateLocation(new Point(leftLocation));
			_cornerGlyphs[CornerType.BottomLeft].UpdateLocation(new Point(leftLocation));

			_cornerGlyphs[CornerType.TopRight].UpdateLocation(new Point(rightLocation));
			_cornerGlyphs[CornerType.BottomRight].UpdateLocation(new Point(rightLocation));
		}

		private void GetMappedMouseLocation(Point mouseLocation, out int leftLocation, out int rightLocation)
		{
			leftLocation = mouseLocation.X;
			rightLocation = mouseLocation.X;

			var pathBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);


			// Example: the glyph spans 100..300. Holding a left corner with the mouse at 120 gives
			// delta 20, so the right handles go to 280. Holding a right corner at 280 gives delta
			// 20, so the left handles go to 120.
			if (_hitGlyph == _cornerGlyphs[CornerType.TopLeft] || _hitGlyph == _cornerGlyphs[CornerType.BottomLeft])
			{
				var delta = mouseLocation.X - pathBounds.Left;
				rightLocation = pathBounds.Right - delta;
			}
			else
			{
				var delta = pathBounds.Right - mouseLocation.X;
				leftLocation = pathBounds.Left + delta;
			}
		}

		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			foreach (var glyph in _cornerGlyphs.Values)
			{
				glyph.UpdateLocationInternal(roundings);
			}
		}

		public override void CalulateMouseDelta(Point mouseLocation)
		{
			int leftLocation, rightLocation;
			GetMappedMouseLocation(mouseLocation, out leftLocation, out rightLocation);

			_cornerGlyphs[CornerType.TopLeft].CalulateMouseDelta(new Point(leftLocation));
			_cornerGlyphs[CornerType.BottomLeft].CalulateMouseDelta(new Point(leftLocation));

			_cornerGlyphs[CornerType.TopRight].CalulateMouseDelta(new Point(rightLocation));
			_cornerGlyphs[CornerType.BottomRight].CalulateMouseDelta(new Point(rightLocation));
		}

		public override int Radius
		{
			get { return _cornerGlyphs[CornerType.TopLeft].Radius; }
		}

		/// <summary>
		/// Forwards to the matching child. All is not a key, so passing it changes nothing here.
		/// </summary>
		protected override void EnableGlyphInternal(CornerType cornerType, bool enabled)
		{
			GrabHandleGlyph grabHandleGlyph;
			if (_cornerGlyphs.TryGetValue(cornerType, out grabHandleGlyph))
			{
				 grabHandleGlyph.SetEnabled(enabled);
			}
		}

		/// <summary>
		/// Roundings returns a struct copy, and each child's radius is written into it under that
		/// child's own corner.
		/// </summary>
		protected override RectangleRoundings GetUpdatedRoundings()
		{
			var roundings = _roundingsController.Roundings;

			foreach (var singleHandle in _cornerGlyphs)
			{
				roundings.SetRounding(singleHandle.Value.Radius, singleHandle.Key);
			}

			return roundings;
		}
	}
}
