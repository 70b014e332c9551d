using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
	// The render item Line of the enclosing namespace would hide the chart's.
	using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;
	/// <summary>
	/// Represents a label item.
	/// </summary>
	internal class Label : ControlDrawCallback
	{
		RectangleF _outputAreaBounds = RectangleF.Empty;
		//inner use
		public bool IsRotated { get; set; }

		/// <summary>
		/// OutputAreaBounds for limit label bounds
		/// </summary>
		public RectangleF OutputAreaBounds
		{
			get { return _outputAreaBounds; }
			// Only the size of the bounds is kept; the location is reset to zero because label
			// clamping compares positions against 0 and the width and height.
			set
			{
				_outputAreaBounds = value;
				_outputAreaBounds.Location = PointF.Empty;
			}
		}

		Line borderLine;
		Backdrop backdrop;
		Alignment placement = Alignment.Auto;

		/// <summary>
		/// Gets or sets the border line of the label item.
		/// </summary>
		[DefaultValue(null)]
		public Line BorderLine
		{
			get { return borderLine; }
			set { borderLine = value; }
		}

		/// <summary>
		/// Gets or sets the backdrop of the label item.
		/// </summary>
		[DefaultValue(null)]
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}

		/// <summary>
		/// Gets or sets placement of the label. 
		/// </summary>
		[DefaultValue(Alignment.Auto)]
		public Alignment Placement
		{
			get { return placement; }
			set { placement = value; }
		}

		TextStyle font = new TextStyle();
		string format = String.Empty;

		/// <summary>
		/// Gets or sets the label font.
		/// </summary>
		[DefaultValue(null)]
		public TextStyle Font
		{
			get { return font; }
			set { font = value; }
		}

		/// <summary>
		/// Gets or sets additional formatting instructions for the label item.
		/// </summary>
		[DefaultValue(null)]
		public string Format
		{
			get { return format; }
			set { format = value; }
		}

		/// <summary>
		/// Draws the label.
		/// </summary>
		/// <param name="device"><see cref="GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.DrawingDevice"/> object used for drawing.</param>
		/// <param name="point">Anchor point.</param>
		/// <param name="label">Text value.</param>
		/// <param name="markerSize">Marker size.</param>
		/// <param name="context">Label rendering context</param>
		public void Draw(DrawingDevice device, PointF point, string label, float markerSize, LabelRenderingContext context)
		{
			// Every path through the method reaches the matching pop at the end, so the
			// anti-aliasing stack stays balanced even when nothing is drawn.
			device.PushAntiAliasingMode(aaMode);

			// An empty label or a null font draws nothing.
			if (!string.IsNullOrEmpty(label) && font != null)
			{
				int dx = 0, dy = 0;
				TextStyle style = font;
				TextAnchor anchor = TextAnchor.Center;
				getAnchor(Placement, ref anchor, out dx, out dy);
				// The shared TextStyle is changed here, so the anchor chosen for this label stays
				// on Font after the call.
				style.Anchor = anchor;
				Text text = new Text(style, point, label);
				float offset = markerSize;
				float x = point.X + offset * dx;
				float y = point.Y + offset * dy;
				// adjust label location so it's inside of chart area
				if (!_outputAreaBounds.IsEmpty)
				{
					var w = text.Style.ExternalBounds.Width;
					var h = text.Style.ExternalBounds.Height;

					SizeF r = OutputAreaBounds.Size;
					// With a rotated chart the axes are swapped before clamping and swapped back
					// afterwards, so the same left/right and top/bottom rules apply to the visual
					// layout.
					if (IsRotated)
					{
						r = new SizeF(r.Height, r.Width);
						var swap = x;
						x = y;
						y = swap;
					}

					if ((style.Anchor & TextAnchor.MaskLeft) != 0)
					{
						// Left-anchored text extends right of x, so a label whose right edge
						// passes the area width is pulled back until it ends exactly at the edge.
						if (x + w > r.Width)
							x = r.Width - w;
					}
					else if ((style.Anchor & TextAnchor.MaskRight) != 0)
					{
						// Right-anchored text extends left of x; keeping x at least w leaves the
						// whole width inside the area.
						if (x - w < 0)
							x = w;
					}
					else
					{
						// Centered text spans w/2 each way, e.g. w = 40 in width 100 keeps x
						// between 20 and 80.
						if (x + w / 2f > r.Width)
							x = r.Width - w / 2f;
						if (x - w / 2f < 0)
							x = w / 2f;
					}

					// Coordinates here grow upward: a bottom-anchored label extends above y, so y
					// + h is its upper edge.
					if ((style.Anchor & TextAnchor.MaskBottom) != 0)
					{
						if (y + h > r.Height)
							y = r.Height - h;
					}
					else if ((style.Anchor & TextAnchor.MaskTop) != 0)
					{
						if (y - h < 0)
							y = h;
					}
					else
					{
						if (y + h / 2f > r.Height)
							y = r.Height - h / 2f;
						if (y - h / 2f < 0)
							y = h / 2f;
					}

					if (IsRotated)
					{
						var swap = x;
						x = y;
						y = swap;
					}
				}

				if (context != null && context.AxisLine != null)
				{
					RectangleF place, chartBounds;
					if (!IsRotated)
					{
						var position = new PointF(x, y);
						var size = new SizeF(text.Style.ExternalBounds.Width, text.Style.ExternalBounds.Height);
						chartBounds = OutputAreaBounds;
						place = context.CalculateLabelAreaAdjustVertically(new RectangleF(position, size), chartBounds, IsRotated);
					}
					else
					{
						// The context works in unrotated coordinates, so the position and chart
						// bounds are swapped in and the resulting place is swapped back.
						var position = new PointF(y, x);
						var size = new SizeF(text.Style.ExternalBounds.Width, text.Style.ExternalBounds.Height);
						chartBounds = new RectangleF(OutputAreaBounds.Y, OutputAreaBounds.X, OutputAreaBounds.Height, OutputAreaBounds.Width);
						place = context.CalculateLabelAreaAdjustVertically(new RectangleF(position, size), chartBounds, IsRotated);
						place = new RectangleF(place.Y, place.X, place.Width, place.Height);
						chartBounds = new RectangleF(chartBounds.Y, chartBounds.X, chartBounds.Height, chartBounds.Width);
					}
					var pos1 = new PointF(x, y);
					// An empty place means the label could not fit without leaving the chart area,
					// and it is not drawn at all.
					if (!place.IsEmpty)
					{
						text.AnchorPoint = place.Location;
						device.Draw(text); // Draw the new position of the label
						// Connector lines appear only when the label was moved off its computed
						// spot and its new place still touches the chart bounds.
						if (!text.AnchorPoint.Equals(pos1) && chartBounds.IntersectsWith(place))
						{
							// highlight the connection between new label position and axis (marker) it 'belongs to'							
							var axis1 = !IsRotated ? place.Location.X : place.Location.Y;
							float axis1start, axis1end;
							if ((style.Anchor & TextAnchor.MaskLeft) != 0)
							{
								axis1start = axis1;
								axis1end = axis1 + text.Style.ExternalBounds.Width;
							}
							else if ((style.Anchor & TextAnchor.MaskRight) != 0)
							{
								axis1start = axis1 - text.Style.ExternalBounds.Width;
								axis1end = axis1;
							}
							else
							{
								axis1start = axis1 - text.Style.ExternalBounds.Width / 2f;
								axis1end = axis1 + text.Style.ExternalBounds.Width / 2f;
							}
							var axis2 = !IsRotated ? place.Location.Y : place.Location.X;
							float axis2line;
							if ((style.Anchor & TextAnchor.MaskTop) != 0)
							{
								axis2line = axis2 - text.Style.ExternalBounds.Height;
							}
							else if ((style.Anchor & TextAnchor.MaskBottom) != 0)
							{
								axis2line = axis2;
							}
							else
							{
								axis2line = axis2 - text.Style.ExternalBounds.Height / 2f;
							}
							// The first line runs along the label's edge; the second runs from
							// that edge back to the anchor point of the data point.
							var start = new PointF(!IsRotated ? axis1start : axis2line, !IsRotated ? axis2line : axis1start);
							var end = new PointF(!IsRotated ? axis1end : axis2line, !IsRotated ? axis2line : axis1end);
							var poli = new Polyline(context.AxisLine, start, end);
							device.Draw(poli);
							var start2 = new PointF(!IsRotated ? point.X : axis2line, !IsRotated ? axis2line : axis1start);
							var end2 = point;
							var poli2 = new Polyline(context.AxisLine, start2, end2);
							device.Draw(poli2);
						}
					}
				}
				else
				{
					text.AnchorPoint = new PointF(x, y);
					device.Draw(text);
				}
			}

			device.PopAntiAliasingMode(aaMode);
		}

		/// <summary>
		/// Returns the text anchor on the side opposite the placement and the unit offset
		/// direction; the caller multiplies dx and dy by the marker size to keep the text clear of
		/// the marker. Auto behaves as Top without an offset.
		/// </summary>
		static void getAnchor(Alignment align, ref TextAnchor anchor, out int dx, out int dy)
		{
			dx = dy = 0;
			switch (align)
			{
				case Alignment.Top:
					anchor = TextAnchor.BottomMiddle;
					dy = 1;
					break;

				case Alignment.TopRight:
					anchor = TextAnchor.BottomLeft;
					dx = 1;
					dy = 1;
					break;

				case Alignment.TopLeft:
					anchor = TextAnchor.BottomRight;
					dx = -1;
					dy = 1;
					break;

				case Alignment.Center:
					anchor = TextAnchor.Center;
					break;

				case Alignment.Right:
					anchor = TextAnchor.MiddleLeft;
					dx = 1;
					break;

				case Alignment.Left:
					anchor = TextAnchor.MiddleRight;
					dx = -1;
					break;

				case Alignment.Bottom:
					anchor = TextAnchor.TopMiddle;
					dy = -1;
					break;

				case Alignment.BottomRight:
					anchor = TextAnchor.TopLeft;
					dx = 1;
					dy = -1;
					break;

				case Alignment.BottomLeft:
					anchor = TextAnchor.TopRight;
					dx = -1;
					dy = -1;
					break;

				case Alignment.Auto:
					anchor = TextAnchor.BottomMiddle;
					break;

				default:
					// Any value outside the listed placements is rejected rather than drawn with a
					// default.
					throw new InvalidOperationException("invalid LabelPlacement value");
			}
		}
	}

	/// <summary>
	/// Keeps the areas of labels already placed in one rendering pass so later labels can be moved
	/// off them; placements depend on drawing order.
	/// </summary>
	internal sealed class LabelRenderingContext
	{
		readonly Line axisLine;

		readonly ArrayList labelAreasRendered = new ArrayList();

		/// <summary>
		/// Create label rendering context with a value axis
		/// </summary>
		/// <param name="axisLine">Value axis
		/// </param>
		internal LabelRenderingContext(Line axisLine)
		{
			this.axisLine = axisLine;
		}

		/// <summary>
		/// Create label rendering context without a value axis
		/// </summary>
		internal LabelRenderingContext()
		{
			this.axisLine = null;
		}

		internal Line AxisLine
		{
			get { return axisLine; }
		}

		/// <summary>
		/// Rectangles here treat Top as the upper edge with height extending downward in value (Top
		/// - Height is the lower edge). Each loop is bounded by the number of rendered labels, so a
		/// crowded chart stops moving after that many attempts even if a conflict remains.
		/// </summary>
		internal RectangleF CalculateLabelAreaAdjustVertically(RectangleF area, RectangleF chartArea, bool isRotated)
		{
			var conflict = FindConflicts(area);
			if (!conflict.IsEmpty)
			{
				if (conflict.Top > area.Top)
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
					{
						++i;
						// move top of label rect to the bottom of conflicting label
						area = new RectangleF(area.Left, conflict.Top - conflict.Height, area.Width, area.Height);
						// When moving down would leave the chart area, the label is tried on the
						// other side of the conflict instead and the search ends after that pass.
						if (area.Top - area.Height < chartArea.Top)
						{
							// move it to the bottom of the current label area
							area = new RectangleF(area.Left, conflict.Top + area.Height, area.Width, area.Height);
							conflict = FindConflicts(area);
							for (i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
							{
								++i;
								// move it to the top of the conflict area
								area = new RectangleF(area.Left, conflict.Top + area.Height, area.Width, area.Height);
								conflict = FindConflicts(area);
							}
							break;
						}
						conflict = FindConflicts(area);
					}
				}
				else
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
					{
						++i;
						// move bottom of label rect to the top of conflicting label
						area = new RectangleF(area.Left, conflict.Top + area.Height, area.Width, area.Height);
						if (area.Top > chartArea.Top + chartArea.Height)
						{
							// move it to the top of the current label area
							area = new RectangleF(area.Left, conflict.Top - conflict.Height, area.Width, area.Height);
							conflict = FindConflicts(area);
							for (i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
							{
								++i;
								// move it to the bottom of the conflict area
								area = new RectangleF(area.Left, conflict.Top - conflict.Height, area.Width, area.Height);
								conflict = FindConflicts(area);
							}
							break;
						}
						conflict = FindConflicts(area);
					}
				}
			}
			// A label still partly outside the chart vertically is rejected and returned empty;
			// only accepted areas are recorded for later conflict checks.
			if ((!isRotated ? area.Top + area.Height : area.Top) > chartArea.Top + chartArea.Height || area.Top < chartArea.Top)
				area = RectangleF.Empty;
			else
				labelAreasRendered.Add(area);
			return area;
		}

		/// <summary>
		/// Unlike the vertical version this never rejects an area; the result is recorded even if
		/// it ends outside the chart.
		/// </summary>
		internal RectangleF CalculateLabelAreaAdjustHorizontally(RectangleF area, bool left)
		{
			var conflict = FindConflicts(area);
			if (!conflict.IsEmpty)
			{
				if (left)
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
					{
						++i;
						// move label rect to the left of conflicting label
						area = new RectangleF(conflict.Left - area.Width, area.Top, area.Width, area.Height);
						conflict = FindConflicts(area);
					}
				}
				else
				{
					for (int i = 0; !conflict.IsEmpty && i < labelAreasRendered.Count; )
					{
						++i;
						// move label rect to the right of conflicting label
						area = new RectangleF(conflict.Left + conflict.Width, area.Top, area.Width, area.Height);
						conflict = FindConflicts(area);
					}
				}
			}
			labelAreasRendered.Add(area);
			return area;
		}

		/// <summary>
		/// Returns the union of all rendered areas intersecting the given one, or Empty when none
		/// do, so a label is moved past a whole cluster in one step.
		/// </summary>
		private RectangleF FindConflicts(RectangleF area)
		{
			RectangleF max = RectangleF.Empty;
			foreach (RectangleF rendered in labelAreasRendered)
			{
				if (rendered.IntersectsWith(area))
				{
					if (max.IsEmpty)
					{
						max = rendered;
					}
					else
					{
						var top = Math.Max(max.Top, rendered.Top);
						var left = Math.Min(max.Left, rendered.Left);
						var bottom = Math.Min(max.Top - max.Height, rendered.Top - rendered.Height);
						var right = Math.Max(max.Left + max.Width, rendered.Left + rendered.Width);

						max = new RectangleF(left, top, right - left, top - bottom);
					}
				}
			}
			return max;
		}
	}
}
