/*
 * Draws the design-time adorners for editing a rectangle's corner roundings: a black border, and
 * small yellow grab handles that the user drags sideways to set a corner radius. Each handle gets
 * its own GrabHandleBehavior. On mouse down it picks the handle and records the grab offset. On
 * move it repositions the handle and raises RoundingChanging, and on release it raises
 * RoundingChanged through the shared RectangleRoundingsController. Handles reposition when the
 * controller raises RoundingUpdatedInternal and are shown or hidden on RoundingEnabledChanged.
 * AllCornersHandleGlyph wraps four single-corner handles and mirrors a drag on one side to the
 * other, so all corners move together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class RectangleSolidBorderGlyph : BorderGlyph
	{
		public RectangleSolidBorderGlyph(SmartPanelBehaviorService behaviorService,
			RectangleRoundingsController roundingsController)
			: base(behaviorService, roundingsController)
		{
			// Only the committed RoundingChanged event is followed, so the border is refreshed
			// when a drag is released, not on every mouse move.
			roundingsController.RoundingChanged += RoundingChanged;
		}

		private void RoundingChanged(RoundingChangedEventArgs args)
		{
			// A null argument still invalidates, so the adorner is repainted with its current
			// roundings.
			if (args != null)
			{
				SetRoundings(args.RectangleRoundings);
			}

			BehaviorService.Invalidate();
		}

		public override void Paint(PaintEventArgs pe)
		{
			GraphicsPath borderPath = CreateBorderPath();
			using (Pen borderPen = new Pen(Color.Black))
			{
				pe.Graphics.DrawPath(borderPen, borderPath);
			}
		}
	}

	internal abstract class GrabHandleGlyph : Glyph
	{
		protected readonly SmartPanelBehaviorService _behaviorService;
		protected readonly RectangleRoundingsController _roundingsController;

		/// <summary>
		/// Tracks which handle is being dragged between mouse down and mouse up; every handler
		/// returns true so the adorner itself is never dragged.
		/// </summary>
		private sealed class GrabHandleBehavior : Behavior.Behavior
		{
			private GrabHandleGlyph _selectedHandle;
			private readonly SmartPanelBehaviorService _behaviourService;
			private readonly RectangleRoundingsController _roundingsController;

			public GrabHandleBehavior(SmartPanelBehaviorService behaviourService,
				RectangleRoundingsController roundingsController)
				: base()
			{
				_behaviourService = behaviourService;
				_roundingsController = roundingsController;
			}
			
			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				GrabHandleGlyph handle = glyph as GrabHandleGlyph;
				// A press with any button other than left keeps the previously selected handle, if
				// any.
				if (handle != null && button == MouseButtons.Left)
				{
					_selectedHandle = handle;
				}

				if (_selectedHandle != null)
				{
					// Stores the offset between the handle and the cursor, so that later moves
					// keep the point where the handle was grabbed under the cursor.
					_selectedHandle.CalulateMouseDelta(mouseLocation);
				}

				// Suppress adorner dragging
				return true;
			}

			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				if (_selectedHandle != null)
				{
					_selectedHandle.UpdateLocation(mouseLocation);
					// Fires on every move while a handle is held, with a copy of the roundings
					// that includes the handle's new radius.
					_roundingsController.RaiseRoundingChanging(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
				}

				// Suppress adorner dragging
				return true;
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				// The release is committed only when it happens over the same glyph that was
				// pressed; the selection is then cleared.
				if (_selectedHandle != null && _selectedHandle == glyph)
				{
					_roundingsController.RaiseRoundingChanged(_selectedHandle.CornerType, _selectedHandle.GetUpdatedRoundings());
					_selectedHandle = null;
				}

				// Suppress adorner dragging
				return true;
			}
		}

		public static readonly Color BackgroundColor = Color.Yellow;
		public static readonly Color BorderColor = Color.Black;

		// backing field for Enabled property
		private bool _enabled = true;

		private readonly CornerType _cornerType;

		protected GrabHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController,
			CornerType cornerType)
			: base(new GrabHandleBehavior(behaviorService, roundingsController))
		{
			// With a null service or controller the handle keeps default fields and never
			// subscribes to controller events.
			if (behaviorService == null) return;
			if (roundingsController == null) return;

			_behaviorService = behaviorService;
			_roundingsController = roundingsController;
			_cornerType = cornerType;

			_roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
			_roundingsController.RoundingEnabledChanged += RoundingEnabledChanged;
		}

		public CornerType CornerType
		{
			get { return _cornerType; }
		}

		public bool Enabled
		{
			get { return _enabled; }
		}

		/// <summary>
		/// RoundingEnabledChanged is broadcast to every handle, so each handle acts only when the
		/// corner in the event equals its own.
		/// </summary>
		protected virtual void EnableGlyphInternal(CornerType cornerType, bool enabled)
		{
			if (this.CornerType == cornerType)
			{
				_enabled = enabled;
			}
		}

		public void SetEnabled(bool enabled)
		{
			EnableGlyphInternal(this.CornerType, enabled);
		}

		private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
		{
			if (args == null) return;

			UpdateLocationInternal(args.RectangleRoundings);
		}

		private void RoundingEnabledChanged(CornerRoundingHandlerEventArgs args)
		{
			if (args == null) return;

			EnableGlyphInternal(args.CornerType, args.Enabled);
		}

		/// <summary>
		/// Roundings is a struct, so this edits a copy; the controller keeps its values until
		/// RaiseRoundingChanging or RaiseRoundingChanged stores the copy.
		/// </summary>
		protected virtual RectangleRoundings GetUpdatedRoundings()
		{
			RectangleRoundings roundings = _roundingsController.Roundings;
			roundings.SetRounding(Radius, this.CornerType);
			return roundings;
		}

		public abstract void UpdateLocation(Point mouseLocation);
		public abstract void CalulateMouseDelta(Point mouseLocation);

		public abstract int Radius { get; }

		protected internal abstract void UpdateLocationInternal(RectangleRoundings roundings);
	}

	internal sealed class SingleCornerHandleGlyph : GrabHandleGlyph
	{
		private bool _hide = false;
		private Point _location;
		private bool _isDisposed = false;

		public SingleCornerHandleGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController,
			CornerType cornerType)
			: base(behaviorService, roundingsController, cornerType)
		{

		}

		private int _verticalDelta;
		private int _horizontalDelta;
		
		private int _leftBound;
		private int _rightBound;
		private int _origin;


		/// <summary>
		/// Places the handle at the corner origin, shifted inward along X by the current radius,
		/// and limits dragging to half the smaller side of the rectangle. Example: a 100x60
		/// rectangle gives 30, so a left corner at origin X 10 can move between 10 and 40, and a
		/// right corner at origin X 110 between 80 and 110.
		/// </summary>
		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			Point grabHandleOrigin = RectangleRoundingsEditorUtils.GetGrabHandleOrigin(_behaviorService, this.CornerType);

			_origin = grabHandleOrigin.X;

			_location = grabHandleOrigin;

			// CornerType.All has no radius of its own, so the top-left value stands for it.
			int radius = roundings.GetRounding(this.CornerType == CornerType.All ? CornerType.TopLeft : this.CornerType);

			if (this.CornerType == CornerType.All ||
				this.CornerType == CornerType.TopLeft ||
				this.CornerType == CornerType.BottomLeft)
			{
				_location.X = _location.X + radius;
			}
			else if (this.CornerType == CornerType.TopRight ||
				this.CornerType == CornerType.BottomRight)
			{
				_location.X = _location.X - radius;
			}

			Rectangle rectangleBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);
			
			float minimum = Math.Min(rectangleBounds.Width, rectangleBounds.Height);
			minimum = minimum / 2f;

			if (this.CornerType == CornerType.All ||
				this.CornerType == CornerType.TopLeft ||
				this.CornerType == CornerType.BottomLeft)
			{
				_leftBound = _origin;
				_rightBound = (int)(_leftBound + minimum);
			}
			else
			{
				_leftBound = (int)(_origin - minimum);
				_rightBound = _origin;
			}
		}

		public override Cursor GetHitTest(Point point)
		{
			// A null cursor means not hit, which lets AllCornersHandleGlyph skip disabled or
			// missed handles.
			if (!Enabled || !Bounds.Contains(point))
			{
				return null;
			}
			
			return Cursor.Current;
		}

		public override void Paint(PaintEventArgs pe)
		{
			if (!Enabled)
			{
				return;
			}
			
			GraphicsPath borderPath = RectangleRoundingsEditorUtils.CreateHandleGlyphBorder(Bounds);

			using (Brush backgroundBrush = new SolidBrush(BackgroundColor))
			{
				pe.Graphics.FillPath(backgroundBrush, borderPath);
			}

			using (Pen borderPen = new Pen(BorderColor))
			{
				pe.Graphics.DrawPath(borderPen, borderPath);
			}
		}

		public override Control ComponentDesigner
		{
			get { return null; }
		}

		public override Rectangle Bounds
		{
			get
			{
				// The handle is a fixed 8x8 square whose top-left corner is _location; only X ever
				// changes while dragging.
				return new Rectangle(
					_location.X, 
					_location.Y, 
					8, 
					8);
			}
		}

		public override void UpdateLocation(Point mouseLocation)
		{
			// Example: the handle at X 30 grabbed at mouse X 33 gives delta -3; the mouse at 40
			// then yields 37.
			int adjustedMouseX = mouseLocation.X + _horizontalDelta;

			// A position outside the bounds leaves the handle where it was instead of clamping it,
			// so a fast move past the limit can stop short of the edge.
			if (adjustedMouseX <= _rightBound && adjustedMouseX >= _leftBound)
			{
				_location.X = adjustedMouseX;
			}
		}

		public override void CalulateMouseDelta(Point mouseLocation)
		{
			_horizontalDelta = (_location.X - mouseLocation.X);
		}
		
		public override int Radius
		{
			get
			{
				int left = Bounds.X;
				return Math.Abs(_origin - left);
			}
		}

		public override string ToString()
		{
			return String.Format(GrapeCity.QuaveRen.Design.Resources.RectangleSmartPanel.GrabHandleGlyphRadiusBounds, this.CornerType, this.Radius, this.Bounds);
		}
	}

	internal sealed class AllCornersHandleGlyph : GrabHandleGlyph
	{
		/// <summary>
		/// Holds one child handle per single corner; the composite draws and hit-tests through
		/// these children.
		/// </summary>
		private readonly Dictionary<CornerType, GrabHandleGlyph> _cornerGlyphs = new Dictionary<CornerType, GrabHandleGlyph>(4);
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
			// Remembers which child was hit, because GetMappedMouseLocation uses it to decide
			// which side the cursor is on.
			_hitGlyph = null;
			
			foreach (GrabHandleGlyph grabGlyph in _cornerGlyphs.Values)
			{
				Cursor cursor = grabGlyph.GetHitTest(point);
				if (cursor != null)
				{
					_hitGlyph = grabGlyph;
					return cursor;
				}
			}

			return null;
		}

		public override Rectangle Bounds
		{
			get
			{
				return _cornerGlyphs[CornerType.TopLeft].Bounds;
			}
		}

		public override void Paint(PaintEventArgs pe)
		{
			foreach (GrabHandleGlyph grabGlyph in _cornerGlyphs.Values)
			{
				Rectangle bounds = grabGlyph.Bounds;
				// The clip is widened by one pixel so that the border drawn on the right and
				// bottom edges of the 8x8 path is not cut off.
				bounds.Width += 1;
				bounds.Height += 1;
				pe.Graphics.SetClip(bounds);
				grabGlyph.Paint(pe);
				pe.Graphics.ResetClip();
			}
		}

		public override Control ComponentDesigner
		{
			get { return null; }
		}
		
		public override void UpdateLocation(Point mouseLocation)
		{
			int left, right;

			GetMappedMouseLocation(mouseLocation, out left, out right);

			// The single-int Point constructor takes X from the low 16 bits of the value, and the
			// children read only X.
			_cornerGlyphs[CornerType.TopLeft].UpdateLocation(new Point(left));
			_cornerGlyphs[CornerType.BottomLeft].UpdateLocation(new Point(left));

			_cornerGlyphs[CornerType.TopRight].UpdateLocation(new Point(right));
			_cornerGlyphs[CornerType.BottomRight].UpdateLocation(new Point(right));
		}

		/// <summary>
		/// Mirrors the cursor X across the rectangle so that the left and right handles move
		/// symmetrically. Example: Left 0, Right 100 and a left-side grab at 20 give left 20 and
		/// right 80. A right-side grab at 90, or no hit, gives right 90 and left 10.
		/// </summary>
		private void GetMappedMouseLocation(Point mouseLocation, out int leftLocation, out int rightLocation)
		{
			leftLocation = mouseLocation.X;
			rightLocation = mouseLocation.X;

			Rectangle rectangleBounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(_behaviorService);

			if (_hitGlyph == _cornerGlyphs[CornerType.TopLeft] || _hitGlyph == _cornerGlyphs[CornerType.BottomLeft])
			{
				int delta = mouseLocation.X - rectangleBounds.Left;
				rightLocation = rectangleBounds.Right - delta;
			}
			else
			{
				int delta = rectangleBounds.Right - mouseLocation.X;
				leftLocation = rectangleBounds.Left + delta;
			}
		}

		protected internal override void UpdateLocationInternal(RectangleRoundings roundings)
		{
			// The children also follow RoundingUpdatedInternal on their own, so this repeats their
			// update.
			foreach (KeyValuePair<CornerType, GrabHandleGlyph> glyphPair in _cornerGlyphs)
			{
				glyphPair.Value.UpdateLocationInternal(roundings);
			}
		}

		/// <summary>
		/// Uses the same mirroring as UpdateLocation, so each child records its delta in the same
		/// space in which it is later moved.
		/// </summary>
		public override void CalulateMouseDelta(Point mouseLocation)
		{
			int left, right;

			GetMappedMouseLocation(mouseLocation, out left, out right);

			_cornerGlyphs[CornerType.TopLeft].CalulateMouseDelta(new Point(left));
			_cornerGlyphs[CornerType.BottomLeft].CalulateMouseDelta(new Point(left));

			_cornerGlyphs[CornerType.TopRight].CalulateMouseDelta(new Point(right));
			_cornerGlyphs[CornerType.BottomRight].CalulateMouseDelta(new Point(right));
		}
	
		public override int Radius
		{
			get { return _cornerGlyphs[CornerType.TopLeft].Radius; }
		}

		protected override void EnableGlyphInternal(CornerType cornerType, bool enabled)
		{
			GrabHandleGlyph grabHandle;
			// Only a value that equals one of the four single corners reaches a child;
			// CornerType.All or a combined value matches no key and changes nothing here.
			if (_cornerGlyphs.TryGetValue(cornerType, out grabHandle))
			{
				grabHandle.SetEnabled(enabled);
			}
		}

		/// <summary>
		/// Writes all four children's radii into a copy of the controller's roundings, so a drag on
		/// the composite updates every corner at once.
		/// </summary>
		protected override RectangleRoundings GetUpdatedRoundings()
		{
			RectangleRoundings roundings = _roundingsController.Roundings;

			foreach (KeyValuePair<CornerType, GrabHandleGlyph> cornerValue in _cornerGlyphs)
			{
				roundings.SetRounding(cornerValue.Value.Radius, cornerValue.Key);
			}
			
			return roundings;
		}
	}
}
