/*
 * Builds the pieces of a map legend as layout items that are measured, then arranged, then
 * rendered. PaddedLayoutItem wraps any ILayoutItem, shrinking the constraints by its padding
 * before measuring and insetting its stored bounds before rendering. CellRow holds a row of such
 * wrappers, derives its size from their cached measurements and paints an optional back color
 * beneath them. LegendMarkerItem sizes and draws a marker symbol scaled from its text style's font
 * size, and LabelItem measures and draws one line of text. Each Render draws into the bounds last
 * given to Arrange, so Measure and Arrange must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Adds a padding around an inner layout item and caches the measured size and the arranged
	/// bounds between the layout passes.
	/// </summary>
	internal sealed class PaddedLayoutItem
	{
		public PaddedLayoutItem(ILayoutItem item) : this(item, default(Padding2)) {}

		public PaddedLayoutItem (ILayoutItem item, Padding2 padding)
		{
			Item = item ?? throw new ArgumentNullException(nameof(item));
			Padding = padding;
		}

		public ILayoutItem Item
		{
			get;
			private set;
		}

		public Padding2 Padding
		{
			get;
			private set;
		}

		public SizeF MeasuredSize
		{
			get; private set;
		}

		public RectangleF ArrangedBounds
		{
			get; private set;
		}

		/// <summary>
		/// The padding is removed from the constraints, with a floor of zero, before the inner item
		/// measures. The padding is then added back and the result is capped at the constraints.
		/// For example, with constraints of 100x50, a padding width of 10 and height of 4, and an
		/// item returning 120x20, the item sees 90x46 and the result is 100x24.
		/// </summary>
		public SizeF Measure (ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
		{
			var sz = Item.Measure(tm, canvas, new SizeF(
				Math.Max(constaints.Width - Padding.Width, 0),
				Math.Max(constaints.Height - Padding.Height, 0)
			));
			var size = new SizeF(
				Math.Min(sz.Width + Padding.Width, constaints.Width),
				Math.Min(sz.Height + Padding.Height, constaints.Height)
			);

			// The cached size is what CellRow.MeasuredSize sums, so a cell that is never measured
			// counts as zero there.
			return MeasuredSize = size;
		}

		public void Arrange (ITextMetricsProvider tm, RectangleF bounds)
		{
			ArrangedBounds = bounds;
		}

		public void Render (IMapRenderDevice context)
		{
			// The inset width and height are floored at zero, so padding larger than the bounds
			// gives an empty rectangle rather than a negative one.
			var r = new RectangleF(
				ArrangedBounds.Left + Padding.Left,
				ArrangedBounds.Top + Padding.Top,
				Math.Max(ArrangedBounds.Width - Padding.Width, 0),
				Math.Max(ArrangedBounds.Height - Padding.Height, 0));
			Item.Render(context, r);
		}
	}

	internal sealed class LegendMarkerItem : ILayoutItem
	{
		private readonly IStyle fillStyle;

		public LegendMarkerItem (MapLegendMarkerStyle marker, int? size, IStyle style, IStyle textStyle)
		{
			Marker = marker;
			Size = size;
			fillStyle = style;
			TextStyle = textStyle;
		}

		public IStyle TextStyle
		{
			get; private set;
		}

		public MapLegendMarkerStyle Marker
		{
			get; private set;
		}

		public int? Size
		{
			get; private set;
		}

		public IMapMarkerImage MarkerImage
		{
			get; set;
		}

		/// <summary>
		/// Sizes are in twips, because callers pass the font size through ToTwips. A Line is eight
		/// times as wide as it is tall, and never shorter than 45. With a 200-twip font and no
		/// Size, it is 800x100. A Rectangle without Size is 400x160 for the same font. The default
		/// case is a square of Size or of the font size.
		/// </summary>
		private SizeF CalculateSize (float fontSize, IDrawingCanvas canvas)
		{
			switch (Marker)
			{
				case MapLegendMarkerStyle.Line:
				{
					var s = Math.Max(Size ?? fontSize / 2, 45);
					return new SizeF(8 * s, s);
				}
				case MapLegendMarkerStyle.Rectangle:
				{
					if (Size.HasValue)
					{
						var size = Size.Value;
						return new SizeF(size, size);
					}
					else
					{
						return new SizeF(fontSize * 2, fontSize * 0.8f);
					}
				}
				case MapLegendMarkerStyle.Image:
					// Without a canvas or a loaded image, the case falls through to an empty size
					// and only the padding is measured.
					var markerImage = canvas != null ? MarkerImage?.Image : null;
					if (markerImage != null)
					{
						using (var image = canvas.CreateImage(markerImage))
						{
							return image.Size;
						}
					}

					break;
				default:
				{
					var size = Size != null ? Size.Value : fontSize;
					return new SizeF(size, size);
				}
			}

			return SizeF.Empty;
		}

		public SizeF Measure (ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
		{
			// One fifth of the font size is padding on each side. A 200-twip font therefore turns
			// a 200x200 marker into 280x280. The constraints are not consulted.
			var fs = TextStyle.FontSize.ToTwips();
			var px = fs / 5f;
			var sz = CalculateSize(fs, canvas);

			return new SizeF(sz.Width + 2 * px, sz.Height + 2 * px);
		}

		public void Render (IMapRenderDevice context, RectangleF bounds)
		{
			var canvas = context.Canvas;
			var fontSize = TextStyle.FontSize.ToTwips();
			var padding = fontSize / 5;
			var size = CalculateSize(fontSize, canvas);
			var r = bounds;
			// Removes the same padding Measure added, then centres the unpadded marker size inside
			// what remains.
			r.Inflate(-padding, -padding);

			r.X += (r.Width - size.Width) / 2;
			r.Y += (r.Height - size.Height) / 2;

			var rect = new RectangleF(r.X, r.Y, size.Width, size.Height);

			using (var b = canvas.CreateBrush(fillStyle, rect))
			using (var p = canvas.CreateBorderPen(fillStyle))
			{
				switch (Marker)
				{
					case MapLegendMarkerStyle.Rectangle:
						canvas.FillRectangle(b, rect);
						canvas.DrawRectangle(p, rect);
						return;

					case MapLegendMarkerStyle.Line:
					{
						// Draws a capsule. Two half-circle arcs of diameter h cap a straight top
						// edge, and the closed figure supplies the bottom edge.
						var path = new PathEx();
						var h = rect.Height;

						path.AddArc(rect.X, rect.Y, h, h, 90, 180);
						path.AddLineTo(new System.Numerics.Vector2(rect.X + rect.Width - (h / 2), rect.Y));
						path.AddArc(rect.X + rect.Width - h, rect.Y, h, h, -90, 180);
						path.CloseAllFigures();
						canvas.DrawAndFillPath(p, b, path);
						return;
					}

					// These shapes are centred in the marker rectangle and sized by its height.
					case MapLegendMarkerStyle.Circle:
					case MapLegendMarkerStyle.Square:
					case MapLegendMarkerStyle.Diamond:
					case MapLegendMarkerStyle.Triangle:
					case MapLegendMarkerStyle.Trapezoid:
					case MapLegendMarkerStyle.Star:
					case MapLegendMarkerStyle.Pentagon:
					case MapLegendMarkerStyle.Image:
						RenderMarker(context, b, p, rect.X + rect.Width * 0.5f, rect.Y + rect.Height * 0.5f, rect.Height);
						return;

					case MapLegendMarkerStyle.PushPin:
						// The push pin is anchored at the rectangle's bottom-right corner instead
						// of its centre.
						RenderMarker(context, b, p, rect.X + rect.Width, rect.Y + rect.Height, rect.Height);
						return;

					default:
						return;
				}
			}
		}

		/// <summary>
		/// Maps the legend style back to a map marker style and delegates the geometry to
		/// MarkerShapes. An image marker is drawn centred at the image's own size, and nothing is
		/// drawn when no image can be created.
		/// </summary>
		private void RenderMarker (IMapRenderDevice device, BrushEx brush, PenEx pen, float x, float y, float size)
		{
			var canvas = device.Canvas;
			var shape = Convert(Marker);
			PathEx marker;

			switch (shape)
			{
				case MapMarkerStyle.Image:
					var image = MarkerShapes.CreateMarkerImage(MarkerImage, canvas, size, 0);
					if (image == null)
					{
						return;
					}

					using (var img = canvas.CreateImage(image))
					{
						var sz = img.Size;
						canvas.DrawImage(img, x - sz.Width / 2, y - sz.Height / 2, sz.Width, sz.Height, 100f);
					}

					return;

				default:
					marker = MarkerShapes.CreateMarker(canvas, shape, new PointF(x, y), size);
					break;
			}

			canvas.DrawAndFillPath(pen, brush, marker);
		}

		/// <summary>
		/// Wedge has no legend counterpart and becomes Triangle, so converting back yields Triangle
		/// rather than Wedge. Rectangle becomes Square, and unlisted styles become None.
		/// </summary>
		public static MapLegendMarkerStyle Convert (MapMarkerStyle style)
		{
			switch (style)
			{
				case MapMarkerStyle.Rectangle: return MapLegendMarkerStyle.Square;
				case MapMarkerStyle.Circle: return MapLegendMarkerStyle.Circle;
				case MapMarkerStyle.Diamond: return MapLegendMarkerStyle.Diamond;
				case MapMarkerStyle.Triangle: return MapLegendMarkerStyle.Triangle;
				case MapMarkerStyle.Trapezoid: return MapLegendMarkerStyle.Trapezoid;
				case MapMarkerStyle.Star: return MapLegendMarkerStyle.Star;
				case MapMarkerStyle.Wedge: return MapLegendMarkerStyle.Triangle;
				case MapMarkerStyle.Pentagon: return MapLegendMarkerStyle.Pentagon;
				case MapMarkerStyle.PushPin: return MapLegendMarkerStyle.PushPin;
				case MapMarkerStyle.Image: return MapLegendMarkerStyle.Image;
				default: return MapLegendMarkerStyle.None;
			}
		}

		/// <summary>
		/// Line and Rectangle are not listed and map to None. Render handles both before
		/// RenderMarker is reached.
		/// </summary>
		private static MapMarkerStyle Convert (MapLegendMarkerStyle style)
		{
			switch (style)
			{
				case MapLegendMarkerStyle.Square: return MapMarkerStyle.Rectangle;
				case MapLegendMarkerStyle.Circle: return MapMarkerStyle.Circle;
				case MapLegendMarkerStyle.Diamond: return MapMarkerStyle.Diamond;
				case MapLegendMarkerStyle.Triangle: return MapMarkerStyle.Triangle;
				case MapLegendMarkerStyle.Trapezoid: return MapMarkerStyle.Trapezoid;
				case MapLegendMarkerStyle.Star: return MapMarkerStyle.Star;
				case MapLegendMarkerStyle.Pentagon: return MapMarkerStyle.Pentagon;
				case MapLegendMarkerStyle.PushPin: return MapMarkerStyle.PushPin;
				case MapLegendMarkerStyle.Image: return MapMarkerStyle.Image;
				default: return MapMarkerStyle.None;
			}
		}
	}

	/// <summary>
	/// Groups padded cells into one legend row, with an optional background color.
	/// </summary>
	internal sealed class CellRow
	{
		private readonly IItemCollection<PaddedLayoutItem> cells;
		private string backcolor;
		private bool isHidden;
		private RectangleF arrangedBounds;

		public CellRow (IEnumerable<PaddedLayoutItem> cells)
		{
			if (cells == null)
			{
				throw new ArgumentNullException(nameof(cells));
			}

			this.cells = cells.ToItemCollection();
		}

		public IItemCollection<PaddedLayoutItem> Cells => cells;

		public string Backcolor
		{
			get => backcolor;
			set => backcolor = value;
		}

		public bool IsHidden
		{
			get => isHidden;
			set => isHidden = value;
		}

		public RectangleF ArrangedBounds
		{
			get => arrangedBounds;
			private set => arrangedBounds = value;
		}

		/// <summary>
		/// Computed on each read from the cells' cached sizes. Widths add up and the height is the
		/// tallest cell. For cells of 30x10 and 50x14, the row is 80x14.
		/// </summary>
		public SizeF MeasuredSize
		{
			get
			{
				float width = 0f, height = 0f;

				foreach (var cell in Cells)
				{
					width += cell.MeasuredSize.Width;
					height = Math.Max(height, cell.MeasuredSize.Height);
				}

				return new SizeF(width, height);
			}
		}

		public void Arrange (ITextMetricsProvider tm, RectangleF rect)
		{
			ArrangedBounds = rect;
		}

		/// <summary>
		/// The back color is skipped when null or empty. It is filled before the cells so that they
		/// paint over it. IsHidden is not read here.
		/// </summary>
		public void Render (IMapRenderDevice context)
		{
			if (!string.IsNullOrEmpty(Backcolor))
			{
				using (var b = context.Canvas.CreateSolidBrush(Backcolor.ToColor()))
				{
					context.Canvas.FillRectangle(b, ArrangedBounds);
				}
			}

			foreach (var item in Cells)
			{
				item.Render(context);
			}
		}
	}

	internal sealed class LabelItem : ILayoutItem
	{
		public LabelItem (string label, IStyle fontStyle)
		{
			Label = label;
			FontStyle = fontStyle;
		}

		public string Label
		{
			get; private set;
		}

		public IStyle FontStyle
		{
			get; private set;
		}

		/// <summary>
		/// The padding is derived from one tenth of the font size in twips.
		/// </summary>
		private static Padding2 GetPadding (IStyle style)
		{
			return new Padding2(style.FontSize.ToTwips() / 10);
		}

		/// <summary>
		/// Measure and Render both use this format, so the text is measured the same way it is
		/// drawn, including the ellipsis trimming.
		/// </summary>
		private static void ConfigureStringFormat (StringFormatEx sf)
		{
			sf.Alignment = StringAlignmentEx.Near;
			sf.LineAlignment = StringLineAlignmentEx.Center;
			sf.Trimming = StringTrimmingEx.EllipsisCharacter;
		}

		/// <summary>
		/// The constraints are ignored, and a long label relies on ellipsis trimming in Render when
		/// it gets narrower bounds. The text size is rounded up to whole units, so 37.2x14.6
		/// becomes 38x15 before the padding is added.
		/// </summary>
		public SizeF Measure (ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
		{
			var sf = new StringFormatEx();

			ConfigureStringFormat(sf);

			var sz = StyleMeasureExtensions.MeasureString(FontStyle, tm, Label, sf);
			int width = (int)Math.Ceiling(sz.Width);
			int height = (int)Math.Ceiling(sz.Height);
			var p = GetPadding(FontStyle);

			return new SizeF(width + p.Width, height + p.Height);
		}

		public void Render (IMapRenderDevice context, RectangleF bounds)
		{
			var canvas = context.Canvas;
			var p = GetPadding(FontStyle);
			// Applies the same padding inset that Measure added, leaving the text vertically
			// centred in the remaining area.
			var r = new RectangleF(bounds.X + p.Left, bounds.Y + p.Top, bounds.Width - p.Width, bounds.Height - p.Height);

			using (var b = canvas.CreateSolidBrush(FontStyle.Color.ToColor()))
			{
				var sf = new StringFormatEx();

				ConfigureStringFormat(sf);
				canvas.DrawString(Label, StyleMeasureExtensions.CreateFontInfo(FontStyle), b, r, sf);
			}
		}
	}
}
