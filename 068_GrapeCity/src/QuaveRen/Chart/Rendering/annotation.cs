/*
 * Defines the chart's annotation elements and the collections that hold them. TextAnnotation
 * places a label inside its bounds, shrinking the font when the measured text overflows and
 * shifting it by Alignment. AxisSpanAnnotation fills the plane of two primary axes with a
 * backdrop. In projected views it can add a depth face, and it draws grid lines from each axis's
 * tick settings and bands from the TickMarkAnnotation entries in tickMarks. AnchoredAnnotation
 * maps X/Y through axes in ApplyAxes and then pushes anchor positions to AnchorPoint objects it
 * holds by weak reference, while DataPointAnnotation maps its own anchor points directly.
 * AnnotationCollection2 stores annotations in order and can move one to the start or the end.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using System;
	using sc = System.Collections;
	using sd = System.Drawing;
	using GrapeCity.QuaveRen.Chart;
	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using GrapeCity.QuaveRen.Chart.Core.Objects.Annotations;
	using GrapeCity.QuaveRen.Chart.Graphics;
	
	#region TextAnnotation
	
	/// <summary>
	/// TextAnnotation
	/// </summary>
	internal class TextAnnotation : ChartElement
	{
		/// <summary>
		/// Decides which single side gets one unit of padding: top when false, left when true (see
		/// LeftPadding and TopPadding).
		/// </summary>
		public bool IsInverted
		{
			
			get
			{
				return isInverted;
			}
			
			set
			{
				isInverted = value;
			}
		}
	
		
		/// <summary>
		/// Text lives on the one shared label, which both DrawContent and GetDefaultSize restyle
		/// and measure.
		/// </summary>
		public string Text
		{
			
			get
			{
				
				return label.Text;
			}
			
			set
			{
				
				label.Text = value;
			}
		}
	
		
		public GrapeCity.QuaveRen.Chart.Core.Objects.Alignment Alignment
		{
			
			get
			{
				return alignment;
			}
			
			set
			{
				alignment = value;
			}
		}
	
		
		public TextAnnotation()
		{
			// The position given here does not last: DrawContent sets label.Position before the
			// label is added.
			label = new TextLabel(new Shape2(), Bounds.Location, string.Empty);
		}
	
		
		/// <summary>
		/// Lets the alignment tests below treat each family (the three left, right, top or bottom
		/// alignments) as one case.
		/// </summary>
		private static bool IsOneOf(GrapeCity.QuaveRen.Chart.Core.Objects.Alignment value, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment first, 
			GrapeCity.QuaveRen.Chart.Core.Objects.Alignment second, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment third)
		{
			return value == first || value == second || value == third;
		}
	
		
		protected override void DrawContent(ChartRendererBase renderer)
		{
			// With a mouse handler, the drawing is bracketed: ResetViewport runs first and
			// DrawWithHandler runs after the label is added.
			if (MouseHandler != null)
				renderer.ResetViewport();
			base.DrawContent(renderer);
			// Null or empty text draws only the base content.
			if (Text != null && Text.Length != 0)
			{
				TextStyle2 style = Style;
				bool fontFailed = false;
				sd::RectangleF rectangleF = new sd::RectangleF(sd::PointF.Empty, MeasuredSize);
				if (Layout != null)
					Layout.AdjustBounds(ref rectangleF, true);
				// Shrinks only when the measured size exceeds Bounds by more than 3 units.
				// Example: bounds 100x20 and measured 120x20 give scale = min(100/121, 20/21) ≈
				// 0.826, so a 10-unit font becomes about 8.26.
				if (rectangleF.Width > Bounds.Width + 3f || rectangleF.Height > Bounds.Height + 3f)
				{
					// Works on a fresh TextStyle2 so Style itself is not changed; only Size, Color
					// and Font are copied into it.
					style = new TextStyle2();
					style.Size = Style.Size;
					style.Color = Style.Color;
					style.Font = Style.Font;
					float scale = Math.Min(Bounds.Width / (rectangleF.Width + 1f), Bounds.Height / (rectangleF.Height + 1f));
					sd::Font font = style.Font;
					try
					{
						// Keeps family, style, unit and charset, and never goes below size 1.
						style.Font = new sd::Font(font.FontFamily, Math.Max(font.Size * scale, 1f), font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
					}
					catch
					{
						// If the scaled Font cannot be built, the original is kept and fontFailed
						// stops the label from being added, so no text is drawn.
						style.Font = font;
						fontFailed = true;
					}
				}
				label.Style = style.ToTextFormat();
				// With a centre anchor, Position is the text's centre, so the shifts below move it
				// from the layout centre by half the spare room.
				label.Style.Anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;
				sd::RectangleF textBounds = renderer.MeasureItem(label).Bounds;
				sd::RectangleF layoutBounds = LayoutBounds;
				sd::PointF pointF = new sd::PointF((float)Math.Floor(layoutBounds.Left + layoutBounds.Width / 2f), (float)Math.Floor(layoutBounds.Top + layoutBounds.Height / 2f));
				// Half the spare room, rounded up. Example: layout width 100 and text 40 give
				// ceil(50 - 20) = 30; Left moves the centre from 50 to 20, so the text spans
				// 0..40. Text wider than the layout gives a negative value, which reverses the
				// shift.
				float rightSpace = (float)Math.Ceiling(layoutBounds.Width / 2f - textBounds.Width / 2f);
				float bottomSpace = (float)Math.Ceiling(layoutBounds.Height / 2f - textBounds.Height / 2f);
				
				// Alignments outside both groups leave the label horizontally centred.
				if (IsOneOf(Alignment, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft))
					pointF.X -= rightSpace;
				else if (IsOneOf(Alignment, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight))
					pointF.X += rightSpace;
				
				// Same rule vertically: Top-family alignments move up, Bottom-family ones move
				// down, others stay centred.
				if (IsOneOf(Alignment, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight))
					pointF.Y -= bottomSpace;
				else if (IsOneOf(Alignment, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft, GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight))
					pointF.Y += bottomSpace;
				
				label.Position = pointF;
				if (!fontFailed)
					renderer.AddItem(label);
			}
			if (MouseHandler != null)
				renderer.DrawWithHandler(MouseHandler);
		}
	
		
		/// <summary>
		/// Measures with the unscaled Style and rounds each side up to whole units; empty text
		/// gives a 0x0 size.
		/// </summary>
		protected override sd::SizeF GetDefaultSize(ChartRendererBase renderer)
		{
			sd::RectangleF rectangleF = sd::RectangleF.Empty;
			if (Text != null && Text.Length != 0)
			{
				// Leaves this style on the label; DrawContent sets its own style before drawing.
				label.Style = Style.ToTextFormat();
				rectangleF = renderer.MeasureItem(label).Bounds;
			}
			return new sd::SizeF((float)Math.Ceiling(rectangleF.Size.Width), (float)Math.Ceiling(rectangleF.Size.Height));
		}
		
		/// <summary>
		/// 0 normally and 1 when inverted; TopPadding is the reverse.
		/// </summary>
		public override float LeftPadding
		{
			get
			{
				if (!IsInverted)
					return 0f;
				return 1f;
			}
		}

		
		public override float TopPadding
		{
			get
			{
				if (!IsInverted)
					return 1f;
				return 0f;
			}
		}

		
		private TextLabel label;
		
		private bool isInverted;
		
		private GrapeCity.QuaveRen.Chart.Core.Objects.Alignment alignment;
	}
	
	#endregion
	#region AxisSpanAnnotation
	
	/// <summary>
	/// AxisSpanAnnotation
	/// </summary>
	internal class AxisSpanAnnotation : StyledElement
	{
		/// <summary>
		/// When set, DrawContent sets InvertedY on it and fills a clone, not this instance.
		/// </summary>
		public BackdropElement Backdrop
		{
			
			get
			{
				
				return backdrop;
			}
			
			set
			{
				
				backdrop = value;
			}
		}
	
		
		/// <summary>
		/// Rejects non-primary axes with ArgumentException. Null is not special-cased here, unlike
		/// ThirdAxis and FourthAxis; value.IsPrimary is read directly.
		/// </summary>
		public AxisBase2 StartAxis
		{
			
			get
			{
				
				return startAxis;
			}
			
			set
			{
				if (!value.IsPrimary)
					throw new System.ArgumentException(StringTable.GetString(50629));
				
				startAxis = value;
			}
		}
	
		
		public AxisBase2 EndAxis
		{
			
			get
			{
				
				return endAxis;
			}
			
			set
			{
				if (!value.IsPrimary)
					throw new System.ArgumentException(StringTable.GetString(50660));
				
				endAxis = value;
			}
		}
	
		
		/// <summary>
		/// Optional; null is allowed. When set, its grid lines are drawn with startAxis's, and
		/// marks on it band across endAxis.
		/// </summary>
		public AxisBase2 ThirdAxis
		{
			
			get
			{
				
				return thirdAxis;
			}
			
			set
			{
				if (value != null && !value.IsPrimary)
					throw new System.ArgumentException(StringTable.GetString(50443));
				thirdAxis = value;
			}
		}
	
		
		/// <summary>
		/// Optional; null is allowed. When set, its grid lines are drawn with endAxis's, and marks
		/// on it band across startAxis.
		/// </summary>
		public AxisBase2 FourthAxis
		{
			
			get
			{
				
				return fourthAxis;
			}
			
			set
			{
				if (value != null && !value.IsPrimary)
					throw new System.ArgumentException(StringTable.GetString(50474));
				fourthAxis = value;
			}
		}
	
		
		/// <summary>
		/// Depth of the side face. It is used only when positive and renderer.Projection is
		/// nonzero; the default is 10.
		/// </summary>
		public float Spacing
		{
			
			get
			{
				return spacing;
			}
			
			set
			{
				spacing = value;
			}
		}
	
		
		/// <summary>
		/// Goes through the property setters, so both axes must be primary.
		/// </summary>
		public AxisSpanAnnotation(AxisBase2 startAxis, AxisBase2 endAxis)
		{
			StartAxis = startAxis;
			EndAxis = endAxis;
		}
	
		
		/// <summary>
		/// Draw does nothing here; this element's output is produced in DrawContent.
		/// </summary>
		public override void Draw(ChartRendererBase renderer)
		{
		}
	
		
		protected override void DrawContent(ChartRendererBase renderer)
		{
			if (!IsVisible)
				return;
			// Combines the two axis orientations with ^ and negates the result for a mirrored
			// renderer; flag1 is set when its Z is nonzero or any projection is active.
			OrientationKind vector = startAxis.Orientation ^ endAxis.Orientation;
			if (renderer.IsMirrored)
				vector = -vector;
			bool flag1 = vector.Z != 0f || renderer.Projection != 0;
			using (new ChartExtensions.DrawScope(this, renderer))
			{
				// Set before the clone below, so the clone carries it.
				if (backdrop != null)
					backdrop.Backdrop.InvertedY = true;
				renderer.SetPoints(OrientationKind.Zero, startAxis.Orientation, endAxis.Orientation);
				float num1 = 0f;
				if (backdrop != null)
				{
					// Covers both axes from 0 to their full Length.
					sd::RectangleF fillrect = new sd::RectangleF(0f, 0f, startAxis.Length, endAxis.Length);
					// Cloned so that FitToRectangle does not alter the stored backdrop.
					GrapeCity.QuaveRen.Chart.Graphics.Backdrop originalBackdrop = (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)backdrop.Backdrop.Clone();
					originalBackdrop.FitToRectangle(fillrect);
					ChartItem outline = null;
					// Spacing plus a projection gives a SideFaceRenderer with depth; otherwise
					// flag1 gives a flat RectanglePolygon; with neither, the backdrop is not
					// drawn.
					if (spacing > 0f && renderer.Projection != 0)
					{
						SideFaceRenderer outlineDeflate = new SideFaceRenderer(null, originalBackdrop, fillrect);
						num1 = spacing;
						bool showWalls = !((startAxis.Orientation ^ endAxis.Orientation) * OrientationKind.UnitZ == 0f);
						if (renderer.Projection == GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal & showWalls)
							num1 /= 1f + (float)Math.Sqrt(renderer.Right * renderer.Right + renderer.Bottom * renderer.Bottom);
						outlineDeflate.Depth = num1;
						outline = outlineDeflate;
					}
					else if (flag1)
						outline = new RectanglePolygon((GrapeCity.QuaveRen.Chart.Graphics.Line)null, originalBackdrop, fillrect);
					if (outline != null)
						outline.Draw(renderer);
				}
				// num1 is positive only on the side-face path, so grid lines on depth faces appear
				// only with that face.
				if (num1 > 0f && renderer.Projection != 0)
				{
					OrientationKind a1 = endAxis.Orientation ^ startAxis.Orientation;
					if (renderer.IsMirrored)
						a1 = -a1;
					OrientationKind face1c0 = startAxis.Orientation * startAxis.Length;
					// The frame is rebased at the far end of each axis, and the other axis's lines
					// are drawn across the depth only when ContainsTriangleAt accepts that face.
					if (renderer.ContainsTriangleAt(face1c0, endAxis.Orientation, -a1))
					{
						renderer.SetPoints(face1c0, endAxis.Orientation, a1);
						this.DrawAxisLines(renderer, endAxis, num1, true);
					}
					face1c0 = endAxis.Orientation * endAxis.Length;
					if (renderer.ContainsTriangleAt(face1c0, startAxis.Orientation, a1))
					{
						renderer.SetPoints(face1c0, startAxis.Orientation, a1);
						this.DrawAxisLines(renderer, startAxis, num1, true);
					}
				}
			}
			// The in-plane grid and bands are drawn only for flag1 when the wall is visible,
			// outside the backdrop's DrawScope.
			if (!flag1 || !PlotArea2.IsWallVisible(renderer, this))
				return;
			renderer.SetPoints(OrientationKind.Zero, startAxis.Orientation, endAxis.Orientation);
			// Bands with IsEnabled false are drawn before the grid lines and enabled ones after,
			// so enabled bands lie over the lines.
			this.DrawTickMarks(renderer, false);
			if (startAxis != null && endAxis != null)
			{
				// Start-side lines run the full endAxis.EndPos; end-side lines run
				// startAxis.EndPos.
				this.DrawAxisLines(renderer, startAxis, endAxis.EndPos, true);
				if (thirdAxis != null)
					this.DrawAxisLines(renderer, thirdAxis, endAxis.EndPos, true);
				this.DrawAxisLines(renderer, endAxis, startAxis.EndPos, false);
				if (fourthAxis != null)
					this.DrawAxisLines(renderer, fourthAxis, startAxis.EndPos, false);
			}
			this.DrawTickMarks(renderer, true);
		}
	
		
		/// <summary>
		/// A mark is drawn only when it is visible, its IsEnabled matches the pass, and both Axis
		/// and parentAxis are set; parentAxis is filled in by TickMarkAnnotation.Draw.
		/// </summary>
		private void DrawTickMarks(ChartRendererBase renderer, bool enabled)
		{
			if (tickMarks == null || tickMarks.Count == 0)
				return;
			foreach (TickMarkAnnotation index in tickMarks)
			{
				if (index.IsVisible && enabled == index.IsEnabled && (index.parentAxis != null && index.Axis != null))
				{
					// Skips marks whose parent axis is perpendicular to both span axes.
					if (!this.IsPerpendicular(startAxis, index.parentAxis) || !this.IsPerpendicular(endAxis, index.parentAxis))
					{
						ItemCollection2 axes = new ItemCollection2();
						// Compared by reference. Marks on the start or third axis band across
						// endAxis, marks on the end or fourth axis band across startAxis, and any
						// other mark bands across both.
						if ((object)index.parentAxis == (object)startAxis || (object)index.parentAxis == (object)thirdAxis)
							axes.Add(endAxis);
						else if ((object)index.parentAxis == (object)endAxis || (object)index.parentAxis == (object)fourthAxis)
							axes.Add(startAxis);
						else
						{
							axes.Add(startAxis);
							axes.Add(endAxis);
						}
						ItemCollection2 yAxes = new ItemCollection2();
						// A nonempty Axes list is filtered to axes whose Direction matches a cross
						// axis, each added once thanks to the break; an empty list uses the cross
						// axes as they are.
						if (index.Axes.Count > 0)
						{
							foreach (AxisBase2 axis in index.Axes)
							{
								GrapeCity.QuaveRen.Chart.Core.Objects.AxisDirection ydir = axis.Direction;
								foreach (AxisBase2 axis2 in axes)
								{
									if (axis2.Direction == ydir)
									{
										yAxes.Add(axis);
										break;
									}
								}
							}
						}
						else
							yAxes = axes;
						// Positions are rounded, and the width is inclusive, so either order
						// works. Example: 35 and 20 give start 20 and width 16.
						var from = (float) Math.Round((double)index.Axis.ValueToPosition(index.RangeStart), 0);
						var to = (float) Math.Round((double)index.Axis.ValueToPosition(index.RangeEnd), 0);
						float num1 = Math.Min(from, to);
						float num2 = Math.Abs(to - from) + 1f;
						// When the parent is perpendicular to endAxis, the band runs along X at
						// num1 and spans s along Y; otherwise the roles swap.
						bool flag = this.IsPerpendicular(index.parentAxis, endAxis);
						// A NaN position from ValueToPosition skips the mark.
						if (!float.IsNaN(num1) && !float.IsNaN(num2))
						{
							using (new ChartExtensions.DrawScope(index, renderer))
							{
								foreach (AxisBase2 s in yAxes)
								{
									sd::RectangleF fillregion;
									if (flag)
										fillregion = new sd::RectangleF(num1, s.StartPos, num2, s.Length + 1f);
									else
										fillregion = new sd::RectangleF(s.StartPos, num1, s.Length + 1f, num2);
									// Hands the region to the mark, then Paint raises its before
									// and after events around Render.
									index.__n3114c4ff5dc468eb97abec67(renderer, fillregion);
									index.Paint(renderer);
								}
							}
						}
					}
				}
			}
		}
	
		
		/// <summary>
		/// A hidden axis skips itself and its children. Children are drawn first, then minor lines
		/// and then major lines, so major lines lie on top.
		/// </summary>
		private void DrawAxisLines(ChartRendererBase renderer, AxisBase2 axis, float length, bool horizontal)
		{
			if (!axis.IsVisible)
				return;
			if (axis.childAxes != null)
			{
				foreach (AxisBase2 childAxis in axis.childAxes)
					DrawAxisLines(renderer, childAxis, length, horizontal);
			}
			DrawLines(renderer, axis.MinorTicks, axis, length, horizontal);
			DrawLines(renderer, axis.MajorTicks, axis, length, horizontal);
		}
	
		
		/// <summary>
		/// Draws only when the settings are visible and EndLine has positive weight, nonzero style
		/// and a colour other than Transparent.
		/// </summary>
		private void DrawLines(ChartRendererBase renderer, LineSettings settings, AxisBase2 axis, float length, bool horizontal)
		{
			if (!settings.IsVisible)
				return;
			// The loop steps by Offset, so zero or a negative value would never reach ScaleMax.
			if (settings.Offset <= 0d)
				return;
			GrapeCity.QuaveRen.Chart.Graphics.Line lineStyle = settings.EndLine;
			if (lineStyle == null)
				return;
			if (!(settings.EndLine.Weight > 0 && settings.EndLine.Style != 0 && !(settings.EndLine.Color == System.Drawing.Color.Transparent)))
				return;
			// One polyline is reused; its Points are replaced before each AddItem.
			FilledPolyline path = new FilledPolyline(settings.EndLine, (System.Drawing.PointF[])null);
			int axisValueGroup;
			double axisValue;
			axis.GetTickStart(settings, out axisValue, out axisValueGroup);
			float num1 = float.MinValue;
			while (axisValue <= axis.ScaleMax)
			{
				float val = (float)Math.Round((double)axis.ValueToPosition(axisValue), 0);
				// Skips a line closer than 2 units to the last one drawn, since num1 changes only
				// when a line is drawn. Example: positions 10, 11 and 13 draw at 10 and 13.
				if (Math.Abs(val - num1) >= 2f)
				{
					num1 = val;
					// horizontal true gives a vertical segment at x = val from 0 to length; false
					// gives a horizontal segment at y = val.
					path.Points = horizontal ? new sd::PointF[]
					{
						new sd::PointF(val, 0f),
						new sd::PointF(val, length)
					} : new sd::PointF[]
					{
						new sd::PointF(0f, val),
						new sd::PointF(length, val)
					};
					renderer.AddItem(path);
				}
				axisValue += settings.Offset;
			}
		}
	
		
		/// <summary>
		/// Sets the same frame that DrawContent starts from: origin Zero with the two axis
		/// orientations.
		/// </summary>
		protected override void OnBeforeDraw(ChartRendererBase renderer)
		{
			renderer.SetPoints(OrientationKind.Zero, startAxis.Orientation, endAxis.Orientation);
		}
	
		
		/// <summary>
		/// The absolute product must be at most float.Epsilon, so in effect it must be zero.
		/// </summary>
		private bool IsPerpendicular(AxisBase2 first, AxisBase2 second)
		{
			return Math.Abs(first.Orientation * second.Orientation) <= float.Epsilon;
		}

		
		private AxisBase2 startAxis;
		
		private AxisBase2 endAxis;
		
		private AxisBase2 thirdAxis;
		
		private AxisBase2 fourthAxis;
		
		private BackdropElement backdrop;
		
		/// <summary>
		/// May be null or empty; DrawTickMarks then draws nothing.
		/// </summary>
		internal TickMarkAnnotationCollection tickMarks;
		
		private float spacing = 10f;
	}
	
	#endregion
	#region TickMarkAnnotation
	
	/// <summary>
	/// TickMarkAnnotation
	/// </summary>
	internal class TickMarkAnnotation : ChartElement
	{
		public AxisBase2 Axis
		{
			
			get
			{
				return axis;
			}
			
			set
			{
				axis = value;
			}
		}
	
		
		/// <summary>
		/// Values on Axis. Start and end may come in either order, because DrawTickMarks takes the
		/// minimum and the absolute width.
		/// </summary>
		public double RangeStart
		{
			
			get
			{
				return rangeStart;
			}
			
			set
			{
				rangeStart = value;
			}
		}
	
		
		public double RangeEnd
		{
			
			get
			{
				return rangeEnd;
			}
			
			set
			{
				rangeEnd = value;
			}
		}
	
		
		/// <summary>
		/// Limits which cross axes the band spans; empty by default, which means all cross axes.
		/// </summary>
		public ItemCollection2 Axes
		{
			
			get
			{
				return axes;
			}
			
			set
			{
				axes = value;
			}
		}
	
		
		/// <summary>
		/// Picks the pass: drawn after the grid lines when true, before them when false.
		/// </summary>
		public bool IsEnabled
		{
			
			get
			{
				return isEnabled;
			}
			
			set
			{
				isEnabled = value;
			}
		}
	
		
		/// <summary>
		/// Finds parentAxis by following PrimaryAxis to the root. It stays null without an Axis,
		/// and DrawTickMarks skips the mark until this method has run.
		/// </summary>
		public override void Draw(ChartRendererBase renderer)
		{
			base.Draw(renderer);
			parentAxis = null;
			if (axis != null)
			{
				AxisBase2 primaryAxis = axis;
				while (primaryAxis.PrimaryAxis != null)
					primaryAxis = primaryAxis.PrimaryAxis;
				parentAxis = primaryAxis;
			}
			if (Background != null)
				Background.Backdrop.InvertedY = true;
		}
	
		
		protected override void DrawContent(ChartRendererBase renderer)
		{
			base.DrawContent(renderer);
		}

		
		private AxisBase2 axis;
		
		internal AxisBase2 parentAxis;
		
		private ItemCollection2 axes = new ItemCollection2();
		
		private bool isEnabled;
		
		private double rangeStart;
		
		private double rangeEnd;
	}
	
	#endregion
	#region TickMarkAnnotationCollection
	
	/// <summary>
	/// TickMarkAnnotation Collection
	/// </summary>
	internal class TickMarkAnnotationCollection : sc::CollectionBase
	{
		/// <summary>
		/// Typed wrapper over CollectionBase.List; GetAt casts, so stored items are expected to be
		/// TickMarkAnnotation.
		/// </summary>
		public int Add(TickMarkAnnotation anObject)
		{
			
			return List.Add(anObject);
		}
	
		
		public void Remove(TickMarkAnnotation item)
		{
			List.Remove(item);
		}
	
		
		public TickMarkAnnotation GetAt(int index)
		{
			return (TickMarkAnnotation)List[index];
		}
	
		
		public int IndexOf(TickMarkAnnotation item)
		{
			return List.IndexOf(item);
		}
	}
	
	#endregion
	#region AnnotationBase
	
	/// <summary>
	/// AnnotationBase
	/// </summary>
	internal abstract class AnnotationBase : MouseAwareElement
	{
		public virtual BackdropElement Backdrop
		{
			
			get
			{
				
				return backdrop;
			}
			
			set
			{
				backdrop = value;
			}
		}
	
		
		public virtual GrapeCity.QuaveRen.Chart.Graphics.Line Outline
		{
			
			get
			{
				
				return outline;
			}
			
			set
			{
				outline = value;
			}
		}
	
		
		public abstract void Render(ChartRendererBase renderer);
	
		
		internal abstract void ApplyAxes(AxisBase2 xAxis, AxisBase2 yAxis);
	
		
		/// <summary>
		/// Fixed order: the before-render event, then Render, then the after-render event.
		/// </summary>
		public void Paint(ChartRendererBase renderer)
		{
			RaiseBeforeRender(renderer);
			Render(renderer);
			RaiseAfterRender(renderer);
		}

		
		private BackdropElement backdrop;
		
		private GrapeCity.QuaveRen.Chart.Graphics.Line outline;
	}
	
	#endregion
	#region AnchoredAnnotation
	
	/// <summary>
	/// AnchoredAnnotation
	/// </summary>
	internal abstract class AnchoredAnnotation : AnnotationBase
	{
		/// <summary>
		/// Subclasses supply the position of anchor index; UnregisterAll scans indices below
		/// PointCount.
		/// </summary>
		internal abstract sd::PointF GetAnchorPoint(int index);
	
		
		public abstract int PointCount
		{
			get;
		}
	
		
		public float X
		{
			
			get
			{
				return x;
			}
			
			set
			{
				x = value;
			}
		}
	
		
		public float Y
		{
			
			get
			{
				return y;
			}
			
			set
			{
				y = value;
			}
		}
	
		
		public float Width
		{
			
			get
			{
				return width;
			}
			
			set
			{
				width = value;
			}
		}
	
		
		public float Height
		{
			
			get
			{
				return height;
			}
			
			set
			{
				height = value;
			}
		}
	
		
		/// <summary>
		/// Caches sin and cos in radians for LocateAnchor. Example: 90 gives sin 1 and cos ≈ 0. The
		/// field defaults (cos 1, sin 0) match angle 0.
		/// </summary>
		public float Angle
		{
			
			get
			{
				return angle;
			}
			
			set
			{
				angle = value;
				double num = angle / 180f * Math.PI;
				sin = Math.Sin(num);
				cos = Math.Cos(num);
			}
		}
	
		
		public GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType Placement
		{
			
			get
			{
				return placement;
			}
			
			set
			{
				placement = value;
			}
		}
	
		
		public AnchoredAnnotation()
		{
			Placement = GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Center;
		}
	
		
		/// <summary>
		/// Turns a point in the annotation's own Width x Height box into a chart position: subtract
		/// the placement offset, rotate, then add the mapped location. Example: a 40x20 box with
		/// Center gives offset (20,10); point (40,10) gives relative (20,0); angle 90 turns it to
		/// (≈0,-20); location (100,50) yields (100,30).
		/// </summary>
		internal PointVector LocateAnchor(PointVector point)
		{
			PointVector vector = PointVector.Empty;
			// A Placement value not listed leaves the offset as PointVector.Empty.
			switch (Placement)
			{
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Top:
					vector = new PointVector(Width / 2f, 0f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.TopLeft:
					vector = new PointVector(0f, 0f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.TopRight:
					vector = new PointVector(Width, 0f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Center:
					vector = new PointVector(Width / 2f, Height / 2f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Left:
					vector = new PointVector(0f, Height / 2f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Right:
					vector = new PointVector(Width, Height / 2f);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.Bottom:
					vector = new PointVector(Width / 2f, Height);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.BottomLeft:
					vector = new PointVector(0f, Height);
					break;
				case GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType.BottomRight:
					vector = new PointVector(Width, Height);
					break;
			}
			PointVector relative = point - vector;
			PointVector rotated = relative;
			if (Angle != 0f)
			{
				rotated.X = (float)(cos * relative.X + sin * relative.Y);
				rotated.Y = (float)(-sin * relative.X + cos * relative.Y);
			}
			return new PointVector(locationX, locationY) + rotated;
		}
	
		
		/// <summary>
		/// Holds the anchor by WeakReference, so registering does not keep it alive. The slot's
		/// list is created lazily, but the weakReferences array must already exist and cover index.
		/// Registering marks the anchor visible.
		/// </summary>
		public void Register(AnchorPoint anchor, int index)
		{
			System.WeakReference wr = new System.WeakReference((object)anchor);
			if (weakReferences[index] == null)
				weakReferences[index] = new System.Collections.ArrayList();
			weakReferences[index].Add((object)wr);
			anchor.IsVisible = true;
		}
	
		
		/// <summary>
		/// Removes the first matching entry and returns at once, so the changed ArrayList is not
		/// enumerated further; it clears the anchor's IsVisible.
		/// </summary>
		public bool Unregister(AnchorPoint anchor, int index)
		{
			foreach (System.WeakReference wr in weakReferences[index])
			{
				object target = wr.Target;
				if (target != null && target.Equals((object)anchor))
				{
					weakReferences[index].Remove((object)wr);
					anchor.IsVisible = false;
					return true;
				}
			}
			return false;
		}
	
		
		/// <summary>
		/// Searches slots 0..PointCount-1, skips unallocated ones, and removes only the first
		/// match.
		/// </summary>
		public bool UnregisterAll(AnchorPoint anchor)
		{
			for (int index = 0; index < PointCount; ++index)
			{
				if (weakReferences[index] == null)
					continue;
				foreach (System.WeakReference wr in weakReferences[index])
				{
					object target = wr.Target;
					if (target != null && target.Equals((object)anchor))
					{
						weakReferences[index].Remove((object)wr);
						anchor.IsVisible = false;
						return true;
					}
				}
			}
			return false;
		}
	
		
		/// <summary>
		/// A null axis uses X or Y as a position as it is; otherwise the value is mapped through
		/// the axis.
		/// </summary>
		internal override void ApplyAxes(AxisBase2 xAxis, AxisBase2 yAxis)
		{
			if (xAxis == null)
				locationX = X;
			else
				locationX = xAxis.ValueToPosition(X);
			if (yAxis == null)
				locationY = Y;
			else
				locationY = yAxis.ValueToPosition(Y);
			for (int index = 0; index < weakReferences.Length; ++index)
			{
				System.Collections.ArrayList arrayList = weakReferences[index];
				if (arrayList == null)
					continue;
				// Removing a dead reference breaks the enumeration, so the scan restarts until a
				// pass removes nothing; live anchors may be updated more than once.
				bool flag = true;
				while (flag)
				{
					flag = false;
					foreach (System.WeakReference wr in arrayList)
					{
						AnchorPoint anchorPoint = (AnchorPoint)wr.Target;
						if (anchorPoint != null)
							anchorPoint.Point = this.GetAnchorPoint(index);
						else
						{
							arrayList.Remove((object)wr);
							flag = true;
							break;
						}
					}
				}
			}
		}

		
		private float x;
		
		private float y;
		
		private float locationX;
		
		private float locationY;
		
		private float width;
		
		private float height;
		
		private float angle;
		
		private double cos = 1d;
		
		private double sin;
		
		private GrapeCity.QuaveRen.Chart.Core.Objects.Annotations.AnchorPlacementType placement;
		
		/// <summary>
		/// One ArrayList per anchor index, holding WeakReference entries to AnchorPoint; a null
		/// slot means nothing is registered there.
		/// </summary>
		internal sc::ArrayList[] weakReferences;
	}
	
	#endregion
	#region DataPointAnnotation
	
	/// <summary>
	/// DataPointAnnotation
	/// </summary>
	internal abstract class DataPointAnnotation : AnnotationBase
	{
		/// <summary>
		/// Both axes are dereferenced without a null check. A NaN mapping falls back to the raw X
		/// or Y.
		/// </summary>
		internal override void ApplyAxes(AxisBase2 xAxis, AxisBase2 yAxis)
		{
			for (int index = 0; index < ItemCount; ++index)
			{
				AnchorPoint serieAnchor = this.GetItem(index);
				// Anchors with IsVisible set are left alone; AnchoredAnnotation.Register sets that
				// flag on the anchors it positions in its own ApplyAxes.
				if (serieAnchor.IsVisible)
					continue;
				float accW = xAxis.ValueToPosition(serieAnchor.X);
				if (float.IsNaN(accW))
					accW = serieAnchor.X;
				float accH = yAxis.ValueToPosition(serieAnchor.Y);
				if (float.IsNaN(accH))
					accH = serieAnchor.Y;
				serieAnchor.Point = new System.Drawing.PointF(accW, accH);
			}
		}
	
		
		internal abstract AnchorPoint GetItem(int index);
	
		
		internal abstract int ItemCount
		{
			get;
		}
	}
	
	#endregion
	#region AnnotationCollection2
	
	/// <summary>
	/// AnnotationBase Collection
	/// </summary>
	internal sealed class AnnotationCollection2 : sc::CollectionBase
	{
		/// <summary>
		/// Read-only indexer that casts the stored item.
		/// </summary>
		public AnnotationBase this[int index]
		{
			
			get
			{
				return (AnnotationBase)List[index];
			}
		}
	
		
		public int Add(AnnotationBase value)
		{
			
			return List.Add(value);
		}
	
		
		/// <summary>
		/// Null or empty input does nothing; otherwise the items are appended in order.
		/// </summary>
		public void AddRange(AnnotationBase[] values)
		{
			if (values == null || values.Length == 0)
				return;
			for (int index = 0; index < values.Length; ++index)
				Add(values[index]);
		}
	
		
		public bool Contains(AnnotationBase value)
		{
			return List.Contains(value);
		}
	
		
		public void CopyTo(AnnotationBase[] array, int index)
		{
			List.CopyTo(array, index);
		}
	
		
		public int IndexOf(AnnotationBase value)
		{
			return List.IndexOf(value);
		}
	
		
		public void Insert(int index, AnnotationBase value)
		{
			List.Insert(index, value);
		}
	
		
		public void Remove(AnnotationBase value)
		{
			List.Remove(value);
		}
	
		
		/// <summary>
		/// Removes the value and re-adds it last; throws ArgumentException if absent.
		/// ArrayList.Remove takes the first occurrence, so with duplicates only one copy moves.
		/// </summary>
		public void MoveToEnd(AnnotationBase value)
		{
			if (!Contains(value))
				throw new System.ArgumentException(StringTable.GetString(50505));
			Remove(value);
			Add(value);
		}
	
		
		/// <summary>
		/// Same as MoveToEnd, but the value is inserted at index 0.
		/// </summary>
		public void MoveToStart(AnnotationBase value)
		{
			if (!Contains(value))
				throw new System.ArgumentException(StringTable.GetString(50827));
			Remove(value);
			Insert(0, value);
		}
	
		
		/// <summary>
		/// Stops at the first anchored annotation that reports a removal, so at most one
		/// registration goes per call.
		/// </summary>
		public void RemoveFromAll(AnchorPoint anchor)
		{
			foreach (AnnotationBase annotation in this)
			{
				AnchoredAnnotation anchored = annotation as AnchoredAnnotation;
				if (anchored != null && anchored.UnregisterAll(anchor))
					return;
			}
		}
	
		
		/// <summary>
		/// Copies through the indexer, keeping order.
		/// </summary>
		public AnnotationBase[] ToArray()
		{
			int arraySize = Count;
			AnnotationBase[] array = new AnnotationBase[arraySize];
			for (int index = 0; index < arraySize; ++index)
				array[index] = this[index];
			return array;
		}
	}
	
	#endregion
}
