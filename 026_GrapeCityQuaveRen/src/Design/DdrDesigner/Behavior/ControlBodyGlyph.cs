#region Using

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DrawingP = System.Drawing;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Resources;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Glyph class that represents a control's bounds and behavior.
	/// </summary>
	public class ControlBodyGlyph : Glyph
	{
		#region Constructors

		/// <summary>
		/// Initializes a ControlBodyGlyph for a given control, using the specified control
		/// behaviors.
		/// </summary>
		public ControlBodyGlyph(BehaviorService behaviorService, ReportComponentDesigner reportComponentDesigner,
			Behavior behavior = null)
			: base(behavior ?? new DefaultControlBehavior())
		{
			this._behaviorService = behaviorService;
			this._reportComponentDesigner = reportComponentDesigner;
			this._selectionFrame = new SelectionFrame(this);
		}

		#endregion

		internal override bool CanBeTransparent
		{
			get { return true; }
		}

		protected BehaviorService BehaviorService
		{
			get { return this._behaviorService; }
		}

		/// <summary>
		/// Gets the associated ComponentDesigner for this glyph, which is the designer
		/// that "owns" the glyph graphics. This returns the ComponentDesigner
		/// associated with the ControlBodyGlyph supplied in the constructor.
		/// </summary>
		public override Control ComponentDesigner
		{
			get { return this._reportComponentDesigner; }
		}

		/// <summary>
		/// Hit test method returns an appropriate cursor if
		/// the given point falls in our bounds.
		/// </summary>
		/// <param name="point">The point to test, in adorner window coordinates.</param>
		/// <returns>
		/// The supplied Cursor object if the given point falls in our bounds,
		/// </returns>
		public override Cursor GetHitTest(Point point)
		{
			{
				var cursor = (Cursor) null;
				// Handle cursors apply only while the component is selected. Otherwise, or when
				// the frame reports Nothing, the behavior's cursor is used inside the bounds.
				if (_reportComponentDesigner.IsComponentSelected)
				{
					switch (_selectionFrame.HitTest(point))
					{
						case SelectionFrame.HitResult.Frame:
							cursor = Cursors.SizeAll;
							break;

						case SelectionFrame.HitResult.GrabHandleLeft:
						case SelectionFrame.HitResult.GrabHandleRight:
							cursor = Cursors.SizeWE;
							break;

						case SelectionFrame.HitResult.GrabHandleBottom:
						case SelectionFrame.HitResult.GrabHandleTop:
							cursor = Cursors.SizeNS;
							break;

						case SelectionFrame.HitResult.GrabHandleLowRight:
						case SelectionFrame.HitResult.GrabHandleTopLeft:
							cursor = Cursors.SizeNWSE;
							break;

						case SelectionFrame.HitResult.GrabHandleLowLeft:
						case SelectionFrame.HitResult.GrabHandleTopRight:
							cursor = Cursors.SizeNESW;
							break;
					}
				}
				if (cursor != null)
				{
					return cursor;
				}
				if (Bounds.Contains(point))
					cursor = Behavior.Cursor;
				return cursor;
			}
		}

		/// <summary>
		/// Tests to see if the given point falls inside our bounds and what it falls on.
		/// </summary>
		/// <param name="point">The point to test, in adorner window coordinates.</param>
		/// <returns>
		/// A DesignerRegion that represents what area of our glyph that the supplied point falls on.
		/// </returns>
		internal override HitTestPoints GetHitTestPoints(Point point)
		{
			// This uses the same mapping as the cursor logic, but it does not check selection
			// first.
			switch (_selectionFrame.HitTest(point))
			{
				case SelectionFrame.HitResult.Frame:
					return HitTestPoints.HitBorder;
				case SelectionFrame.HitResult.GrabHandleBottom:
					return HitTestPoints.HitBottom;
				case SelectionFrame.HitResult.GrabHandleLeft:
					return HitTestPoints.HitLeft;
				case SelectionFrame.HitResult.GrabHandleLowLeft:
					return HitTestPoints.HitLowerLeft;
				case SelectionFrame.HitResult.GrabHandleLowRight:
					return HitTestPoints.HitLowerRight;
				case SelectionFrame.HitResult.GrabHandleRight:
					return HitTestPoints.HitRight;
				case SelectionFrame.HitResult.GrabHandleTop:
					return HitTestPoints.HitTop;
				case SelectionFrame.HitResult.GrabHandleTopLeft:
					return HitTestPoints.HitUpperLeft;
				case SelectionFrame.HitResult.GrabHandleTopRight:
					return HitTestPoints.HitUpperRight;
				default:
					return HitTestPoints.HitNull;
			}
		}

		/// <summary>
		/// Paints the glyph. Selection will be drawn if this glyph represents a 
		/// selected control.
		/// </summary>
		/// <param name="eventArgs">Supplies information for paint event.</param>
		public override void Paint(PaintEventArgs eventArgs)
		{
			RenderSelectionAndBorders(eventArgs, null);
		}

		protected void RenderSelectionAndBorders(PaintEventArgs eventArgs, System.Drawing.Imaging.ColorMatrix colorMatrix)
		{
			if (eventArgs == null)
				throw new ArgumentNullException("eventArgs");
			var isSelected = false;

			var graphics = eventArgs.Graphics;
			// The current clip is recorded so it can be put back exactly. An unclipped surface is
			// reset instead of receiving an empty rectangle.
			var isClipped = !graphics.Clip.IsInfinite(graphics);
			var savedGraphicsClipRectangle = !isClipped ? new RectangleF() : graphics.ClipBounds;
			// The frame is drawn before the selection-only check, so a selected control still gets
			// its frame when only the selection is painted.
			if (_reportComponentDesigner.IsComponentSelected && !_reportComponentDesigner.IsParentGrid)
			{
				DrawSelectionFrame(graphics);
				isSelected = true;
			}
			if (PaintSelectionOnly(eventArgs))
			{
				return;
			}
			try
			{
				// While selected, borders are clipped to the outer client rectangle so they do not
				// paint over the selection frame.
				if (isSelected)
				{
					// Clip the graphics to the rectangle that the selection frame would draw to.
					graphics.SetClip(Utils.GetOuterClientRectangle(_reportComponentDesigner),
						CombineMode.Intersect);
				}
				// Opacity comes from the color matrix's alpha element (Matrix33). With no matrix,
				// borders are fully opaque.
				RenderBorders(graphics, (colorMatrix == null) ? 1.0f : colorMatrix.Matrix33);
			}
			finally
			{
				// The clip was changed only when the control was selected, so it is restored only
				// in that case.
				if (isSelected)
				{
					if (isClipped)
					{
						graphics.SetClip(savedGraphicsClipRectangle);
					}
					else
					{
						graphics.ResetClip();
					}
				}
			}
		}

		/// <summary>
		/// Gets the bounds of this glyph from the component's parent. This property contains
		/// value in Adorner Window coordinates, not absolute screen coordinates.
		/// </summary>
		public override Rectangle Bounds
		{
			get
			{
				// A designer that is not parented has no position on the surface, so an empty
				// rectangle is returned.
				if (_reportComponentDesigner == null || _reportComponentDesigner.Parent == null)
				{
					return new Rectangle();
				}
				if (_behaviorService == null)
				{
					Trace.TraceError("BehavioService is underfined for control body glyph");
					// Falls back to the designer's own bounds, which are not in adorner-window
					// coordinates.
					return _reportComponentDesigner.Bounds;
				}
				return _behaviorService.ControlRectInAdornerWindow(_reportComponentDesigner);
			}
		}

		/// <summary>
		/// Gets the Component object for this designer, which is the primary
		/// IComponent this designer is "designing."
		/// </summary>
		public override IComponent Component
		{
			get { return _reportComponentDesigner.Component; }
		}

		/// <summary>
		/// Returns TRUE if the associated control is visible, i.e. it
		/// completely or partially falls into the visible clip region of the graphics.
		/// </summary>
		internal bool IsVisible(Graphics g)
		{
			var rd = ComponentDesigner as ReportComponentDesigner;
			if (rd != null && rd.IsComponentSelected)
			{
				return g.IsVisible(_selectionFrame.OutsideRect);
			}
			var bounds = Bounds;
			// Width and height are grown by 1 so the right and bottom edge pixels, which borders
			// draw on, count as visible.
			++bounds.Width;
			++bounds.Height;

			return g.IsVisible(bounds);
		}

		/// <summary>
		/// Gets the region occupied by the selection frame.
		/// </summary>
		public virtual Region GetSelectionFrameBounds()
		{
			// When there is no frame, an empty region is returned.
			if (_selectionFrame == null)
				return new Region();
			return _selectionFrame.GetBounds();
		}

		internal Rectangle GetRectangleInsideSelection()
		{
			return _selectionFrame.CalculateInternalRectangle();
		}

		public void DrawSelectionFrame(Graphics graphics)
		{
			// The primary flag is refreshed only for movable glyphs. Bound glyphs draw nothing,
			// since Draw returns early for them.
			if (!ControlIsBound)
				_selectionFrame.IsPrimary = _behaviorService.GetPrimarySelection() == Component;
			var reportItemDesigner = _reportComponentDesigner as ReportItemDesigner;
			// Overlapped report items get a red frame fill instead of a transparent one.
			if (reportItemDesigner != null && reportItemDesigner.IsOverlapped)
			{
				_selectionFrame.Draw(graphics, Color.Red);
			}
			else
			{
				_selectionFrame.Draw(graphics);
			}
		}

		public void DoParentSelection(Graphics graphics)
		{
			// Only bound (non-movable) glyphs hand their selection drawing to the parent's
			// behavior.
			if (!ControlIsBound || ComponentDesigner == null)
				return;
			var parentReportComponentDesigner = ComponentDesigner.Parent as ReportComponentDesigner;
			if (parentReportComponentDesigner != null && parentReportComponentDesigner.ControlGlyph != null)
			{
				var behaviorService = parentReportComponentDesigner.ControlGlyph.Behavior;
				if (behaviorService != null)
				{
					behaviorService.UpdateChildrenSelection(parentReportComponentDesigner.ControlGlyph, this, graphics);
				}
			}
		}

		/// <summary>
		/// UI Context of a glyph is determined by UIContext of
		/// ControlGlyph of its ParentDesigner.
		/// </summary>
		public override Guid UIContext
		{
			get
			{
				// A bound glyph inherits the UI context of its parent's control glyph, if there is
				// one.
				if (ControlIsBound && ComponentDesigner != null)
				{
					var parentReportComponentDesigner = ComponentDesigner.Parent as ReportComponentDesigner;
					if (parentReportComponentDesigner != null && parentReportComponentDesigner.ControlGlyph != null)
					{
						return parentReportComponentDesigner.ControlGlyph.UIContext;
					}
				}
				return base.UIContext;
			}
		}

		internal override bool HitTestMoveOrSizeHandle(Point point)
		{
			// Any frame hit, including the interior when full-control drag is on, counts as a move
			// or size handle.
			return _selectionFrame != null && _selectionFrame.HitTest(point) != SelectionFrame.HitResult.Nothing;
		}

		#region Properties

		/// <summary>
		/// A property that tells us whether or not we want to provide drag/drop.
		/// </summary>
		protected virtual bool FullControlDrag
		{
			get { return false; }
		}

		/// <summary>
		/// Checks whether the glyph cannot be moved by its behavior.
		/// </summary>
		protected bool ControlIsBound
		{
			// A glyph with no behavior is treated as unmovable.
			get { return Behavior == null || !Behavior.CanMoveGlyph(this); }
		}

		/// <summary>
		/// A property to get the size of a grab handle.
		/// </summary>
		public static Size GrabHandleSize
		{
			get { return SelectionFrame.GrabHandleSize; }
		}

		/// <summary>
		/// A property to get the size of a selection frame.
		/// </summary>
		public static Size SelectionFrameSize
		{
			get { return SelectionFrame.FrameSize; }
		}

		/// <summary>
		/// Selection frame for components that cannot be moved.
		/// </summary>
		public static Size ThinSelectionFrameSize
		{
			get { return SelectionFrame.ThinFrameSize; }
		}

		#endregion

		#region Protected Methods

		protected void RenderBorders(Graphics graphics, float opacity)
		{
			Utils.RenderBorders(graphics, _reportComponentDesigner, opacity);
		}

		protected static void DrawGrabHandle(Graphics graphics, Rectangle rectangle, bool isPrimary)
		{
			ControlPaint.DrawGrabHandle(graphics, rectangle, isPrimary, true);
		}

		#endregion

		#region Private/internal members

		private readonly BehaviorService _behaviorService;
		private readonly ReportComponentDesigner _reportComponentDesigner;
		private readonly SelectionFrame _selectionFrame;

		private sealed class SelectionFrame
		{
			private const int MoveHandleOffset = 6;
			private static Image _moveHandleImage;

			public bool IsPrimary;
			public readonly static Size FrameSize = new Size(6, 6);
			/// <summary>
			/// Grab handles are the same size as the frame thickness, so each handle fills the band
			/// between the inside and outside rectangles.
			/// </summary>
			public readonly static Size GrabHandleSize = new Size(FrameSize.Width, FrameSize.Height);
			public readonly static Size ThinFrameSize = new Size(4, 4);

			private readonly ControlBodyGlyph controlGlyph;

			public Rectangle InsideRect;
			public Rectangle OutsideRect;
			public Rectangle GrabTop;
			public Rectangle GrabLeft;
			public Rectangle GrabRight;
			public Rectangle GrabBottom;
			public Rectangle GrabLowLeft;
			public Rectangle GrabLowRight;
			public Rectangle GrabTopLeft;
			public Rectangle GrabTopRight;

			private bool _showMoveHandle;

			public enum HitResult
			{
				Nothing,
				Frame,
				GrabHandleTop,
				GrabHandleLeft,
				GrabHandleRight,
				GrabHandleBottom,
				GrabHandleLowLeft,
				GrabHandleLowRight,
				GrabHandleTopLeft,
				GrabHandleTopRight
			}

			public SelectionFrame(ControlBodyGlyph controlGlyph)
			{
				this.controlGlyph = controlGlyph;
				IsPrimary = true;

				CalculateGeometry();
			}

			private Rectangle MiddleRect
			{
				get { return Utils.MiddleRect(InsideRect, OutsideRect); }
			}

			private static Image MoveHandleImage
			{
				// The image is created lazily and then shared by all frames.
				get { return _moveHandleImage ?? (_moveHandleImage = Resources.Ddr.Resources.MakeTransparent((Image)CommonResources.BandedListSelection)); }
			}

			private Point MoveHandleLocation
			{
				// The image is placed 6 px right of the top-left handle and vertically centred on
				// the middle line of the frame.
				get { return new Point(GrabTopLeft.Right + MoveHandleOffset, MiddleRect.Top - MoveHandleImage.Height / 2); }
			}

			private Rectangle MoveHandleRectangle
			{
				// The image tables are not in the sources: with no move handle image there is no handle.
				get { return MoveHandleImage == null ? Rectangle.Empty : new Rectangle(MoveHandleLocation, MoveHandleImage.Size); }
			}

			public void Draw(Graphics graphics)
			{
				Draw(graphics, Color.Transparent);
			}

			public void Draw(Graphics graphics, Color backColor)
			{
				// Unmovable controls get no frame or handles.
				if (controlGlyph.ControlIsBound)
					return;

				// Update our metrics
				CalculateGeometry();

				// Draw the middle of the frame in the background color
				var middleRect = MiddleRect;
				// The fill starts one pixel inside the dotted line. For example, a middle rect of
				// (10,10,50,20) becomes (11,11,49,19).
				middleRect.Offset(1, 1);
				middleRect.Size += new Size(-1, -1);

				// We fill everything between the inside and middle rectangles
				var middle = new Region(middleRect);
				// XOR with the inside rectangle leaves only the ring between the dotted line and
				// the control.
				middle.Xor(InsideRect);

				// Draw solid fill for selection frame to emulate outline border around control.
				using (var brush = new SolidBrush(backColor))
				{
					graphics.FillRegion(brush, middle);
				}
				// Draw the frame in a dotted line style.
				using (var framePen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
				{
					graphics.DrawRectangle(framePen, MiddleRect);
				}

				// Draw the move handle near the top-left corner
				if (_showMoveHandle)
				{
					graphics.DrawImageUnscaled(MoveHandleImage, MoveHandleLocation);
				}

				// Draw the grab handles
				DrawGrabHandle(graphics, GrabTop, IsPrimary);
				DrawGrabHandle(graphics, GrabLeft, IsPrimary);
				DrawGrabHandle(graphics, GrabRight, IsPrimary);
				DrawGrabHandle(graphics, GrabBottom, IsPrimary);
				DrawGrabHandle(graphics, GrabLowLeft, IsPrimary);
				DrawGrabHandle(graphics, GrabLowRight, IsPrimary);
				DrawGrabHandle(graphics, GrabTopLeft, IsPrimary);
				DrawGrabHandle(graphics, GrabTopRight, IsPrimary);
			}

			// Hit testing returns None, Move, or one of the grab handle locations
			public HitResult HitTest(Point point)
			{
				if (controlGlyph.ControlIsBound)
				{
					return HitResult.Nothing;
				}

				// Geometry is recomputed on every test because the control's bounds may have
				// changed since the last paint.
				CalculateGeometry();

				// Move handle must be tested first
				if (_showMoveHandle)
				{
					if (MoveHandleRectangle.Contains(point))
					{
						return HitResult.Frame;
					}
				}

				// Next look for a hit on a grab handle
				if (!OutsideRect.Contains(point))
				{
					return HitResult.Nothing;
				}
				if (InsideRect.Contains(point))
				{
					// Interior clicks become a move only when the glyph allows full-control drag.
					return controlGlyph.FullControlDrag ? HitResult.Frame : HitResult.Nothing;
				}

				// Handles overlap the frame band, so they are tested before falling back to Frame.
				// Side handles are tested before corners.
				if (GrabTop.Contains(point))
				{
					return HitResult.GrabHandleTop;
				}
				if (GrabLeft.Contains(point))
				{
					return HitResult.GrabHandleLeft;
				}
				if (GrabRight.Contains(point))
				{
					return HitResult.GrabHandleRight;
				}
				if (GrabBottom.Contains(point))
				{
					return HitResult.GrabHandleBottom;
				}
				if (GrabLowLeft.Contains(point))
				{
					return HitResult.GrabHandleLowLeft;
				}
				if (GrabLowRight.Contains(point))
				{
					return HitResult.GrabHandleLowRight;
				}
				if (GrabTopLeft.Contains(point))
				{
					return HitResult.GrabHandleTopLeft;
				}
				if (GrabTopRight.Contains(point))
				{
					return HitResult.GrabHandleTopRight;
				}

				// Hit inside the frame itself, so drag the interior of the control
				return HitResult.Frame;
			}

			public Region GetBounds()
			{
				// Update our metrics
				CalculateGeometry();

				// Start with the outer rectangle of the frame
				var outside = new Region(OutsideRect);

				// Keep everything between the inside and outside rectangles
				outside.Xor(InsideRect);

				// Combine move handle rectangle with frame
				outside.Union(MoveHandleRectangle);

				return outside;
			}

			internal Rectangle CalculateInternalRectangle()
			{
				CalculateGeometry();
				return InsideRect;
			}
			// Calculate all of the geometric positions of the frame, move handle, and grab handles
			// in physical coordinates
			private void CalculateGeometry()
			{
				// The move handle is hidden while an in-place editor is open for this designer.
				_showMoveHandle = MoveHandleImage != null && controlGlyph.BehaviorService.CoreUIService.GetInPlaceEditor(controlGlyph.ComponentDesigner as ReportComponentDesigner) == null;
				InsideRect = controlGlyph.ClipBounds;
				if (controlGlyph.ControlIsBound)
				{
					// A thin frame straddles the edge. The inside shrinks by 2 and the outside is
					// 4 beyond that, so a 100-wide control gets an inside width of 96 and an
					// outside width of 104. No grab handles are computed.
					InsideRect = Rectangle.Inflate(InsideRect, -ThinFrameSize.Width / 2, -ThinFrameSize.Height / 2);
					OutsideRect = Rectangle.Inflate(InsideRect, ThinFrameSize.Width, ThinFrameSize.Height);
				}
				else
				{
					// A full frame adds 6 px on every side. A 100x40 inside rect becomes 112x52,
					// and its handles sit in that band.
					OutsideRect = Rectangle.Inflate(InsideRect, FrameSize.Width, FrameSize.Height);
					GrabTop = new Rectangle
						(InsideRect.Left + (InsideRect.Width / 2 - GrabHandleSize.Width / 2), OutsideRect.Top,
						 GrabHandleSize.Width,
						 GrabHandleSize.Height);
					//Bottom Smallies            
					GrabBottom = new Rectangle
						(InsideRect.Left + (InsideRect.Width / 2 - GrabHandleSize.Width / 2), InsideRect.Bottom,
						 GrabHandleSize.Width,
						 GrabHandleSize.Height);
					//Left Smallies
					GrabLeft = new Rectangle
						(OutsideRect.Left, OutsideRect.Top + (OutsideRect.Height / 2 - GrabHandleSize.Height / 2),
						 GrabHandleSize.Width,
						 GrabHandleSize.Height);
					//Right Smallies            
					GrabRight = new Rectangle
						(InsideRect.Right, OutsideRect.Top + (OutsideRect.Height / 2 - GrabHandleSize.Height / 2),
						 GrabHandleSize.Width,
						 GrabHandleSize.Height);
					//Upper Corners
					GrabTopLeft = new Rectangle
						(OutsideRect.Left, OutsideRect.Top, GrabHandleSize.Width, GrabHandleSize.Height);
					//Lower Corners
					GrabLowLeft = new Rectangle
						(OutsideRect.Left, InsideRect.Bottom, GrabHandleSize.Width, GrabHandleSize.Height);
					GrabTopRight = new Rectangle
						(InsideRect.Right, OutsideRect.Top, GrabHandleSize.Width, GrabHandleSize.Height);
					GrabLowRight = new Rectangle
						(InsideRect.Right, InsideRect.Bottom, GrabHandleSize.Width, GrabHandleSize.Height);
				}
			}
		}

		#endregion
	}
}
