/*
 * A draggable 8×8 handle for one corner's rounding radius that moves only horizontally. Its
 * position is rebuilt from the corner's grab-handle origin, shifted by the current radius, and its
 * travel is limited to half the smaller side of the rectangle glyph. The radius is read back as
 * the distance from that origin. A press records the offset between handle and pointer, and each
 * move shifts the handle by the pointer plus that offset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal sealed class SingleCornerHandleGlyph : GrabHandleGlyph
	{
		private bool _hide;
		private Point _location;
		private bool _isDisposed;
		private int _verticalDelta;
		private int _horizontalDelta;
		private int _leftBound;
		private int _rightBound;
		private int _origin;

		public SingleCornerHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController, CornerType cornerType) : base(behaviorService, roundingsController, cornerType)
		{
		}

		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			var origin = RectangleRoundingsEditorUtils.GetGrabHandleOrigin(_behaviorService, CornerType);
			_origin = origin.X;

			_location = origin;
			// All reads the top-left radius, because GetRounding returns 0 for All.
			var cornerRadius = roundings.GetRounding(CornerType == CornerType.All ? CornerType.TopLeft : CornerType);
			// Left-side corners sit right of the origin and right-side corners left of it. Origin
			// X 100 with radius 10 gives X 110 for TopLeft, and origin X 300 gives 290 for
			// TopRight.
			if (CornerType == CornerType.All || CornerType == CornerType.TopLeft || CornerType == CornerType.BottomLeft)
			{
				_location.X += cornerRadius;
			}
			else if (CornerType == CornerType.TopRight || CornerType == CornerType.BottomRight)
			{
				_location.X -= cornerRadius;
			}

			var pathBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
			// A 200×80 glyph gives max 40, so a left corner with origin 100 moves within 100..140
			// and a right corner with origin 300 within 260..300.
			float max = Math.Min(pathBounds.Width, pathBounds.Height);
			max /= 2;
			if (CornerType == CornerType.All || CornerType == CornerType.TopLeft || CornerType == CornerType.BottomLeft)
			{
				_leftBound = _origin;
				_rightBound = (int)(_leftBound + max);
			}
			else
			{
				_leftBound = (int)(_origin - max);
				_rightBound = _origin;
			}
		}

		#region Public and private members (Glyph override)

		public override Cursor GetHitTest(Point point)
		{
			if (!Enabled) return null;
			if (Bounds.Contains(point) == false) return null;
			// Any non-null cursor signals a hit; the current cursor is returned unchanged.
			return Cursor.Current;

		}

		public override void Paint(PaintEventArgs pe)
		{
			if (!Enabled) return;

			var path = RectangleRoundingsEditorUtils.CreateHandleGlyphBorder(Bounds);

			using (Brush backgroundBrush = new SolidBrush(BackgroundColor))
			{
				pe.Graphics.FillPath(backgroundBrush, path);
			}

			using (Pen borderPen = new Pen(BorderColor))
			{
				pe.Graphics.DrawPath(borderPen, path);
			}
		}

		public override Control ComponentDesigner
		{
			get { return null; }
		}

		public override System.Drawing.Rectangle Bounds
		{
			get
			{
				return new System.Drawing.Rectangle(_location.X, _location.Y, 8, 8);
			}
		}

		#endregion

		#region Public-methos (GrabHandleGlyph override)

		public override void UpdateLocation(Point mouseLocation)
		{
			int xLocation = mouseLocation.X + _horizontalDelta;
			// Positions outside the range are ignored rather than clamped, so dragging past the
			// limit leaves the handle at its last position inside the range.
			if (xLocation > _rightBound || xLocation < _leftBound) return;
			_location.X = xLocation;
		}

		public override void CalulateMouseDelta(Point mouseLocation)
		{
			// Recorded at press so the handle keeps its grip point instead of jumping to the
			// pointer.
			_horizontalDelta = _location.X - mouseLocation.X;
		}

		public override int Radius
		{
			get
			{
				int x = Bounds.X;
				// The absolute distance from the origin, so the radius comes out positive for left
				// and right corners alike.
				return Math.Abs(_origin - x);
			}
		}

		public override string ToString()
		{
			return string.Format(RectangleSmartPanel.GrabHandleGlyphRadiusBounds, CornerType, Radius, Bounds);
		}

		#endregion public methods (GrabHandleGlyph override)
	}
}
