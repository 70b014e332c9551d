/*
 * Holds chart style settings and the series-view and title types that chart layout and drawing
 * read. Most style classes store their values as given; RotationAngle wraps its value and Width
 * clamps its value. SeriesView2 ties a data-series index to its data adapters and a per-point
 * style table, and resolves border and fill per point, falling back to the series default style.
 * SeriesViewCollection2 keeps each view's ParentLayer in step with the layer that owns the list.
 * TitleBlock measures its text when layout asks for a default size, and later reuses that
 * measurement to position the text when drawing.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using TextMeasure = GrapeCity.QuaveRen.Core.Rendering.Charts.TextMeasurement2;
	using LayoutDevice = GrapeCity.QuaveRen.Core.Rendering.Charts.ChartPlane;
	/// <summary>
	/// Settings for funnel series. The neck width and height default to 5, and outside labels are
	/// on and placed to the right unless changed.
	/// </summary>
	internal sealed class FunnelSeriesStyle : ShapeSeriesStyle
	{
		private float minPointHeight;
		private float pointGapPct;
		private BaseStyle baseStyle = BaseStyle.SquareBase;
		private LabelsPlacement outsideLabelsPlacement = LabelsPlacement.Right;
		private FunnelStyle funnelStyle = FunnelStyle.YIsHeight;
		private float neckWidth = 5f;
		private float neckHeight = 5f;
		private bool outsideLabels = true;
		private StrokeStyle calloutLine;
		private float rotationAngle;
		public bool OutsideLabels
		{
			get
			{
				return this.outsideLabels;
			}
			set
			{
				this.outsideLabels = value;
			}
		}
		public float MinPointHeight
		{
			get
			{
				return this.minPointHeight;
			}
			set
			{
				this.minPointHeight = value;
			}
		}
		public float PointGapPct
		{
			get
			{
				return this.pointGapPct;
			}
			set
			{
				this.pointGapPct = value;
			}
		}
		public BaseStyle BaseStyle
		{
			get
			{
				return this.baseStyle;
			}
			set
			{
				this.baseStyle = value;
			}
		}
		public LabelsPlacement OutsideLabelsPlacement
		{
			get
			{
				return this.outsideLabelsPlacement;
			}
			set
			{
				this.outsideLabelsPlacement = value;
			}
		}
		public FunnelStyle FunnelStyle
		{
			get
			{
				return this.funnelStyle;
			}
			set
			{
				this.funnelStyle = value;
			}
		}
		public float NeckWidth
		{
			get
			{
				return this.neckWidth;
			}
			set
			{
				this.neckWidth = value;
			}
		}
		public float NeckHeight
		{
			get
			{
				return this.neckHeight;
			}
			set
			{
				this.neckHeight = value;
			}
		}
		public StrokeStyle CalloutLine
		{
			get
			{
				return this.calloutLine;
			}
			set
			{
				this.calloutLine = value;
			}
		}
		public float RotationAngle
		{
			get
			{
				return this.rotationAngle;
			}
			set
			{
				// The angle is wrapped with a period of 2π, so it is treated as radians and stored
				// in the range [-π, π]. For example, setting 4 gives 4/2π ≈ 0.64, which rounds to
				// 1, so the stored value is 4 - 2π ≈ -2.283.
				this.rotationAngle = (float)Math.IEEERemainder((double)value, 6.2831853071795862);
			}
		}
	}
	internal sealed class SmoothLineSeriesStyle : ShapeSeriesStyle
	{
		/// <summary>
		/// The tension defaults to 0.5. The setter stores any value without a range check.
		/// </summary>
		private float tension = 0.5f;
		public float Tension
		{
			get
			{
				return this.tension;
			}
			set
			{
				this.tension = value;
			}
		}
	}
	internal sealed class LineSeriesStyle : ErrorBarStyle
	{
		private float tension = 0.5f;
		public float Tension
		{
			get
			{
				return this.tension;
			}
			set
			{
				this.tension = value;
			}
		}
	}
	internal sealed class ChartStyle : SeriesStyle2
	{
		private int newLineBreak = 3;
		private StrokeStyle line;
		private BackdropElement boxUpswingBackdrop;
		private BackdropElement boxDownswingBackdrop;
		public int NewLineBreak
		{
			get
			{
				return this.newLineBreak;
			}
			set
			{
				this.newLineBreak = value;
			}
		}
		public StrokeStyle Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}
		public BackdropElement BoxUpswingBackdrop
		{
			get
			{
				return this.boxUpswingBackdrop;
			}
			set
			{
				this.boxUpswingBackdrop = value;
			}
		}
		public BackdropElement BoxDownswingBackdrop
		{
			get
			{
				return this.boxDownswingBackdrop;
			}
			set
			{
				this.boxDownswingBackdrop = value;
			}
		}
	}
	internal class CandlestickStyle2 : SeriesStyle2
	{
		/// <summary>
		/// Chooses how ReversalAmount is read. The underlying values are 0 for Percentage and 1 for
		/// Fixed.
		/// </summary>
		public enum ReversalAmountType : int
		{
			Percentage,
			Fixed
		}
		/// <summary>
		/// The defaults are a Fixed reversal with an amount of 1.
		/// </summary>
		private CandlestickStyle2.ReversalAmountType reversalType = CandlestickStyle2.ReversalAmountType.Fixed;
		private float reversalAmount = 1f;
		private StrokeStyle upswingLine;
		private StrokeStyle downswingLine;
		public CandlestickStyle2.ReversalAmountType ReversalType
		{
			get
			{
				return this.reversalType;
			}
			set
			{
				this.reversalType = value;
			}
		}
		public float ReversalAmount
		{
			get
			{
				return this.reversalAmount;
			}
			set
			{
				this.reversalAmount = value;
			}
		}
		public StrokeStyle UpswingLine
		{
			get
			{
				return this.upswingLine;
			}
			set
			{
				this.upswingLine = value;
			}
		}
		public StrokeStyle DownswingLine
		{
			get
			{
				return this.downswingLine;
			}
			set
			{
				this.downswingLine = value;
			}
		}
	}
	internal sealed class BoxStyle : CandlestickStyle2
	{
		private float width = 10f;
		private Backdrop2 boxUpswingBackdrop;
		private Backdrop2 boxDownswingBackdrop;
		public float Width
		{
			get
			{
				return this.width;
			}
			set
			{
				// Negative widths are stored as 0, so setting -3 gives 0.
				this.width = Math.Max(0f, value);
			}
		}
		public Backdrop2 BoxUpswingBackdrop
		{
			get
			{
				return this.boxUpswingBackdrop;
			}
			set
			{
				this.boxUpswingBackdrop = value;
			}
		}
		public Backdrop2 BoxDownswingBackdrop
		{
			get
			{
				return this.boxDownswingBackdrop;
			}
			set
			{
				this.boxDownswingBackdrop = value;
			}
		}
	}
	internal sealed class RenkoSeriesStyle : SeriesStyle2
	{
		private float boxSize = 1f;
		private StrokeStyle line;
		private Backdrop2 boxUpswingBackdrop;
		private Backdrop2 boxDownswingBackdrop;
		public float BoxSize
		{
			get
			{
				return this.boxSize;
			}
			set
			{
				this.boxSize = value;
			}
		}
		public StrokeStyle Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}
		public Backdrop2 BoxUpswingBackdrop
		{
			get
			{
				return this.boxUpswingBackdrop;
			}
			set
			{
				this.boxUpswingBackdrop = value;
			}
		}
		public Backdrop2 BoxDownswingBackdrop
		{
			get
			{
				return this.boxDownswingBackdrop;
			}
			set
			{
				this.boxDownswingBackdrop = value;
			}
		}
	}
	internal sealed class IRenkoStyle : SeriesStyle2
	{
		private float boxSize = 1f;
		/// <summary>
		/// This reversal amount is an integer that defaults to 3, unlike the float in
		/// CandlestickStyle2.
		/// </summary>
		private int reversalAmount = 3;
		private StrokeStyle uptrendLine;
		private StrokeStyle downtrendLine;
		public float BoxSize
		{
			get
			{
				return this.boxSize;
			}
			set
			{
				this.boxSize = value;
			}
		}
		public int ReversalAmount
		{
			get
			{
				return this.reversalAmount;
			}
			set
			{
				this.reversalAmount = value;
			}
		}
		public StrokeStyle UptrendLine
		{
			get
			{
				return this.uptrendLine;
			}
			set
			{
				this.uptrendLine = value;
			}
		}
		public StrokeStyle DowntrendLine
		{
			get
			{
				return this.downtrendLine;
			}
			set
			{
				this.downtrendLine = value;
			}
		}
	}
	/// <summary>
	/// One plotted series. It keeps the index of its source data series, the data adapters that
	/// feed it, and a style table that can override the default style for single points.
	/// </summary>
	internal class SeriesView2 : ChartObject2, IMouseHandler2
	{
		private int dataSeriesIndex;
		private SeriesDataCollection seriesSet = new SeriesDataCollection();
		private DefaultSeriesStyleTable pointStyles = new DefaultSeriesStyleTable();
		private DataPointLabelProviderBase pointLabelProvider = new EmptyPointLabelProvider();
		private bool visible = true;
		private ChartLayer2 parentLayer;
		public IMouseHandler2 ControlMouseHandler
		{
			get
			{
				// The view serves as its own mouse handler.
				return this;
			}
		}
		public int DataSeriesIndex
		{
			get
			{
				return this.dataSeriesIndex;
			}
		}
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}
		public SeriesDataCollection SeriesSet
		{
			get
			{
				return this.seriesSet;
			}
		}
		public SeriesDataAdapter Series
		{
			get
			{
				// Reads the adapter at index 0, so at least one adapter must already be in
				// SeriesSet.
				return this.seriesSet[0];
			}
		}
		public int PointCount
		{
			get
			{
				// An empty set returns 0 here, so int.MaxValue never leaks out of the loop below.
				if (this.seriesSet.Count == 0)
				{
					return 0;
				}
				int num = int.MaxValue;
				foreach (SeriesDataAdapter current in this.seriesSet)
				{
					// The count is the shortest adapter's length, so only points that every
					// adapter has are counted. For example, adapters with 5, 3 and 7 points give
					// 3.
					num = Math.Min(num, current.Count);
				}
				return num;
			}
		}
		public LegendMarker Marker
		{
			get
			{
				return this.pointStyles.DefaultMarker;
			}
		}
		public DefaultSeriesStyleTable Point
		{
			get
			{
				return this.pointStyles;
			}
		}
		public DataPointLabelProviderBase PointLabelProvider
		{
			get
			{
				return this.pointLabelProvider;
			}
			set
			{
				this.pointLabelProvider = value;
			}
		}
		public SeriesStyle2 Style
		{
			get
			{
				return this.pointStyles.DefaultSeriesStyle;
			}
		}
		public bool DisplayInLegend
		{
			get
			{
				return this.Style.DisplayInLegend;
			}
			set
			{
				this.Style.DisplayInLegend = value;
			}
		}
		public string LegendText
		{
			get
			{
				return this.Style.LegendText;
			}
			set
			{
				this.Style.LegendText = value;
			}
		}
		internal ChartLayer2 ParentLayer
		{
			get
			{
				return this.parentLayer;
			}
			set
			{
				this.parentLayer = value;
			}
		}
		/// <summary>
		/// The index is fixed at construction, and DataSeriesIndex has no setter.
		/// </summary>
		public SeriesView2(int chartDataSeriesIndex)
		{
			this.dataSeriesIndex = chartDataSeriesIndex;
		}
		public StrokeStyle GetPointBorderStyle(int pointIndex)
		{
			// A point's own style is used only when the table exists and marks that index as
			// specified; otherwise the series default style applies.
			SeriesStyle2 style = (this.Point != null && this.Point.IsStyleSpecified(pointIndex)) ? this.Point[pointIndex].SeriesStyle : this.Style;
			ShapeSeriesStyle shapeStyle = style as ShapeSeriesStyle;
			// Returns null when the resolved style is not a ShapeSeriesStyle or when its border
			// line is null or invisible. Callers must treat null as "no border".
			if (shapeStyle != null && !GeometryUtils.LineIsNullOrInvisible(shapeStyle.BorderLine))
			{
				return shapeStyle.BorderLine;
			}
			return null;
		}
		public Backdrop2 GetPointFillStyle(int pointIndex, RectangleF rectangleToFeet, bool invertY)
		{
			SeriesStyle2 style = (this.Point != null && this.Point.IsStyleSpecified(pointIndex)) ? this.Point[pointIndex].SeriesStyle : this.Style;
			ShapeSeriesStyle shapeStyle = style as ShapeSeriesStyle;
			if (shapeStyle != null && shapeStyle.Backdrop != null)
			{
				// Whatever GraphicsBackdrop returns is set to IsLocked = invertY and fitted to the
				// given rectangle before it is returned. A null graphics backdrop comes back as
				// null.
				Backdrop2 graphicsBackdrop = shapeStyle.Backdrop.GraphicsBackdrop;
				if (graphicsBackdrop != null)
				{
					graphicsBackdrop.IsLocked = invertY;
					graphicsBackdrop.FitToRectangle(rectangleToFeet);
				}
				return graphicsBackdrop;
			}
			return null;
		}
	}
	/// <summary>
	/// A typed list of series views. When it is built with a layer, it sets or clears each view's
	/// ParentLayer as items come and go.
	/// </summary>
	internal class SeriesViewCollection2 : CollectionBase
	{
		/// <summary>
		/// Null when the parameterless constructor is used. Views are then stored without any
		/// change to their ParentLayer.
		/// </summary>
		private ChartLayer2 parentLayer;
		public SeriesViewCollection2(ChartLayer2 parentLayer)
		{
			this.parentLayer = parentLayer;
		}
		public SeriesViewCollection2() : this(null)
		{
		}
		public int Add(SeriesView2 anObject)
		{
			// Adding through List runs the CollectionBase insert hooks, so OnInsertComplete below
			// sees every added view.
			return base.List.Add(anObject);
		}
		public void Remove(SeriesView2 anObject)
		{
			base.List.Remove(anObject);
		}
		public SeriesView2 this[int index]
		{
			get
			{
				return (SeriesView2)base.List[index];
			}
		}
		public int IndexOf(SeriesView2 value)
		{
			return base.List.IndexOf(value);
		}
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			SeriesView2 seriesView = value as SeriesView2;
			if (this.parentLayer == null || seriesView == null)
			{
				return;
			}
			// A view that belongs to a different layer is first removed from that layer's
			// SeriesViews, so it is listed under only one layer at a time.
			if (seriesView.ParentLayer != null && seriesView.ParentLayer != this.parentLayer)
			{
				seriesView.ParentLayer.SeriesViews.Remove(seriesView);
			}
			// This runs after the removal from the old layer, so the new layer is the owner left
			// set on the view.
			seriesView.ParentLayer = this.parentLayer;
		}
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			SeriesView2 seriesView = value as SeriesView2;
			// Ownership is cleared only by a collection that has a parent layer, which mirrors the
			// check on insert.
			if (this.parentLayer != null && seriesView != null)
			{
				seriesView.ParentLayer = null;
			}
		}
		/// <summary>
		/// Owners are cleared before the list is emptied, because CollectionBase.Clear does not
		/// call OnRemoveComplete for each item. Like OnRemoveComplete, this runs only when there
		/// is a parent layer.
		/// </summary>
		protected override void OnClear()
		{
			if (this.parentLayer != null)
			{
				foreach (object obj in this)
				{
					SeriesView2 seriesView = (SeriesView2)obj;
					seriesView.ParentLayer = null;
				}
			}
			base.OnClear();
		}
	}
	/// <summary>
	/// A chart title block that centres its text and then shifts it toward the edge named by
	/// Alignment.
	/// </summary>
	internal class TitleBlock : ChartBlock
	{
		/// <summary>
		/// Decides which direction the block stretches in during layout; see the elasticity
		/// properties at the end.
		/// </summary>
		private bool isVertical;
		private TextShape textShape;
		private Alignment alignment;
		/// <summary>
		/// Stays empty until GetDefaultSize measures non-empty text. Draw uses it to compute the
		/// alignment offsets.
		/// </summary>
		private RectangleF textBounds = RectangleF.Empty;
		private RectangleF clippedTextBounds;
		public bool IsVertical
		{
			get
			{
				return this.isVertical;
			}
			set
			{
				this.isVertical = value;
			}
		}
		public string Text
		{
			get
			{
				return this.textShape.TextValue;
			}
			set
			{
				this.textShape.TextValue = value;
			}
		}
		public Alignment Alignment
		{
			get
			{
				return this.alignment;
			}
			set
			{
				this.alignment = value;
			}
		}
		public TitleBlock()
		{
			// The shape starts with empty text and a fresh text style, anchored at the bound
			// rectangle's location at construction time.
			this.textShape = new TextShape(new TextStyle2(), this.BoundRect.Location, string.Empty);
		}
		private static bool IsOneOf(Alignment align, Alignment value1, Alignment value2, Alignment value3)
		{
			return align == value1 || align == value2 || align == value3;
		}
		public override void SetBoundRect(LayoutDevice device, RectangleF rc)
		{
			base.SetBoundRect(device, rc);
			TextMeasure textMeasure = device.MeasureText(this.textShape);
			this.clippedTextBounds = this.BoundRect;
			// Keeps only the part of the measured text bounds that lies inside the block. The
			// intersection is empty when they do not overlap.
			this.clippedTextBounds.Intersect(textMeasure.Bounds);
		}
		public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
		{
			base.Draw(device, measurementsContext);
			if (!string.IsNullOrEmpty(this.Text))
			{
				RectangleF boundRect = this.BoundRect;
				// Starts from the block centre, floored to whole units. For example, a left edge
				// of 10 and a width of 101 give 60.5, which is floored to 60.
				PointF anchorPoint = new PointF((float)Math.Floor((double)(boundRect.Left + boundRect.Width / 2f)), (float)Math.Floor((double)(boundRect.Top + boundRect.Height / 2f)));
				// Half the horizontal slack between block and text, rounded up. A block 200 wide
				// with text 80 wide gives ceil(100 - 40) = 60, so left alignment moves the anchor
				// 60 left and the centred text's left edge meets the block's left edge.
				float num = (float)Math.Ceiling((double)(boundRect.Width / 2f - this.textBounds.Width / 2f));
				float num2 = (float)Math.Ceiling((double)(boundRect.Height / 2f - this.textBounds.Height / 2f));
				// Alignments that name no left or right side leave X at the centre. Y works the
				// same way below.
				if (TitleBlock.IsOneOf(this.Alignment, Alignment.Left, Alignment.BottomLeft, Alignment.TopLeft))
				{
					anchorPoint.X -= num;
				}
				else
				{
					if (TitleBlock.IsOneOf(this.Alignment, Alignment.Right, Alignment.TopRight, Alignment.BottomRight))
					{
						anchorPoint.X += num;
					}
				}
				if (TitleBlock.IsOneOf(this.Alignment, Alignment.Top, Alignment.TopLeft, Alignment.TopRight))
				{
					anchorPoint.Y -= num2;
				}
				else
				{
					if (TitleBlock.IsOneOf(this.Alignment, Alignment.Bottom, Alignment.BottomLeft, Alignment.BottomRight))
					{
						anchorPoint.Y += num2;
					}
				}
				this.textShape.AnchorPoint = anchorPoint;
				// The text is centred on both axes around the anchor, so the offsets above alone
				// decide the final position.
				this.textShape.Style.ExternalBounds = this.BoundRect.Size;
				this.textShape.Style.Alignment = StringAlignmentEx.Center;
				this.textShape.Style.LineAlignment = StringAlignmentEx.Center;
				device.Draw(this.textShape);
				// Records a hit area only when a measurement context is given. Drawing does not
				// depend on it.
				if (measurementsContext != null)
				{
					TextLayout2 textLayout = device.MeasureTextEx(this.textShape.TextValue, anchorPoint, this.textShape.Style);
					PointF[] textBounds = textLayout.TextBounds;
					// Corners 0 and 2 are taken as opposite corners of the laid-out text and
					// normalised to left-top and right-bottom order.
					PointF pointF2 = textBounds[0];
					PointF pointF3 = textBounds[2];
					RectangleMath.ConvertToLTRB(ref pointF2, ref pointF3);
					// Pads the text box by 20 units on every side before any conversion.
					RectangleF rectangleF = RectangleF.FromLTRB(pointF2.X - 20f, pointF2.Y - 20f, pointF3.X + 20f, pointF3.Y + 20f);
					float twipsPerPixelX = measurementsContext.TwipsPerPixelX;
					float twipsPerPixelY = measurementsContext.TwipsPerPixelY;
					// Divides the position and size by the TwipsPerPixel factors. With 15 per
					// pixel, the 20-unit padding becomes about 1.33.
					rectangleF = new RectangleF(rectangleF.X / twipsPerPixelX, rectangleF.Y / twipsPerPixelY, rectangleF.Width / twipsPerPixelX, rectangleF.Height / twipsPerPixelY);
					measurementsContext.AddMeasure(new ChartPartArea(ChartParts.ChartTitle, rectangleF, 0));
				}
			}
		}
		/// <summary>
		/// Measures only when the text is non-empty. Otherwise the last measured bounds are reused,
		/// which is 0 by 0 before any measurement. Draw relies on this call having run first.
		/// </summary>
		protected override SizeF GetDefaultSize(LayoutDevice device)
		{
			if (!string.IsNullOrEmpty(this.Text))
			{
				// The block's Font becomes the shape's style, anchored at the centre, before the
				// measurement.
				this.textShape.Style = this.Font;
				this.textShape.Style.Anchor = TextAnchor.Center;
				this.textBounds = device.MeasureText(this.textShape).Bounds;
			}
			SizeF size = this.textBounds.Size;
			float width = (float)Math.Ceiling((double)size.Width);
			size = this.textBounds.Size;
			// Each side is rounded up, so 80.2 by 15.1 gives 81 by 16.
			return new SizeF(width, (float)Math.Ceiling((double)size.Height));
		}
		public override float VerticalElasticity
		{
			get
			{
				// A vertical title stretches only vertically.
				if (!this.IsVertical)
				{
					return 0f;
				}
				return 1f;
			}
		}
		public override float HorizontalElasticity
		{
			get
			{
				// A horizontal title stretches only horizontally.
				if (!this.IsVertical)
				{
					return 1f;
				}
				return 0f;
			}
		}
	}
}
