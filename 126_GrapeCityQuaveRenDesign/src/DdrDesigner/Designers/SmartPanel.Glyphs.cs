/*
 * Provides draggable square handles that set the corner radii of a rounded rectangle in the
 * designer. SingleCornerHandleGlyph moves horizontally between a corner's origin and half the
 * rectangle's shorter side, and reads its radius from that distance. AllCornersHandleGlyph owns
 * four such glyphs and mirrors a drag on one side to the other, so that all corners change
 * together. For a drag, GetHitTest records which handle was hit, CalulateMouseDelta stores the
 * grab offset, and then UpdateLocation moves the handles. GetUpdatedRoundings writes the resulting
 * radii back into the controller's roundings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.GraphicControls;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	#region SingleCornerHandleGlyph
	/// <summary>
	/// Handle for one corner; its Radius is the horizontal distance between the handle and the
	/// corner's origin.
	/// </summary>
	internal sealed class SingleCornerHandleGlyph : GrabHandleGlyph
	{
		private bool _hide;
		private Point _location = new Point();
		private bool _isDisposed = false;
		private int _verticalDelta;
		private int _horizontalDelta;
		private int _leftBound;
		private int _rightBound;
		/// <summary>
		/// X coordinate of the corner where the radius is zero; both bounds and Radius are measured
		/// from it.
		/// </summary>
		private int _origin;

		public SingleCornerHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController, CornerType cornerType)
			: base(behaviorService, roundingsController, cornerType)
		{ }

		/// <summary>
		/// Places the handle at the origin shifted inward by the current rounding: with origin X
		/// 100 and rounding 12, a TopLeft handle sits at X 112 and a TopRight one at X 88.
		/// </summary>
		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			var origin = RectangleRoundingsEditorUtils.GetGrabHandleOrigin(_behaviorService, CornerType);
			_origin = origin.X;
			_location = origin;
			
			//adjust for corner radius
			var cornerForRadius = CornerType;
			// CornerType.All has no radius of its own, so the TopLeft radius stands in for it.
			if (CornerType == CornerType.All)
				cornerForRadius = CornerType.TopLeft;
			int grabHandleAdjustment = roundings.GetRounding(cornerForRadius);
			if (CornerType == CornerType.All ||
				CornerType == CornerType.TopLeft ||
				CornerType == CornerType.BottomLeft)
				_location.X += grabHandleAdjustment;
			else if (CornerType == CornerType.TopRight ||
				CornerType == CornerType.BottomRight)
				_location.X -= grabHandleAdjustment;
			
			//set left and right bounds
			var smallerSide = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
			// Half the shorter side caps the radius; a 60×40 rectangle gives 20, so a left handle
			// with origin 100 may move from X 100 to 120.
			float smallerMeasurement = Math.Min(smallerSide.Width, smallerSide.Height);
			smallerMeasurement = smallerMeasurement / 2;

			// Left corners grow rightward from the origin, and right corners grow leftward.
			if (CornerType == CornerType.All ||
				CornerType == CornerType.TopLeft ||
				CornerType == CornerType.BottomLeft)
			{
				_leftBound = _origin;
				_rightBound = (int)(_leftBound + smallerMeasurement);
			}
			else
			{
				_leftBound = (int)(_origin - smallerMeasurement);
				_rightBound = _origin;
			}
		}

		public override Cursor GetHitTest(Point point)
		{
			if (Enabled && Bounds.Contains(point))
				return Cursor.Current;
			return null;
		}
		public override void Paint(PaintEventArgs pe)
		{
			if (Enabled)
			{
				var path = RectangleRoundingsEditorUtils.CreateHandleGlyphBorder(Bounds);

				using (var brush = new SolidBrush(BackgroundColor))
					pe.Graphics.FillPath(brush, path);

				using (var pen = new Pen(BorderColor))
					pe.Graphics.DrawPath(pen, path);
			}
		}

		public override Control ComponentDesigner => null;

		/// <summary>
		/// Fixed 8×8 square whose top-left is _location; hit testing, painting and Radius all
		/// derive from it.
		/// </summary>
		public override Rectangle Bounds => new Rectangle(_location.X, _location.Y, 8, 8);

		/// <summary>
		/// Keeps the grab offset stored by CalulateMouseDelta, so the handle does not jump to the
		/// pointer.
		/// </summary>
		public override void UpdateLocation(Point mouseLocation)
		{
			var newLocation = mouseLocation.X + _horizontalDelta;

			// An out-of-range position is ignored rather than clamped, so the handle stays at its
			// last valid X.
			if (newLocation >= _leftBound && newLocation <= _rightBound)
				_location.X = newLocation;
		}

		public override void CalulateMouseDelta(Point mouseLocation)
		{
			_horizontalDelta = _location.X - mouseLocation.X;
		}

		/// <summary>
		/// Drag limits keep this between 0 and half the shorter side of the rectangle.
		/// </summary>
		public override int Radius
		{
			get
			{
				var bounds = Bounds;
				var xPosition = bounds.X;
				return Math.Abs(_origin - xPosition);
			}
		}

		public override string ToString() => string.Format(RectangleSmartPanel.GrabHandleGlyphRadiusBounds, CornerType, Radius, Bounds);
	}
	#endregion SingleCornerHandleGlyph
	#region AllCornersHandleGlyph
	/// <summary>
	/// Composite handle that drives all four corner glyphs at once; only the left handles follow
	/// the pointer directly.
	/// </summary>
	internal sealed class AllCornersHandleGlyph : GrabHandleGlyph
	{
		private readonly System.Collections.Generic.Dictionary<CornerType, GrabHandleGlyph> _cornerGlyphs = new System.Collections.Generic.Dictionary<CornerType, GrabHandleGlyph>(4);
		/// <summary>
		/// Set by GetHitTest and used by GetMappedMouseLocation to tell which side the drag started
		/// on.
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
			_hitGlyph = null;

			// Returns the cursor of the first corner glyph containing the point, and otherwise
			// clears _hitGlyph.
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

		public override Rectangle Bounds => _cornerGlyphs[CornerType.TopLeft].Bounds;

		public override void Paint(PaintEventArgs pe)
		{
			foreach (var glyph in _cornerGlyphs.Values)
			{
				// Each child is clipped to its own bounds, so a corner paints only inside its
				// handle square.
				var clippingRectangle = glyph.Bounds;

				//Expand the clipping rectangle size by 1px otherwise last pixel disappears
				clippingRectangle.Width += 1;
				clippingRectangle.Height += 1;

				pe.Graphics.SetClip(clippingRectangle);
				glyph.Paint(pe);
				pe.Graphics.ResetClip();
			}
		}

		public override Control ComponentDesigner => null;

		/// <summary>
		/// Left and right pairs get mirrored X values, which keeps all four radii equal.
		/// </summary>
		public override void UpdateLocation(Point mouseLocation)
		{
			GetMappedMouseLocation(mouseLocation, out var leftLocation, out var rightLocation);

			_cornerGlyphs[CornerType.TopLeft].UpdateLocation(new Point(leftLocation));
			_cornerGlyphs[CornerType.BottomLeft].UpdateLocation(new Point(leftLocation));

			_cornerGlyphs[CornerType.TopRight].UpdateLocation(new Point(rightLocation));
			_cornerGlyphs[CornerType.BottomRight].UpdateLocation(new Point(rightLocation));
		}

		/// <summary>
		/// Mirrors the pointer across the rectangle: with Left 10, Right 110 and a left handle
		/// dragged to X 30, the offset is 20 and the right location is 90. If no left handle was
		/// hit, the pointer is taken as the right-side position.
		/// </summary>
		private void GetMappedMouseLocation(Point mouseLocation, out int leftLocation, out int rightLocation)
		{
			if (_hitGlyph == _cornerGlyphs[CornerType.TopLeft] || _hitGlyph == _cornerGlyphs[CornerType.BottomLeft])
			{
				var borderBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
				var diffOnTheLeft = mouseLocation.X - borderBounds.Left;
				leftLocation = mouseLocation.X;
				rightLocation = borderBounds.Right - diffOnTheLeft;
			}
			else
			{
				var borderBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
				var diffOnTheRight = borderBounds.Right - mouseLocation.X;
				leftLocation = borderBounds.Left + diffOnTheRight;
				rightLocation = mouseLocation.X;
			}
		}

		/// <summary>
		/// Forwards the new roundings to each child; Bounds and Radius come from the TopLeft child.
		/// </summary>
		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			foreach (var glyph in _cornerGlyphs.Values)
				glyph.UpdateLocationInternal(roundings);
		}

		/// <summary>
		/// Uses the same mirroring as UpdateLocation, so each child's offset matches the position
		/// it will later receive.
		/// </summary>
		public override void CalulateMouseDelta(Point mouseLocation)
		{
			GetMappedMouseLocation(mouseLocation, out var leftLocation, out var rightLocation);

			_cornerGlyphs[CornerType.TopLeft].CalulateMouseDelta(new Point(leftLocation));
			_cornerGlyphs[CornerType.BottomLeft].CalulateMouseDelta(new Point(leftLocation));

			_cornerGlyphs[CornerType.TopRight].CalulateMouseDelta(new Point(rightLocation));
			_cornerGlyphs[CornerType.BottomRight].CalulateMouseDelta(new Point(rightLocation));
		}

		/// <summary>
		/// The four children move in step, so TopLeft's radius stands for all of them.
		/// </summary>
		public override int Radius => _cornerGlyphs[CornerType.TopLeft].Radius;

		/// <summary>
		/// Only corners present in the dictionary are affected; CornerType.All finds no entry.
		/// </summary>
		protected override void EnableGlyphInternal(CornerType cornerType, bool enabled)
		{
			GrabHandleGlyph glyph;
			if (_cornerGlyphs.TryGetValue(cornerType, out glyph))
				glyph.SetEnabled(enabled);
		}

		/// <summary>
		/// Writes each child's radius into the controller's current roundings object under its
		/// corner key, then returns that object.
		/// </summary>
		protected override RectangleRoundings GetUpdatedRoundings()
		{
			var roundings = _roundingsController.Roundings;

			foreach (var cornerGlyph in _cornerGlyphs)
				roundings.SetRounding(cornerGlyph.Value.Radius, cornerGlyph.Key);

			return roundings;
		}
	}
	#endregion AllCornersHandleGlyph
}
