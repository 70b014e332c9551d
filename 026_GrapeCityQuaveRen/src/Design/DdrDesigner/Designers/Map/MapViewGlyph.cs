/*
 * Draws a zoom-and-pan overlay beside a map designer and turns mouse input on it into pan and zoom
 * requests. The glyph sits to the right of the designer's client rectangle; its upper two thirds
 * hold plus and minus buttons around a vertical track bar, and its lower third holds four arrow
 * buttons in a cross. MapViewGlyphBehavior hands each mouse event to every child control, and each
 * control tests the point against the rectangle it was last painted in. Controls report repaint
 * areas through InvalidationRequired and clicks through Click; arrow clicks raise CenterMoved, and
 * track changes raise ZoomChanged with a zoom converted from the 0–100 track scale to the
 * viewport's logarithmic zoom range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class MapViewGlyph : Glyph
	{
		/// <summary>
		/// A 3pt length converted to display units, shared by the pen that draws the frame and by
		/// the inset applied before filling the background.
		/// </summary>
		private static readonly int BorderWidth = ConversionService.ToDisplayWidthUnscaled(new Length("3pt"));
		private static readonly Pen BorderPen = new Pen(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), BorderWidth);
		private static readonly Brush BackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window));

		/// <summary>
		/// The track bar works on a fixed 0–100 scale; GetVisualZoomValue and GetModelZoomValue map
		/// between that scale and the model zoom.
		/// </summary>
		private const double MinTrackValue = 0.0;
		private const double MaxTrackValue = 100.0;
		private const double TrackRange = MaxTrackValue - MinTrackValue;

		private readonly MapUi _mapUi;

		/// <summary>
		/// Fixed glyph size in pixels. MapViewControl.OnMouseDown also uses Height as its
		/// click-repeat interval in milliseconds, so changing the size changes the repeat rate.
		/// </summary>
		private const int Width = 90;
		private const int Height = 300;
		private TrackBar _trackBar;

		public MapViewGlyph(MapUi mapUi)
			: base(new MapViewGlyphBehavior())
		{
			_mapUi = mapUi;
			InitializeControls();
		}

		public override IComponent Component
		{
			get { return _mapUi.Designer.Component; }
		}

		public override Rectangle Bounds
		{
			get
			{
				// Without a designer there is nothing to anchor to, so an empty rectangle is
				// returned and no hit test succeeds.
				if (_mapUi.Designer == null)
				{
					return new Rectangle();
				}
				var designerBounds = Utils.GetClientRectangle(_mapUi.Designer);
				// Anchored at the designer's top-right corner, just outside its client area, with
				// the fixed 90×300 size.
				return new Rectangle(designerBounds.Right, designerBounds.Top, Width, Height);
			}
		}

		public override Cursor GetHitTest(Point point)
		{
			// Returning null outside Bounds leaves the point to other glyphs; inside, the
			// behavior's cursor is shown.
			if (!Bounds.Contains(point))
			{
				return null;
			}
			return Behavior.Cursor;
		}

		public override Control ComponentDesigner
		{
			get { return _mapUi.Designer; }
		}

		public override void Paint(PaintEventArgs pe)
		{
			GraphicsState state = pe.Graphics.Save();
			try
			{
				// The clip is narrowed to both the invalidated area and any existing clip; the
				// saved state is restored in finally so clip and drawing settings don't leak to
				// later painting even if a draw call throws.
				pe.Graphics.SetClip(RectangleF.Intersect(pe.ClipRectangle, pe.Graphics.ClipBounds));
				var bounds = Bounds;
				// Background goes first so the slider and arrows paint over it.
				DrawBackground(pe.Graphics, bounds);
				DrawZoomSlider(pe.Graphics, bounds);
				DrawNavigationPane(pe.Graphics, bounds);
			}
			finally
			{
				pe.Graphics.Restore(state);
			}
		}

		private static void DrawBackground(Graphics graphics, Rectangle bounds)
		{
			var borderRect = bounds;
			graphics.DrawRectangle(BorderPen, borderRect);
			// The pen is centered on the rectangle edge, so the fill rectangle is shrunk by half
			// the pen width and the fill starts at the inner edge of the border stroke.
			borderRect.Inflate(-BorderWidth / 2, -BorderWidth / 2);
			graphics.FillRectangle(BackgroundBrush, borderRect);
		}

		private void DrawZoomSlider(Graphics graphics, Rectangle bounds)
		{
			// The slider uses the top two thirds of the glyph; with the 300-pixel height that is
			// 200 pixels.
			var sliderRect = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height / 3 * 2);

			var plusButton = Controls.First(x => x.Type == MapViewControlType.ZoomPlusButton);
			const int plusButtonSize = 4 * 4;
			// Both zoom buttons are 16 pixels and centered horizontally; with the 90-pixel width
			// the left padding is (90 - 16) / 2 = 37.
			int leftPadding = (sliderRect.Width - plusButtonSize) / 2;
			const int plusButtonTopPadding = 20;
			var plusButtonRect = new Rectangle(sliderRect.X + leftPadding, sliderRect.Y + plusButtonTopPadding, plusButtonSize,
				plusButtonSize);
			plusButton.Paint(graphics, plusButtonRect);

			var minusButton = Controls.First(x => x.Type == MapViewControlType.ZoomMinusButton);
			const int minusButtonSize = 4 * 4;
			const int minusButtonBottomPadding = 20;
			// The minus button sits 20 pixels above the slider bottom: with a 200-pixel slider its
			// top is 200 - 20 - 16 = 164 below the slider top.
			var minusButtonRect = new Rectangle(sliderRect.X + leftPadding, sliderRect.Y + sliderRect.Height - minusButtonBottomPadding - minusButtonSize, minusButtonSize, minusButtonSize);
			minusButton.Paint(graphics, minusButtonRect);

			var trackBar = Controls.First(x => x.Type == MapViewControlType.ZoomTrackBar);
			const int trackerWidth = 16;
			Size boundsTuningSize = new Size(-1, 0);
			// The track is 17 pixels wide, aligned with the plus button and shifted one pixel
			// left, and fills the gap between the buttons: from 36 to 164 minus one, a height of
			// 127 pixels. This rectangle becomes the track bar's Bounds, which its hit tests and
			// thumb position read.
			var trackBarRect = new Rectangle(plusButtonRect.X + plusButtonRect.Width / 2 - trackerWidth / 2 + boundsTuningSize.Width,
				plusButtonRect.Y + plusButtonRect.Height + boundsTuningSize.Height, trackerWidth + 1,
				minusButtonRect.Top - plusButtonRect.Bottom - 1);
			trackBar.Paint(graphics, trackBarRect);
		}

		private void DrawNavigationPane(Graphics graphics, Rectangle bounds)
		{
			// The pane is the bottom third: 100 pixels high, starting 200 below the glyph top.
			var paneRect = new Rectangle(bounds.X, bounds.Y + (bounds.Height / 3) * 2, bounds.Width, bounds.Height / 3);
			// Only the four arrow buttons are NavigationButton instances; each one's rectangle is
			// recomputed from its type on every paint.
			foreach (var button in Controls.OfType<NavigationButton>())
			{
				var buttonRect = GetButtonBounds(button.Type, paneRect);
				button.Paint(graphics, buttonRect);
			}
		}

		private static Rectangle GetButtonBounds(MapViewControlType controlTypeType, Rectangle paneRect)
		{
			// Splits the pane into a 3×3 grid and places each arrow in the middle of an edge: up
			// at column 1 row 0, left at column 0 row 1, right at column 2 row 1, down at column 1
			// row 2. Any other type throws.
			var squareSize = new Size(paneRect.Width / 3, paneRect.Height / 3);
			Point squareLocation;
			switch (controlTypeType)
			{
				case MapViewControlType.ButtonDown:
					squareLocation = new Point(paneRect.X + squareSize.Width, paneRect.Y + squareSize.Height * 2);
					break;
				case MapViewControlType.ButtonLeft:
					squareLocation = new Point(paneRect.X, paneRect.Y + squareSize.Height);
					break;
				case MapViewControlType.ButtonRight:
					squareLocation = new Point(paneRect.X + squareSize.Width * 2, paneRect.Y + squareSize.Height);
					break;
				case MapViewControlType.ButtonUp:
					squareLocation = new Point(paneRect.X + squareSize.Width, paneRect.Y);
					break;
				default:
					throw new InvalidOperationException();
			}

			var squareRect = new Rectangle(squareLocation, squareSize);
			// Centers a fixed 24×24 square in the cell. With a 90×100 pane the cell is 30×33,
			// jokingHeight is (33 - 24) / 2 = 4 and jokingWidth is (30 - 24) / 2 = 3; the X offset
			// uses jokingHeight and the Y offset jokingWidth, so ButtonUp lands at pane X + 34,
			// pane Y + 3.
			int jokingHeight = (squareRect.Height - 24) / 2;
			int jokingWidth = (squareRect.Width - 24) / 2;
			return new Rectangle(squareRect.Location.X + jokingHeight, squareRect.Location.Y+jokingWidth, 24, 24);
		}

		/// <summary>
		/// CenterMoved carries the arrow direction; ZoomChanged carries a model zoom, or NaN when
		/// the report item has no map view.
		/// </summary>
		public event Action<MapDesigner.MoveDirection> CenterMoved;
		public event Action<double> ZoomChanged;

		private void OnCenterMoved(MapDesigner.MoveDirection direction)
		{
			if (CenterMoved != null)
			{
				CenterMoved(direction);
			}
		}

		private void OnZoomChanged(double value)
		{
			if (ZoomChanged != null)
			{
				// The track reports its 0–100 position; it is converted to the model zoom before
				// subscribers see it.
				ZoomChanged(GetModelZoomValue(value));
			}
		}

		private IList<MapViewControl> Controls { get; set; }

		private void InitializeControls()
		{
			// The track starts at the position for the current model zoom; the value is set in the
			// initializer before ValueChanged is subscribed, so construction raises no
			// ZoomChanged.
			_trackBar = new TrackBar(MapViewControlType.ZoomTrackBar)
			{
				MinimumValue = MinTrackValue,
				MaximumValue = MaxTrackValue,
				Value = GetVisualZoomValue()
			};
			_trackBar.ValueChanged += OnZoomChanged;
			// The list holds the single track bar instance that OnControlClick looks up by type;
			// mouse events reach the controls in list order.
			Controls = new List<MapViewControl>
			{
				new NavigationButton(MapViewControlType.ButtonDown),
				new NavigationButton(MapViewControlType.ButtonUp),
				new NavigationButton(MapViewControlType.ButtonLeft),
				new NavigationButton(MapViewControlType.ButtonRight),
				new StyledButton(MapViewControlType.ZoomPlusButton),
				new StyledButton(MapViewControlType.ZoomMinusButton),
				_trackBar
			};
			// Every control reports repaint areas and clicks back to the glyph.
			Controls.ForEach(x =>
			{
				x.InvalidationRequired += OnControlInvalidationRequired;
				x.Click += OnControlClick;
			});
		}

		internal void Invalidate()
		{
			// Re-reads the model zoom into the track; unsubscribing around the assignment keeps
			// this model-to-view sync from raising ZoomChanged back at the model, while the track
			// still requests its own repaint.
			_trackBar.ValueChanged -= OnZoomChanged;
			_trackBar.Value = GetVisualZoomValue();
			_trackBar.ValueChanged += OnZoomChanged;
		}

		private double Eval(ExpressionInfo exp, double defValue)
		{
			// Absent or non-constant expressions fall back to the caller's default; constant ones
			// are evaluated by the designer's evaluator and converted with the invariant culture.
			if (exp == null || !exp.IsConstant)
				return defValue;
			return Convert.ToDouble(_mapUi.Designer.Evaluator.Evaluate(exp), CultureInfo.InvariantCulture);
		}

		private double GetVisualZoomValue()
		{
			MapViewport mapViewport = _mapUi.Designer.ReportItem.MapViewport;
			MapView view = mapViewport?.MapView;
			// With no map view the track is placed at 20 on its 0–100 scale.
			if (view == null)
				return 20.0;
			double minZoom = Eval(mapViewport.MinimumZoom, 20.0);
			double maxZoom = Eval(mapViewport.MaximumZoom, 20000.0);
			double zoom = Eval(view.Zoom, 100.0);
			// Maps zoom logarithmically onto 0–100: with the defaults min 20, max 20000 and zoom
			// 100, log10(100/20) / log10(20000/20) = 0.699 / 3 ≈ 0.233, so the track sits at about
			// 23.3.
			return Math.Log10(zoom / minZoom) / Math.Log10(maxZoom / minZoom) * TrackRange;
		}

		private double GetModelZoomValue(double value)
		{
			MapViewport mapViewport = _mapUi.Designer.ReportItem.MapViewport;
			MapView view = mapViewport?.MapView;
			if (view == null)
				return double.NaN;
			double minZoom = Eval(mapViewport.MinimumZoom, 20.0);
			double maxZoom = Eval(mapViewport.MaximumZoom, 20000.0);
			// Inverse of GetVisualZoomValue: 20 × (20000/20)^(23.3/100) ≈ 20 × 5 = 100, so the
			// round trip returns the original zoom. The 100.0 divisor matches TrackRange.
			return minZoom*Math.Pow(maxZoom/minZoom, value/100.0);
		}

		private void OnControlInvalidationRequired(MapViewControl sender, Rectangle area)
		{
			// Controls know only their own rectangles; the glyph forwards each one to the
			// designer's behavior service to be repainted.
			_mapUi.Designer.BehaviorService.Invalidate(area);
		}

		private void OnControlClick(MapViewControl sender)
		{
			// A sender is handled as a navigation button, a styled button, or neither; the track
			// bar never raises Click because its own mouse handlers replace the base ones that
			// fire clicks.
			var navigationButton = sender as NavigationButton;
			if (navigationButton != null)
			{
				MapDesigner.MoveDirection direction;
				switch (sender.Type)
				{
					case MapViewControlType.ButtonDown:
						direction = MapDesigner.MoveDirection.Down;
						break;
					case MapViewControlType.ButtonLeft:
						direction = MapDesigner.MoveDirection.Left;
						break;
					case MapViewControlType.ButtonRight:
						direction = MapDesigner.MoveDirection.Right;
						break;
					case MapViewControlType.ButtonUp:
						direction = MapDesigner.MoveDirection.Up;
						break;
					default:
						throw new InvalidOperationException();
				}
				OnCenterMoved(direction);
			}
			var button = sender as StyledButton;
			if (button != null)
			{
				// Plus and minus step the track by 1 on its 0–100 scale and clamp to its limits,
				// e.g. 99.5 + 1 becomes 100. Setting Value raises ValueChanged, so each step
				// reaches ZoomChanged; holding a button repeats the step on every click-timer
				// tick.
				var track = Controls.OfType<TrackBar>().First();
				track.Value = button.Type == MapViewControlType.ZoomMinusButton
					? Math.Max(track.Value - 1, track.MinimumValue)
					: Math.Min(track.Value + 1, track.MaximumValue);
			}
		}

		private enum MapViewControlType
		{
			ButtonUp,
			ButtonLeft,
			ButtonRight,
			ButtonDown,
			ZoomPlusButton,
			ZoomMinusButton,
			ZoomTrackBar
		}

		/// <summary>
		/// Vertical slider whose Bounds come from the last Paint call; it replaces the base hover,
		/// press and click handling with its own drag logic.
		/// </summary>
		private class TrackBar : MapViewControl
		{
			/// <summary>
			/// Read with its components swapped: the thumb is drawn TrackerSize.Height (16) wide
			/// and TrackerSize.Width (9) tall.
			/// </summary>
			private readonly static Size TrackerSize = new Size(9, 16);
			private readonly static Color TrackLineColor = Color.FromArgb(90, 93, 90);//0xFF5A5D5A;
			private readonly static Color TrackerBorderColor = SystemColors.ControlDark;
			private readonly static Color TrackerHotColor = SystemColors.Control;
			private readonly static Color TrackerColor = SystemColors.Control;
			private readonly static Color TrackerGradientColor = Color.Silver;
			private readonly static Color TrackerHotGradientColor = SystemColors.GradientActiveCaption;
			private readonly static Color TrackerBorderHotColor = Color.SteelBlue;
			/// <summary>
			/// Serves twice: as the vertical mouse movement ignored in OnMouseMove and as the
			/// padding added around thumb rectangles when invalidating.
			/// </summary>
			private const int TrackerSmallChange = 5;
			private const int TrackLineHeight = 3;

			private double _value;
			private double _maxValue;
			private double _minValue;
			private bool _leftButtonDown;
			/// <summary>
			/// Last mouse point, used to filter small moves; null after mouse up.
			/// </summary>
			private Point? _mouseLocation;

			public TrackBar(MapViewControlType type)
				: base(type)
			{
			}

			public double MaximumValue
			{
				get { return _maxValue; }
				set
				{
					// Any nonzero difference counts as a change, and each change repaints the
					// whole control.
					if (Math.Abs(_maxValue - value) > double.Epsilon)
					{
						_maxValue = value;
						OnInvalidate();
					}
				}
			}

			public double MinimumValue
			{
				get { return _minValue; }
				set
				{
					if (Math.Abs(_minValue - value) > double.Epsilon)
					{
						_minValue = value;
						OnInvalidate();
					}
				}
			}

			public double Value
			{
				get { return _value; }
				set
				{
					if (Math.Abs(_value - value) > double.Epsilon)
					{
						// Both thumb rectangles are computed before _value changes, so their union
						// covers the old and new positions and one repaint erases the old thumb
						// and draws the new one. ValueChanged follows the repaint request,
						// carrying the new value.
						var oldTrackerRect = GetTrackerRect(Value, MaximumValue, MinimumValue);
						var newTrackerRect = GetTrackerRect(value, MaximumValue, MinimumValue);
						var combinedTrackerRect = Rectangle.FromLTRB(Math.Min(oldTrackerRect.Left, newTrackerRect.Left),
							Math.Min(oldTrackerRect.Top, newTrackerRect.Top), Math.Max(oldTrackerRect.Right, newTrackerRect.Right),
							Math.Max(oldTrackerRect.Bottom, newTrackerRect.Bottom));
						_value = value;
						OnInvalidate(GetTrackerInvalidationRect(combinedTrackerRect));
						OnValueChanged();
					}
				}
			}

			public event Action<double> ValueChanged;

			private void OnValueChanged()
			{
				if (ValueChanged != null)
				{
					ValueChanged(Value);
				}
			}

			public override void OnMouseDown(Point location)
			{
				// Points outside Bounds are ignored, which includes every point before the first
				// paint sets Bounds.
				if (!Bounds.Contains(location))
				{
					return;
				}
				_mouseLocation = location;
				var thumbRect = GetTrackerRect(Value, MaximumValue, MinimumValue);
				// A press on the thumb starts a drag; a press elsewhere on the track jumps the
				// value to the pressed height.
				if (thumbRect.Contains(location) && !_leftButtonDown)
				{
					_leftButtonDown = true;
				}
				else
				{
					double offset = GetOffsetValue(location);
					Value = MinimumValue + offset;
				}
			}

			/// <summary>
			/// These auto-properties replace the base versions, so hover and press changes here
			/// don't trigger the base full-control repaint; OnMouseMove invalidates only around the
			/// thumb.
			/// </summary>
			protected override bool IsHovered { get; set; }
			protected override bool IsMouseDown { get; set; }

			public override void OnMouseMove(Point location)
			{
				// Moves of at most 5 pixels vertically from the last recorded point are ignored,
				// including purely horizontal moves, so hover and drag update in steps rather than
				// on every pixel.
				if (_mouseLocation != null && Math.Abs(_mouseLocation.Value.Y - location.Y) <= TrackerSmallChange)
				{
					return;
				}

				_mouseLocation = location;
				var thumbRect = GetTrackerRect(Value, MaximumValue, MinimumValue);
				if (thumbRect.Contains(location))
				{
					if (!IsHovered)
					{
						IsHovered = true;
						OnInvalidate(GetTrackerInvalidationRect(thumbRect));
					}
				}
				else
				{
					if (IsHovered)
					{
						IsHovered = false;
						OnInvalidate(GetTrackerInvalidationRect(thumbRect));
					}
				}
				// Only a drag that started on the thumb lets movement change the value.
				if (!_leftButtonDown)
					return;
				Value = MinimumValue + GetOffsetValue(location);
			}

			public override void OnMouseUp()
			{
				// Ends a drag wherever the pointer is; the base click logic is not run.
				_leftButtonDown = false;
				_mouseLocation = null;
			}

			private double GetOffsetValue(PointF currentPoint)
			{
				double offset;
				// Distance above the track bottom is mapped linearly onto the value range and
				// clamped. With height 127 and range 100, a point 63.5 pixels above the bottom
				// gives offset 50; points at or below the bottom give MinTrackValue, points at or
				// above the top the full range.
				var range = Bounds.Bottom - currentPoint.Y;
				if (range <= 0)
					offset = MinTrackValue;
				else if (range >= Bounds.Height)
					offset = MaximumValue - MinimumValue;
				else
				{
					var unitValue = (MaximumValue - MinimumValue) / Bounds.Height;
					offset = range * unitValue;
				}
				return offset;
			}

			private static Rectangle GetTrackerInvalidationRect(Rectangle trackerRect)
			{
				// Pads the thumb by 5 pixels on each side so its shifted shadow and antialiased
				// border are repainted too.
				return Rectangle.Inflate(trackerRect, TrackerSmallChange, TrackerSmallChange);
			}

			private Rectangle GetTrackerRect(double value, double maxValue, double minValue)
			{
				// The minimum puts the thumb flush with the bottom and the maximum flush with the
				// top. With a 127-pixel track and value 50 of 0–100, pixelOffset is (127 - 9) ×
				// 0.5 = 59, so the thumb top is Bottom - 59 - 9. When min equals max the offset is
				// Bounds.Top instead.
				double pixelOffset = Math.Abs(maxValue - minValue) < double.Epsilon
					? Bounds.Top
					: (Bounds.Height - TrackerSize.Width)* (value - minValue)/(maxValue - minValue);
				return new Rectangle(Bounds.X, (int)(Bounds.Bottom - pixelOffset - TrackerSize.Width), TrackerSize.Height, TrackerSize.Width);
			}

			public override void Paint(Graphics graphics, Rectangle bounds)
			{
				// Stores the rectangle as Bounds, which GetTrackerRect and the hit tests read, so
				// it must run before the thumb is placed.
				base.Paint(graphics, bounds);
				// The 3-pixel track line starts 7 pixels right of the left edge (half the 16-pixel
				// thumb width minus one) and runs the full height.
				var drawRect = new RectangleF(bounds.X + TrackerSize.Height / 2 - 1, bounds.Top, TrackLineHeight, bounds.Height);

				DrawTrackLine(graphics, drawRect);
				// With an empty range the thumb is not drawn.
				if (Math.Abs(MaximumValue - MinimumValue) > double.Epsilon)
				{
					DrawTracker(graphics, GetTrackerRect(Value, MaximumValue, MinimumValue));
				}
			}

			private void DrawTracker(Graphics g, RectangleF rect)
			{
				GraphicsState state = g.Save();
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// A shadow copy of the thumb shifted by (1, 0.5) is filled first, then the
				// gradient body and border are drawn on the unshifted path; colours switch while
				// hovered. The gradient brush is built from the shifted rectangle.
				GraphicsPath r1Path = BuildTrackerPath(rect);
				rect.Offset(1, 0.5f);
				GraphicsPath r2Path = BuildTrackerPath(rect);
				using (var shadeBrush = new SolidBrush(ControlPaint.Light(TrackerBorderColor)))
				{
					g.FillPath(shadeBrush, r2Path);
				}

				Color start = IsHovered ? TrackerHotColor : TrackerColor;
				Color end = IsHovered ? TrackerHotGradientColor : TrackerGradientColor;
				using (var linearGradientBrush = new LinearGradientBrush(rect, start, end, LinearGradientMode.Vertical))
				{
					linearGradientBrush.SetSigmaBellShape(0.9f);
					g.FillPath(linearGradientBrush, r1Path);
				}

				Color penColor = IsHovered ? TrackerBorderHotColor : TrackerBorderColor;
				using (var pen = new Pen(penColor))
				{
					g.DrawPath(pen, r1Path);
				}
				g.Restore(state);
			}

			private static GraphicsPath BuildTrackerPath(RectangleF rect)
			{
				var path = new GraphicsPath();
				path.AddLines(new PointF[]
				{
					new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
					new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom),
					new PointF(rect.Left, rect.Top)
				});
				path.CloseFigure();
				return path;
			}

			private static void DrawTrackLine(Graphics g, RectangleF drawRect)
			{
				Color start = TrackLineColor;
				Color end = ControlPaint.Light(start);
				Color middle = ControlPaint.Light(end);
				Color last = ControlPaint.Light(middle);
				// The gradient runs horizontally across the line's width through four
				// progressively lighter shades of the base colour.
				using (var linearGradientBrush = new LinearGradientBrush(
					new Point((int)drawRect.Left, (int)drawRect.Top), new Point((int)drawRect.Left + (int)drawRect.Width, (int)drawRect.Top),
					start, last)
					{
						InterpolationColors = new ColorBlend
						{
							Colors = new Color[] { start, end, middle, last },
							Positions = new float[] { 0f, 0.25f, 0.65f, 1f }
						}
					})
				{
					GraphicsState state = g.Save();
					g.SmoothingMode = SmoothingMode.HighQuality;
					// Circles with the line's width as diameter cap the top and bottom, and the
					// rectangle between their centres joins them into a rounded bar.
					g.FillEllipse(linearGradientBrush, new RectangleF(drawRect.Left, drawRect.Top, drawRect.Width, drawRect.Width));
					g.FillEllipse(linearGradientBrush, new RectangleF(drawRect.Left, drawRect.Top + drawRect.Height - drawRect.Width, drawRect.Width, drawRect.Width));
					var centerRectTop = drawRect.Top + drawRect.Width / 2f;
					var centerRectHeight = drawRect.Height - drawRect.Width;
					g.FillRectangle(linearGradientBrush, new RectangleF(drawRect.Left, centerRectTop, drawRect.Width, centerRectHeight));
					g.Restore(state);
				}
			}
		}

		/// <summary>
		/// Arrow button that only paints; hover, press and repeated clicks come from
		/// MapViewControl.
		/// </summary>
		private class NavigationButton : MapViewControl
		{
			public NavigationButton(MapViewControlType controlType)
				: base(controlType)
			{
			}

			public override void Paint(Graphics graphics, Rectangle bounds)
			{
				base.Paint(graphics, bounds);
				var image = GetImage();
				// The whole source image is scaled into the 24×24 bounds from GetButtonBounds.
				graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
			}

			private Image GetImage()
			{
				// Pressed takes precedence over hovered, which takes precedence over the normal
				// image.
				if (!IsMouseDown)
				{
					return IsHovered ? GetHoveredImage() : GetOrdinalImage();
				}
				return GetMouseDownImage();
			}

			private Image GetOrdinalImage()
			{
				// Each image getter throws for any type other than the four arrows.
				switch (Type)
				{
					case MapViewControlType.ButtonDown:
						return MapUI.down_navigation_arrow;
					case MapViewControlType.ButtonLeft:
						return MapUI.left_navigation_arrow;
					case MapViewControlType.ButtonRight:
						return MapUI.right_navigation_arrow;
					case MapViewControlType.ButtonUp:
						return MapUI.up_navigation_arrow;
					default:
						throw new InvalidOperationException();
				}
			}

			private Image GetHoveredImage()
			{
				switch (Type)
				{
					case MapViewControlType.ButtonDown:
						return MapUI.down_navigation_arrow_hover;
					case MapViewControlType.ButtonLeft:
						return MapUI.left_navigation_arrow_hover;
					case MapViewControlType.ButtonRight:
						return MapUI.right_navigation_arrow_hover;
					case MapViewControlType.ButtonUp:
						return MapUI.up_navigation_arrow_hover;
					default:
						throw new InvalidOperationException();
				}
			}

			private Image GetMouseDownImage()
			{
				switch (Type)
				{
					case MapViewControlType.ButtonDown:
						return MapUI.down_navigation_arrow_pressed;
					case MapViewControlType.ButtonLeft:
						return MapUI.left_navigation_arrow_pressed;
					case MapViewControlType.ButtonRight:
						return MapUI.right_navigation_arrow_pressed;
					case MapViewControlType.ButtonUp:
						return MapUI.up_navigation_arrow_pressed;
					default:
						throw new InvalidOperationException();
				}
			}
		}

		private class StyledButton : MapViewControl
		{
			private static readonly Color BorderColor = SystemColors.ControlDark;
			private static readonly Color NormalEndColor = Color.Silver;
			private static readonly Color NormalStartColor = SystemColors.Control;

			private struct GradientColors
			{
				public readonly Color Start;
				public readonly Color End;

				public GradientColors(Color startColor, Color endColor)
				{
					Start = startColor;
					End = endColor;
				}
			}

			public StyledButton(MapViewControlType type)
				: base(type)
			{
			}

			public override void Paint(Graphics graphics, Rectangle bounds)
			{
				base.Paint(graphics, bounds);
				using (var backgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window)))
				{
					// The square is filled with the window colour first so the corners outside the
					// ellipse don't show what was drawn beneath.
					graphics.FillRectangle(backgroundBrush, bounds);
				}

				var colors = GetGradientColors();
				DrawBackground(graphics, colors, bounds);

				using (var borderPen = new Pen(GetBorderColor()))
				{
					var rect = bounds;
					// Width and height drop by one so the ellipse outline stays inside the bounds.
					rect.Width -= 1;
					rect.Height -= 1;
					var state = graphics.Save();
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.DrawEllipse(borderPen, rect);
					graphics.Restore(state);
				}

				// The image is centered and drawn at its own size, unlike the arrow images, which
				// are scaled.
				var point = new Point(bounds.X + (int)Math.Round(bounds.Width / 2f - Image.Width / 2f),
					bounds.Y + (int)Math.Round(bounds.Height / 2f - Image.Height / 2f));
				graphics.DrawImage(Image, point);
			}

			private static void DrawBackground(Graphics g, GradientColors colors, Rectangle rect)
			{
				// A gradient brush needs a rectangle of positive size, so nothing is drawn
				// otherwise.
				if (rect.Width <= 0 || rect.Height <= 0)
				{
					return;
				}
				using (var brush = new LinearGradientBrush(rect,
					colors.Start,
					colors.End, LinearGradientMode.Vertical))
				{
					brush.SetSigmaBellShape(0.9f);
					g.FillEllipse(brush, rect);
				}
			}

			private Image Image
			{
				get
				{
					// Any type other than ZoomMinusButton shows the plus image.
					return Type != MapViewControlType.ZoomMinusButton
						? CommonResources.Plus
						: CommonResources.Minus;
				}
			}

			private Color GetBorderColor()
			{
				// Pressed gives a light border, hovered without press a lighter one, otherwise the
				// base border colour.
				if (!IsHovered || IsMouseDown)
				{
					return IsMouseDown ? ControlPaint.Light(BorderColor) : BorderColor;
				}
				return ControlPaint.LightLight(BorderColor);
			}

			private GradientColors GetGradientColors()
			{
				// Pressing swaps the gradient's start and end colours.
				return IsMouseDown
					? new GradientColors(NormalEndColor, NormalStartColor)
					: new GradientColors(NormalStartColor, NormalEndColor);
			}
		}

		/// <summary>
		/// Base for the glyph's child controls. Bounds is set only by Paint, so hit tests use the
		/// rectangle from the last paint, and hover or press changes request a repaint of that
		/// whole rectangle.
		/// </summary>
		private abstract class MapViewControl
		{
			private bool _isHovered;
			private bool _isMouseDown;
			/// <summary>
			/// A new timer is created on each press inside the bounds and stopped on mouse up.
			/// </summary>
			private Timer _clickTimer;

			/// <summary>
			/// Fields the glyph subscribes to with +=.
			/// </summary>
			public Action<MapViewControl, Rectangle> InvalidationRequired;
			public Action<MapViewControl> Click;

			protected MapViewControl(MapViewControlType type)
			{
				Type = type;
			}

			public MapViewControlType Type { get; private set; }

			protected Rectangle Bounds { get; private set; }

			protected virtual bool IsHovered
			{
				get { return _isHovered; }
				set
				{
					if (_isHovered != value)
					{
						_isHovered = value;
						OnInvalidate();
					}
				}
			}

			protected virtual bool IsMouseDown
			{
				get { return _isMouseDown; }
				set
				{
					if (_isMouseDown != value)
					{
						_isMouseDown = value;
						OnInvalidate();
					}
				}
			}

			public virtual void OnMouseDown(Point location)
			{
				// Every control receives every press, so each sets IsMouseDown from its own
				// bounds. On a press inside, the Windows Forms timer fires OnClick every Height
				// (300) milliseconds until mouse up, giving auto-repeat.
				IsMouseDown = Bounds.Contains(location);
				if (IsMouseDown)
				{
					_clickTimer = new Timer {Interval = Height};
					_clickTimer.Tick += (s, e) => OnClick();
					_clickTimer.Start();
				}
			}

			public virtual void OnMouseUp()
			{
				if (_clickTimer != null)
				{
					_clickTimer.Stop();
				}
				// Mouse up fires one more click if the control was pressed, wherever the pointer
				// is now, so a press shorter than the timer interval yields exactly one click.
				if (IsMouseDown)
				{
					IsMouseDown = false;
					OnClick();
				}
			}

			public virtual void OnMouseMove(Point location)
			{
				// Hover follows whether the point is inside the last painted bounds.
				IsHovered = Bounds.Contains(location);
			}

			public virtual void Paint(Graphics graphics, Rectangle bounds)
			{
				Bounds = bounds;
			}

			protected virtual void OnInvalidate()
			{
				OnInvalidate(Bounds);
			}

			protected virtual void OnInvalidate(Rectangle bounds)
			{
				if (InvalidationRequired != null)
				{
					InvalidationRequired(this, bounds);
				}
			}

			protected virtual void OnClick()
			{
				if (Click != null)
				{
					Click(this);
				}
			}
		}

		/// <summary>
		/// Forwards each mouse event to every child control regardless of position and returns true
		/// for each.
		/// </summary>
		private class MapViewGlyphBehavior : Behavior.Behavior
		{
			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				((MapViewGlyph) glyph).Controls.ForEach(x => x.OnMouseDown(mouseLocation));
				return true;
			}

			public override bool OnMouseUp(Glyph glyph, MouseButtons button)
			{
				((MapViewGlyph)glyph).Controls.ForEach(x => x.OnMouseUp());
				return true;
			}

			public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				((MapViewGlyph)glyph).Controls.ForEach(x => x.OnMouseMove(mouseLocation));
				return true;
			}
		}
	}
}
