/*
 * Draws one text label next to a data point. The label's Placement picks which side of the point
 * the text sits on and how far the marker size pushes it, and the text is then kept inside
 * OutputAreaBounds. When a LabelRenderingContext with an axis line is given, the label is also
 * stacked clear of labels already drawn through that context and joined back to its point by
 * leader lines. Rotated charts are handled by swapping X and Y before the checks and back
 * afterwards. Anti-aliasing is pushed at the start of Draw and popped at the end, even when
 * nothing is drawn.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class Label : ControlDrawCallback
	{
		/// <summary>
		/// Empty by default, which turns off the clamping in Draw; once set, only its size counts.
		/// </summary>
		private RectangleF _outputAreaBounds = RectangleF.Empty;

		private TextStyle font = new TextStyle();
		private string format = string.Empty;
		private Line borderLine;
		private Backdrop backdrop;
		private bool _isRotated;
		private Alignment placement;

		public Label()
		{
		}

		public bool IsRotated
		{
			get => _isRotated;
			set => _isRotated = value;
		}

		public RectangleF OutputAreaBounds
		{
			get => _outputAreaBounds;
			set
			{
				_outputAreaBounds = value;
				// The location is reset to (0,0), so Draw clamps label positions against 0 and the
				// width or height alone.
				_outputAreaBounds.Location = PointF.Empty;
			}
		}

		public Line BorderLine
		{
			get => borderLine;
			set => borderLine = value;
		}

		public Backdrop Backdrop
		{
			get => backdrop;
			set => backdrop = value;
		}

		public Alignment Placement
		{
			get => placement;
			set => placement = value;
		}

		public TextStyle Font
		{
			get => font;
			set => font = value;
		}

		public string Format
		{
			get => format;
			set => format = value;
		}

		/// <summary>
		/// Nothing is drawn for a null or empty label or a null Font. markerSize is how far the
		/// label moves from point for each unit of the offset that getAnchor returns.
		/// </summary>
		public void Draw(DrawingDevice device, PointF point, string label, float markerSize, LabelRenderingContext context)
		{
			device.PushAntiAliasingMode(aaMode);
			if (!string.IsNullOrEmpty(label) && font != null)
			{
				int dx = 0, dy = 0; //tuning
				var style = font;
				var anchor = TextAnchor.Center;
				// getAnchor turns Placement into a text anchor and a unit offset; both are needed
				// before the clamping below, which reads style.Anchor.
				getAnchor(Placement, ref anchor, out dx, out dy);
				style.Anchor = anchor;
				var shapeLabel = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text(style, point, label);
				float markerHalfSize = markerSize;
				// Example: point (100, 50), markerSize 4 and Placement TopRight give dx 1, dy 1
				// and anchor BottomLeft, so the label is placed at (104, 54).
				float adjLabelX = point.X + markerHalfSize * dx, adjLabelY = point.Y + markerHalfSize * dy;
				if (!_outputAreaBounds.IsEmpty)
				{
					// for labels need check OutputAreaBounds
					float width = shapeLabel.Style.ExternalBounds.Width, height = shapeLabel.Style.ExternalBounds.Height;
					SizeF outputAreaBounds_size = OutputAreaBounds.Size;
					// For rotated charts the bounds and the position are swapped so the same X and
					// Y rules apply; the swap is undone after clamping.
					if (IsRotated)
					{
						outputAreaBounds_size = new SizeF(outputAreaBounds_size.Height, outputAreaBounds_size.Width);
						float temp = adjLabelX;
						adjLabelX = adjLabelY;
						adjLabelY = temp;
					}
					// adjust X position
					if ((style.Anchor & TextAnchor.MaskLeft) != 0)
					{
						// A left-anchored label extends width units to the right of X, so it is
						// pulled back to end at the right edge. Example: width 50, bounds width
						// 200, X 180 becomes 150.
						if (adjLabelX + width > outputAreaBounds_size.Width)
							adjLabelX = outputAreaBounds_size.Width - width;
					}
					else if ((style.Anchor & TextAnchor.MaskRight) != 0)
					{
						// A right-anchored label extends to the left of X; if it would cross 0, X
						// is moved to width so its left edge sits at 0.
						if (adjLabelX - width < 0)
							adjLabelX = width;
					}
					else
					{
						// A centred label spans half its width each side; both edges are checked,
						// so when the text is wider than the bounds the left-edge rule wins.
						if (adjLabelX + width / 2 > outputAreaBounds_size.Width)
							adjLabelX = outputAreaBounds_size.Width - width / 2;
						if (adjLabelX - width / 2 < 0)
							adjLabelX = width / 2;
					}

					// adjust Y position
					if ((style.Anchor & TextAnchor.MaskBottom) != 0)
					{
						// Labels with a MaskBottom bit are treated as extending height units
						// toward larger Y, top-masked ones toward smaller Y, and centred ones half
						// each way.
						if (adjLabelY + height > outputAreaBounds_size.Height)
							adjLabelY = outputAreaBounds_size.Height - height;
					}
					else if ((style.Anchor & TextAnchor.MaskTop) != 0)
					{
						if (adjLabelY - height < 0)
							adjLabelY = height;
					}
					else
					{
						if (adjLabelY + height / 2 > outputAreaBounds_size.Height)
							adjLabelY = outputAreaBounds_size.Height - height / 2;
						if (adjLabelY - height / 2 < 0)
							adjLabelY = height / 2;
					}

					if (IsRotated)
					{
						float temp = adjLabelX;
						adjLabelX = adjLabelY;
						adjLabelY = temp;
					}
				}

				// With a context that carries an axis line, the label's box goes to the context,
				// which moves it off boxes already placed and records it; labels drawn earlier
				// through the same context keep their spots.
				if (context != null && context.AxisLine != null)
				{
					// format next area and stack label
					PointF anchor_point;
					SizeF stacked_rect_size;
					RectangleF outputAreaBounds, area;

					if (!IsRotated)
					{
						anchor_point = new PointF(adjLabelX, adjLabelY);
						stacked_rect_size = new SizeF(
							shapeLabel.Style.ExternalBounds.Width,
							shapeLabel.Style.ExternalBounds.Height);
						outputAreaBounds = OutputAreaBounds;

						area = context.CalculateLabelAreaAdjustVertically(new RectangleF(
							anchor_point,
							stacked_rect_size),
							outputAreaBounds, IsRotated);
					}
					else
					{
						// The context works in unrotated coordinates, so the anchor point and
						// bounds are swapped in before the call and the returned area's position
						// is swapped back out.
						anchor_point = new PointF(adjLabelY, adjLabelX);
						stacked_rect_size = new SizeF(
							shapeLabel.Style.ExternalBounds.Width,
							shapeLabel.Style.ExternalBounds.Height);
						outputAreaBounds = new RectangleF(OutputAreaBounds.Y, OutputAreaBounds.X, OutputAreaBounds.Height,
							OutputAreaBounds.Width);

						area = context.CalculateLabelAreaAdjustVertically(new RectangleF(
							anchor_point,
							stacked_rect_size),
							outputAreaBounds, IsRotated);
						area = new RectangleF(area.Y, area.X, area.Width, area.Height);
						outputAreaBounds = new RectangleF(outputAreaBounds.Y, outputAreaBounds.X, outputAreaBounds.Height,
							outputAreaBounds.Width);
					}

					anchor_point = new PointF(adjLabelX, adjLabelY);
					// An empty area means the context found no room inside the bounds, and the
					// label is skipped entirely.
					if (!area.IsEmpty)
					{
						shapeLabel.AnchorPoint = area.Location;
						device.Draw(shapeLabel);
						// When the stacked position differs from the clamped one, leader lines in
						// the axis line's style tie the moved label back to its point.
						if (!shapeLabel.AnchorPoint.Equals(anchor_point))
						{
							// draw label line
							if (outputAreaBounds.IntersectsWith(area))
							{
								float x, x1, x2;
								float y;
								// x1 to x2 runs along the label's edge, placed by the anchor the
								// same way the clamping treated it; y is that edge's cross-axis
								// coordinate.
								float lineX = !IsRotated ? area.Location.X : area.Location.Y;

								if ((style.Anchor & TextAnchor.MaskLeft) != 0)
								{
									x1 = x = lineX;
									x2 = lineX + shapeLabel.Style.ExternalBounds.Width;
								}
								else if ((style.Anchor & TextAnchor.MaskRight) != 0)
								{
									x1 = x = lineX - shapeLabel.Style.ExternalBounds.Width;
									x2 = lineX;
								}
								else
								{
									x1 = x = lineX - shapeLabel.Style.ExternalBounds.Width / 2;
									x2 = lineX + shapeLabel.Style.ExternalBounds.Width / 2;
								}

								float lineY = !IsRotated ? area.Location.Y : area.Location.X;
								if ((style.Anchor & TextAnchor.MaskTop) != 0)
								{
									y = lineY - shapeLabel.Style.ExternalBounds.Height;
								}
								else if ((style.Anchor & TextAnchor.MaskBottom) != 0)
								{
									y = lineY;
								}
								else
								{
									y = lineY - shapeLabel.Style.ExternalBounds.Height / 2;
								}

								// p1 to p2 underlines the label, and p3 to p4 runs from that line
								// back to the data point; in rotated mode the coordinates are
								// swapped into the chart's frame.
								PointF p1 = new PointF(!IsRotated ? x1 : y, !IsRotated ? y : x1);
								PointF p2 = new PointF(!IsRotated ? x2 : y, !IsRotated ? y : x2);
								var labelLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Polyline(context.AxisLine, p1, p2);
								device.Draw(labelLine);

								PointF p3 = new PointF(!IsRotated ? point.X : y, !IsRotated ? y : x);
								PointF p4 = point;
								var stackLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Polyline(context.AxisLine, p3, p4);
								device.Draw(stackLine);
							}
						}
					}
				}
				else
				{
					// Without stacking, the clamped position is used directly.
					shapeLabel.AnchorPoint = new PointF(adjLabelX, adjLabelY);
					device.Draw(shapeLabel);
				}
			}
			device.PopAntiAliasingMode(aaMode);
		}

		/// <summary>
		/// Picks the anchor on the side of the text that faces the point, so the text lies beyond
		/// the point in the requested direction, and sets dx and dy to -1, 0 or 1 for the marker
		/// offset. Example: Left gives anchor MiddleRight and dx -1.
		/// </summary>
		private static void getAnchor(Alignment align, ref TextAnchor anchor, out int dx, out int dy)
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
					dx = 1; dy = 1;
					break;
				case Alignment.TopLeft:
					anchor = TextAnchor.BottomRight;
					dx = -1; dy = 1;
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
					dx = 1; dy = -1;
					break;
				case Alignment.BottomLeft:
					anchor = TextAnchor.TopRight;
					dx = -1; dy = -1;
					break;
				// Auto uses Top's anchor but no offset, so the text sits directly on the point.
				case Alignment.Auto:
					anchor = TextAnchor.BottomMiddle;
					break;
				default:
					// Any value not listed throws instead of falling back.
					throw new InvalidOperationException("invalid LabelPlacement value");
			}
		}
	}
}
