/*
 * Style settings for the chart series types, one class per kind of series, all derived from a base
 * that carries the legend text and whether the series shows in the legend. Most setters store
 * values as given, but several clamp or wrap them on assignment, so a read can differ from the
 * value just set. GetDefaultMarkerStyle starts from transparent colours in the base. Each override
 * replaces those colours with ones taken from its own lines or backdrops, leaving a colour
 * transparent when its source is null.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class SeriesStyleBase
	{
		/// <summary>
		/// Get or set string to show in legend
		/// </summary>
		public string LegendText
		{
			get { return this.legendText; }
			set
			{
				// Null becomes an empty string, so LegendText never returns null.
				if (value == null) value = string.Empty;
				this.legendText = value;
			}
		}

		/// <summary>
		/// Get or set if should we show serie in legend
		/// </summary>
		public bool DisplayInLegend
		{
			get { return this.displayInLegend; }
			set { this.displayInLegend = value; }
		}

		/// <summary>
		/// MemberwiseClone keeps the runtime type but copies shallowly, so a clone shares its Line
		/// and Backdrop objects with the original.
		/// </summary>
		public virtual SeriesStyleBase Clone() { return this.MemberwiseClone() as SeriesStyleBase; }

		/// <summary>
		/// Overrides call this first, so any colour they cannot find stays transparent.
		/// </summary>
		public virtual void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			backgroundColor = Color.Transparent;
			borderColor = Color.Transparent;
		}

		#region fields

		/// <summary>
		/// Legend text starts empty, and the series is shown in the legend by default.
		/// </summary>
		private string legendText = string.Empty;
		private bool displayInLegend = true;

		#endregion fields
	}

	internal class SeriesStyle : SeriesStyleBase
	{
		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		public Line BorderLine
		{
			get { return line; }
			set { line = value; }

		}

		public Backdrop Backdrop
		{
			get { return this.backdrop; }
			set { this.backdrop = value; }
		}

		#region fields
		private Line line;
		private Backdrop backdrop;
		#endregion fields

		public SeriesStyle()
			: base()
		{
		}
		/// <summary>
		/// Copies only the Line and Backdrop references; legend text and legend display keep their
		/// defaults, and a null style leaves both null.
		/// </summary>
		public SeriesStyle(SeriesStyle style)
			: this()
		{
			if (style != null)
			{
				this.Line = style.Line;
				this.Backdrop = style.Backdrop;
			}
		}
		/// <summary>
		/// Background comes from the backdrop's GraphicsBackdrop colour and border from the line
		/// colour, each only when its source is set.
		/// </summary>
		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);

			if (this.Backdrop != null)
				backgroundColor = this.Backdrop.GraphicsBackdrop.Color;
			if (this.Line != null)
				borderColor = this.Line.Color;
		}
	}

	internal class SeriesStyleArea3D : SeriesStyle
	{
		#region fields
		private float thickness = 1;
		private float width = 10;
		#endregion fields

		public Backdrop LineBackdrop
		{
			get { return this.lineFill; }
			set { this.lineFill = value; }
		}

		/// <summary>
		/// Thickness and Width both store negative values as 0, so setting -3 reads back as 0.
		/// </summary>
		public float Thickness
		{
			get { return this.thickness; }
			set { this.thickness = Math.Max(0, value); }
		}

		public float Width
		{
			get { return this.width; }
			set { this.width = Math.Max(0, value); }
		}

		#region fields
		private Backdrop lineFill;
		#endregion fields

		public SeriesStyleArea3D()
			: base()
		{
		}
	}

	internal class SeriesStyleCandle : SeriesStyleBase
	{
		#region properties
		public Line WickLine
		{
			get { return wickLineStyle; }
			set { wickLineStyle = value; }
		}

		public Backdrop BodyUpswingBk
		{
			get { return this.bodyUpswingFill; }
			set { this.bodyUpswingFill = value; }
		}

		public Backdrop BodyDownswingBk
		{
			get { return this.bodyDownswingFill; }
			set { this.bodyDownswingFill = value; }
		}

		public Line BodyBorder
		{
			get { return bodyBorderStyle; }
			set { bodyBorderStyle = value; }
		}

		/// <summary>
		/// BodyWidth is stored as given, with no range check.
		/// </summary>
		public float BodyWidth
		{
			get { return bodyWidth; }
			set { bodyWidth = value; }
		}
		#endregion

		#region fields
		private Line wickLineStyle;
		private Line bodyBorderStyle;
		private Backdrop bodyUpswingFill;
		private Backdrop bodyDownswingFill;
		private float bodyWidth;
		#endregion

		#region methods

		/// <summary>
		/// Marker background comes from the wick line and border from the body border; the body
		/// fills are not used.
		/// </summary>
		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);

			if (WickLine != null)
				backgroundColor = WickLine.Color;
			if (BodyBorder != null)
				borderColor = BodyBorder.Color;
		}

		#endregion
		public SeriesStyleCandle()
			: base()
		{
		}
	}

	internal class SeriesStyleHLOC : SeriesStyleBase
	{
		#region fields
		private Line hiloLineStyle;
		private Line openLineStyle;
		private Line closeLineStyle;
		private float opencloseTickLen;
		#endregion fields

		#region properties

		public Line HiloLine
		{
			get { return this.hiloLineStyle; }
			set { this.hiloLineStyle = value; }
		}

		public Line OpenLine
		{
			get { return openLineStyle; }
			set { openLineStyle = value; }
		}

		public Line CloseLine
		{
			get { return closeLineStyle; }
			set { closeLineStyle = value; }
		}

		public float TickLen
		{
			get { return opencloseTickLen; }
			set { opencloseTickLen = value; }
		}

		#endregion

		#region methods

		/// <summary>
		/// Only the high-low line sets a colour, so the border stays transparent and the open and
		/// close lines are not used.
		/// </summary>
		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);

			if (this.hiloLineStyle != null)
				backgroundColor = this.hiloLineStyle.Color;
		}

		#endregion
		public SeriesStyleHLOC()
			: base()
		{
		}
	}

	internal sealed class SeriesStyleBar3D : SeriesStyle
	{
		#region fields
		private BarStyle barType;
		/// <summary>
		/// Defaults are 3 vertices, a full top of 100, no rotation and a depth of 100.
		/// </summary>
		private int vertexNumber = 3;
		private int barTopPer = 100;
		private float rotationAngle;
		private float _depthPct = 100;
		#endregion fields

		/// <summary>
		/// Choosing Cone also sets BarTopPer to 0; switching away later leaves it at 0.
		/// </summary>
		public BarStyle BarType
		{
			get { return this.barType; }
			set
			{
				this.barType = value;
				if (this.barType == BarStyle.Cone)
					this.BarTopPer = 0;
			}
		}
		public int VertexNumber
		{
			get { return this.vertexNumber; }
			set
			{
				// Vertex count is held to 3..20, and the rotation is limited again because its
				// bound depends on the count: an angle of 50 fits 3 vertices (150) but becomes 36
				// at 5 vertices (250 > 180).
				if (value > 20) value = 20;
				else if (value < 3) value = 3;

				this.vertexNumber = value;
				this.rotationAngle = normalizedRotationAngle(this.rotationAngle, value);
			}
		}
		public int BarTopPer
		{
			get { return this.barTopPer; }
			set
			{
				// Held to 0..100, so 150 reads back as 100.
				if (value > 100) value = 100;
				else if (value < 0) value = 0;
				this.barTopPer = value;
			}
		}
		public float RotationAngle
		{
			get { return this.rotationAngle; }
			set { this.rotationAngle = normalizedRotationAngle(value, this.vertexNumber); }
		}

		public float DepthPct
		{
			get { return _depthPct; }
			// Held to 0..1000, so -5 reads as 0 and 1500 as 1000.
			set { _depthPct = Math.Min(Math.Max(0, value), 1000); }
		}

		/// <summary>
		/// Keeps angle times vertex count within -180..180: 60 with 4 vertices gives 240 and is cut
		/// to 45, while -50 is cut to -45; counts below 3 are treated as 3.
		/// </summary>
		private float normalizedRotationAngle(float angle, int vertNum)
		{
			vertNum = (vertNum < 3) ? 3 : vertNum;
			if (angle * vertNum > 180)
				angle = 180f / vertNum;
			else if (angle * vertNum < -180)
				angle = -180f / vertNum;
			return angle;
		}

		public SeriesStyleBar3D()
			: base()
		{
		}
	}

	internal sealed class SeriesStyleDoughnut : SeriesStyle
	{
		#region fields
		private float explodeFactor;
		private float startAngle;
		private float holeSizeRatio;
		#endregion fields

		public float HoleSize
		{
			get { return this.holeSizeRatio; }
			// HoleSize and ExplodeFactor are held to 0..1, so 1.5 reads back as 1.
			set { this.holeSizeRatio = Math.Max(0, Math.Min(1, value)); }
		}

		public float ExplodeFactor
		{
			get { return explodeFactor; }
			set { explodeFactor = Math.Max(0, Math.Min(1, value)); }
		}

		public bool OutsideLabels
		{
			get { return outsideLabels; }
			set { outsideLabels = value; }
		}

		public float StartAngle
		{
			get { return startAngle; }
			// IEEERemainder by 2π wraps the angle in radians into -π..π, so 4 becomes about -2.28.
			set { startAngle = (float)Math.IEEERemainder(value, 2 * Math.PI); }
		}

		#region fields
		private bool outsideLabels = true;
		#endregion fields

		public SeriesStyleDoughnut()
			: base()
		{
		}
	}

	internal sealed class SeriesStyleBubble : SeriesStyle
	{
		#region fields
		private Marker.MarkerType bubbleShape = Marker.MarkerType.Circle;
		private float maxBubbleSizeFactor = 0.25f;
		/// <summary>
		/// Starts as NaN, while MinValue starts at 0.
		/// </summary>
		private double maxValue = double.NaN;
		private double minValue;
		#endregion fields

		public Marker.MarkerType BubbleShape
		{
			get { return this.bubbleShape; }
			set { this.bubbleShape = value; }
		}

		public float MaxBubbleSizeFactor
		{
			get { return maxBubbleSizeFactor; }
			// Held to 0..1; the default is 0.25.
			set { maxBubbleSizeFactor = Math.Max(0, Math.Min(1, value)); }
		}

		public double MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		public double MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public SeriesStyleBubble()
			: base()
		{

		}

		/// <summary>
		/// Takes Line and Backdrop from the given style through the SeriesStyle copy constructor,
		/// then sets the shape.
		/// </summary>
		public SeriesStyleBubble(SeriesStyle seriesStyle, Marker.MarkerType bubbleShape)
			: base(seriesStyle)
		{
			this.BubbleShape = bubbleShape;
		}
	}

	/// <summary>
	/// Funnel and pyramid settings; only RotationAngle is adjusted on assignment, and the rest are
	/// stored as given.
	/// </summary>
	internal sealed class SeriesStyleFunnelPyramid : SeriesStyle
	{
		#region fields
		private bool outsideLabels = true;
		private float minPointHeight;
		private float pointGapPct;
		private BaseStyle baseStyle = BaseStyle.SquareBase;
		private LabelsPlacement outsideLabelsPlacement = LabelsPlacement.Right;
		private FunnelStyle funnelStyle = FunnelStyle.YIsHeight;
		private float neckWidth = 5;
		private float neckHeight = 5;
		private Line calloutLine = null;

		private float rotationAngle;

		#endregion fields
		#region properties

		public bool OutsideLabels
		{
			get { return outsideLabels; }
			set { outsideLabels = value; }
		}

		public float MinPointHeight
		{
			get { return minPointHeight; }
			set { minPointHeight = value; }
		}

		public float PointGapPct
		{
			get { return pointGapPct; }
			set { pointGapPct = value; }
		}

		public BaseStyle BaseStyle
		{
			get { return baseStyle; }
			set { baseStyle = value; }
		}

		public LabelsPlacement OutsideLabelsPlacement
		{
			get { return outsideLabelsPlacement; }
			set { outsideLabelsPlacement = value; }
		}

		public FunnelStyle FunnelStyle
		{
			get { return funnelStyle; }
			set { funnelStyle = value; }
		}

		public float NeckWidth
		{
			get { return this.neckWidth; }
			set { this.neckWidth = value; }
		}

		public float NeckHeight
		{
			get { return this.neckHeight; }
			set { this.neckHeight = value; }
		}

		public Line CalloutLine
		{
			get { return this.calloutLine; }
			set { this.calloutLine = value; }
		}

		public float RotationAngle
		{
			get { return rotationAngle; }
			// Wrapped into -π..π the same way as the doughnut StartAngle.
			set { rotationAngle = (float)Math.IEEERemainder(value, 2 * Math.PI); }
		}

		#endregion
		public SeriesStyleFunnelPyramid()
			: base()
		{
		}

	}

	internal sealed class SeriesStyleBezier : SeriesStyle
	{
		public float Tension
		{
			get { return this.tension; }
			set { this.tension = value; }
		}

		private float tension = 0.5f;

		public SeriesStyleBezier()
			: base()
		{
		}
	}

	/// <summary>
	/// Derives from the 3D area style, so it also gets the clamped Thickness and Width, plus its
	/// own Tension that defaults to 0.5.
	/// </summary>
	internal sealed class SeriesStyleBezier3D : SeriesStyleArea3D
	{
		public float Tension
		{
			get { return this.tension; }
			set { this.tension = value; }
		}

		private float tension = 0.5f;

		public SeriesStyleBezier3D()
			: base()
		{

		}
	}

	/// <summary>
	/// Derives from SeriesStyleBase, so its Line is its own field and its default marker colours
	/// stay transparent; NewLineBreak defaults to 3.
	/// </summary>
	internal sealed class SeriesStyleThreeLineBreak : SeriesStyleBase
	{
		#region Fields

		private int newLineBreak = 3;
		private Line line;
		private Backdrop boxUpswingBackdrop;
		private Backdrop boxDownswingBackdrop;

		#endregion Fields

		#region Properties

		public int NewLineBreak
		{
			get { return newLineBreak; }
			set { newLineBreak = value; }
		}

		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		public Backdrop BoxUpswingBackdrop
		{
			get { return boxUpswingBackdrop; }
			set { boxUpswingBackdrop = value; }
		}

		public Backdrop BoxDownswingBackdrop
		{
			get { return boxDownswingBackdrop; }
			set { boxDownswingBackdrop = value; }
		}

		#endregion Properties

		public SeriesStyleThreeLineBreak()
		{
		}
	}

	/// <summary>
	/// Not sealed because SeriesStyleKagi3D extends it; reversal defaults to a fixed amount of 1,
	/// and marker colours stay transparent because GetDefaultMarkerStyle is not overridden.
	/// </summary>
	internal class SeriesStyleKagi : SeriesStyleBase
	{
		#region Fields

		private ReversalAmountType reversalType = ReversalAmountType.Fixed;
		private float reversalAmount = 1;

		private Line upswingLine;
		private Line downswingLine;

		#endregion Fields

		#region Properties

		public ReversalAmountType ReversalType
		{
			get { return reversalType; }
			set { reversalType = value; }
		}

		public float ReversalAmount
		{
			get { return reversalAmount; }
			set { reversalAmount = value; }
		}

		public Line UpswingLine
		{
			get { return upswingLine; }
			set { upswingLine = value; }
		}

		public Line DownswingLine
		{
			get { return downswingLine; }
			set { downswingLine = value; }
		}

		#endregion Properties

		public SeriesStyleKagi()
		{
		}

		public enum ReversalAmountType
		{
			Percentage,
			Fixed
		}
	}

	internal sealed class SeriesStyleKagi3D : SeriesStyleKagi
	{
		#region Fields

		private float width = 10;
		private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop boxUpswingBackdrop;
		private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop boxDownswingBackdrop;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Negative widths are stored as 0.
		/// </summary>
		public float Width
		{
			get { return width; }
			set { width = Math.Max(0, value); }
		}

		public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop BoxUpswingBackdrop
		{
			get { return boxUpswingBackdrop; }
			set { boxUpswingBackdrop = value; }
		}

		public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop BoxDownswingBackdrop
		{
			get { return boxDownswingBackdrop; }
			set { boxDownswingBackdrop = value; }
		}

		#endregion Properties

		public SeriesStyleKagi3D()
		{
		}
	}

	/// <summary>
	/// Box size defaults to 1 and is not range-checked; marker colours stay transparent.
	/// </summary>
	internal sealed class SeriesStyleRenko : SeriesStyleBase
	{
		#region Fields

		private float boxSize = 1;
		private Line line;
		private Backdrop boxUpswingBackdrop;
		private Backdrop boxDownswingBackdrop;

		#endregion Fields

		#region Properties
		public float BoxSize
		{
			get { return boxSize; }
			set { boxSize = value; }
		}

		public Line Line
		{
			get { return line; }
			set { line = value; }
		}

		public Backdrop BoxUpswingBackdrop
		{
			get { return boxUpswingBackdrop; }
			set { boxUpswingBackdrop = value; }
		}

		public Backdrop BoxDownswingBackdrop
		{
			get { return boxDownswingBackdrop; }
			set { boxDownswingBackdrop = value; }
		}
		#endregion Properties

		public SeriesStyleRenko()
		{
		}
	}

	/// <summary>
	/// Box size defaults to 1 and reversal amount to 3; neither is range-checked, and marker
	/// colours stay transparent.
	/// </summary>
	internal sealed class SeriesStylePointAndFigure : SeriesStyleBase
	{
		#region Fields

		private float boxSize = 1;
		private int reversalAmount = 3;
		private Line uptrendLine;
		private Line downtrendLine;

		#endregion Fields

		#region Properties
		public float BoxSize
		{
			get { return boxSize; }
			set { boxSize = value; }
		}

		public int ReversalAmount
		{
			get { return reversalAmount; }
			set { reversalAmount = value; }
		}

		public Line UptrendLine
		{
			get { return uptrendLine; }
			set { uptrendLine = value; }
		}

		public Line DowntrendLine
		{
			get { return downtrendLine; }
			set { downtrendLine = value; }
		}
		#endregion Properties

		public SeriesStylePointAndFigure()
		{
		}
	}
}
