/*
 * Draws point markers for data points and maps values onto a logarithmic axis. When enabled,
 * DataPointMarker fits its fill to the marker square and builds a MarkerElement that renders the
 * shape through renderer calls, then draws its label. LogarithmicAxisScale uses log mapping when
 * LogBase is positive and base-axis behaviour otherwise. It divides generated tick labels by a
 * power-of-ten ScaleFactor and notes that factor in the title. ChartException only carries a
 * message.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Utility;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class DataPointMarker : HandlerHost
	{
		public DataPointMarker()
		{
		}

		private bool enabled = false;
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		/// <summary>
		/// Defaults to 5. Negative sizes are stored as 0, which turns off shape drawing.
		/// </summary>
		private int size = 5;
		public int Size
		{
			get
			{
				return this.size;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				this.size = value;
			}
		}

		private DataPointMarker.MarkerType shape;
		public DataPointMarker.MarkerType Shape
		{
			get
			{
				return this.shape;
			}
			set
			{
				this.shape = value;
			}
		}

		private BackdropElement fill = null;
		public BackdropElement Fill
		{
			get
			{
				return this.fill;
			}
			set
			{
				this.fill = value;
			}
		}

		private Line outline = null;
		public Line Outline
		{
			get
			{
				return this.outline;
			}
			set
			{
				this.outline = value;
			}
		}

		private ILabelSettings label = null;
		public ILabelSettings Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		private float scale = 1f;
		public float Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}

		internal enum MarkerType
		{
			None,
			Point,
			Square,
			Circle,
			Triangle,
			InvTriangle,
			Diamond,
			Pyramid,
			Cross
		}
		public void Draw(ChartRendererBase graph, PointF point, string text)
		{
			if (!this.Enabled)
			{
				return;
			}
			// Anti-aliasing state is pushed here and popped at the end. Both calls sit after the
			// Enabled check, so they stay paired.
			graph.PushAntiAlias(this.cig);
			// Drawing a shape needs a non-None shape, a positive size, and a fill or outline. The
			// fill backdrop is fitted to a size x size square centred on the point.
			if (this.shape != DataPointMarker.MarkerType.None && this.Size > 0)
			{
				if (this.Fill != null || this.Outline != null)
				{
					MarkerElement element = new MarkerElement(this.shape, point, (float)this.Size);
					if (this.outline != null)
					{
						element.Outline = this.outline;
					}
					if (this.Fill != null)
					{
						RectangleF bounds = new RectangleF(point, System.Drawing.SizeF.Empty);
						bounds.Inflate((float)this.size / 2f, (float)this.size / 2f);
						this.Fill.Backdrop.FitToRectangle(bounds);
						element.Fill = this.Fill.Backdrop;
					}
					graph.DrawItem(element);
				}
			}
			if (this.label != null)
			{
				// The label is drawn with caching off, and the previous setting is restored after.
				bool cacheEnabled = graph.CacheEnabled;
				graph.CacheEnabled = false;
				this.label.clh(graph, point, text, this.size);
				graph.CacheEnabled = cacheEnabled;
			}
			graph.PopAntiAlias(this.cig);
		}
	}

	/// <summary>
	/// Draws one marker shape centred on Center, whose side or diameter is Size.
	/// </summary>
	internal class MarkerElement : RenderItem
	{
		private System.Drawing.PointF center = new System.Drawing.PointF(0f, 0f);

		public MarkerElement(DataPointMarker.MarkerType shape, PointF center, float size)
		{
			this.center = center;
			this.shape = shape;
			this.size = size;
		}

		public System.Drawing.PointF Center
		{
			get
			{
				return this.center;
			}
			set
			{
				this.center = value;
			}
		}
		private float size;

		public float Size
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}
		private DataPointMarker.MarkerType shape;

		public DataPointMarker.MarkerType Shape
		{
			get
			{
				return this.shape;
			}
			set
			{
				this.shape = value;
			}
		}
		private Backdrop fill;

		public Backdrop Fill
		{
			get
			{
				return this.fill;
			}
			set
			{
				this.fill = value;
			}
		}
		private Line outline;

		public Line Outline
		{
			get
			{
				return this.outline;
			}
			set
			{
				this.outline = value;
			}
		}
		/// <summary>
		/// Equals 1/(2√3), the inradius of an equilateral triangle with side 1.
		/// </summary>
		private static readonly float CTRIANGLE_CENTER = 0.5F / (float)Math.Sqrt(3);

		protected override void Draw(ChartRendererBase graph)
		{
			if (Size == 0 || this.shape == DataPointMarker.MarkerType.None || (this.fill == null && outline == null))
				return;

			PointF[] markerPoints = null;
			// Size is a float, so odd sizes keep the half-pixel fraction.
			float ppSize2 = Size / 2;
			float deltaSign = 0f;
			// draw rect, to fit back color
			PointF[] area = new PointF[]{
				new PointF(Center.X - ppSize2, Center.Y - ppSize2),
				new PointF(Center.X + ppSize2, Center.Y - ppSize2),
				new PointF(Center.X + ppSize2, Center.Y + ppSize2),
				new PointF(Center.X - ppSize2, Center.Y + ppSize2)
			};
			// The fill is fitted to the bounding square for every shape, before the shape is
			// chosen.
			if (this.fill != null)
			{
				this.fill.FitToRectangle(area);
			}
			// The triangle offset is 0.88 times the inradius for side Size, about 2.54 for Size
			// 10. A fill whose ede flag is false flips its sign, as the legend's DrawMarker sets
			// it, mirroring both triangles vertically.
			deltaSign = Size * CTRIANGLE_CENTER * 0.88f;
			if (this.fill != null && !this.fill.ede)
			{
				deltaSign = -deltaSign;
			}
			switch (this.shape)
			{
				case DataPointMarker.MarkerType.Square:
					markerPoints = area;
					break;
				case DataPointMarker.MarkerType.Triangle:
				case DataPointMarker.MarkerType.Pyramid:
					// Placing the apex at twice the offset and the base at minus the offset keeps
					// the average of the three vertices on Center.
					markerPoints = new PointF[]{
					new PointF(Center.X, Center.Y + 2 * deltaSign),
					new PointF(Center.X + ppSize2, Center.Y - deltaSign),
					new PointF(Center.X - ppSize2, Center.Y - deltaSign)
				};
					break;
				case DataPointMarker.MarkerType.InvTriangle:
					// Mirror of Triangle across Center's horizontal line.
					markerPoints = new PointF[]{
					new PointF(Center.X, Center.Y - 2 * deltaSign),
					new PointF(Center.X + ppSize2, Center.Y + deltaSign),
					new PointF(Center.X - ppSize2, Center.Y + deltaSign)
				};
					break;
				case DataPointMarker.MarkerType.Diamond:
					markerPoints = new PointF[]{
					new PointF(Center.X, Center.Y - ppSize2),
					new PointF(Center.X + ppSize2, Center.Y),
					new PointF(Center.X, Center.Y + ppSize2),
					new PointF(Center.X - ppSize2, Center.Y)};
					break;
				case DataPointMarker.MarkerType.Cross:
					// Cross uses only the outline. Without an outline it draws nothing, and the
					// fill is ignored.
					if (outline != null)
					{
						PointF[] l1 = new PointF[]{
						new PointF(Center.X - ppSize2, Center.Y - ppSize2),
						new PointF(Center.X + ppSize2, Center.Y + ppSize2)};
						PointF[] line = new System.Drawing.PointF[]{
						new PointF(Center.X - ppSize2, Center.Y + ppSize2),
						new PointF(Center.X + ppSize2, Center.Y - ppSize2)};
						graph.DrawPolyline(this.outline, l1, false);
						graph.DrawPolyline(this.outline, line, false);
					}
					break;
				case DataPointMarker.MarkerType.Circle:
					// Circle is drawn directly as a full ellipse whose two radii are each half the
					// size.
					graph.DrawBackdropShape(this.outline, this.fill, this.Center,
						0, 0, ppSize2, ppSize2, 0, 2 * (float)Math.PI, false);
					break;
				case DataPointMarker.MarkerType.Point:
					// Point draws the outline colour as a filled disc, so without an outline it
					// draws nothing, even when a fill was set.
					if (this.outline != null)
						graph.DrawBackdropShape(null, new Backdrop(this.outline.Color), this.Center,
							0, 0, ppSize2, ppSize2, 0, 2 * (float)Math.PI, true);
					break;
			}
			// Polygon shapes are filled first, then outlined as a closed polyline.
			if (markerPoints != null)
			{
				if (this.fill != null)
				{
					graph.FillPolygon(this.fill, markerPoints);
				}
				if (this.outline != null)
				{
					graph.DrawPolyline(this.outline, markerPoints, true);
				}
			}
		}
	}

	/// <summary>
	/// Axis scale that maps values logarithmically when LogBase is positive and defers to the base
	/// axis otherwise.
	/// </summary>
	internal sealed class LogarithmicAxisScale : AxisBase2
	{
		public bool IsLogarithmic
		{
			get
			{
				return this.logBase > 0;
			}
		}
		private double logBase;
		public double LogBase
		{
			get
			{
				return this.logBase;
			}
			set
			{
				// A value of 0 turns log mode off. Any other value up to 1, including negatives,
				// is rejected with an exception.
				if (value != 0.0 && value <= 1.0)
				{
					value = 0;
					throw new ArgumentException(ResourceStrings.dwz(19338));
				}
				this.logBase = value;
			}
		}
		private double scaleFactor = 1;
		public double ScaleFactor
		{
			get
			{
				return this.scaleFactor;
			}
			set
			{
				// Only exact powers of ten pass, such as 1000 (log 3) or 0.01, but not 500 (log
				// about 2.7). Negatives give NaN and are rejected. 0 gives negative infinity,
				// which rounds to itself and passes.
				double log10Value = Math.Log10(value);
				if (Math.Round(log10Value, 0) != log10Value)
				{
					throw new ArgumentException(ResourceStrings.dwz(19521));
				}
				this.scaleFactor = value;
			}
		}
		private bool showScaleFactor = true;
		public bool ShowScaleFactor
		{
			get
			{
				return this.showScaleFactor;
			}
			set
			{
				this.showScaleFactor = value;
			}
		}
		private readonly System.IFormatProvider formatProvider;

		public LogarithmicAxisScale(IAxis owner, AxisDirection direction, System.IFormatProvider formatProvider)
		: base(owner, direction)
		{
			this.formatProvider = formatProvider;
		}

		public override float ValueToPosition(double value)
		{
			if (IsLogarithmic)
			{
				// Values are clamped to [max(Minimum, 1), max(Maximum, that)] before taking the
				// log, so values at or below 1 sit at the start. For example, base 10 with a range
				// of 1 to 1000 over 300 pixels gives 100 pixels per unit, and 100 maps to
				// StartPixel + 200.
				double valueMax = Math.Max(Minimum, 1), valueFinMax = Math.Max(Maximum, valueMax);
				value = Math.Log(Math.Max(valueMax, Math.Min(value, valueFinMax)), LogBase);
				return (float)((value - logMinimum) * PixelsPerUnit) + StartPixel;
			}
			else
			{
				return base.ValueToPosition(value);
			}
		}

		protected override void UpdateScale()
		{
			if (IsLogarithmic)
			{
				double valueMax = Math.Max(Minimum, 1);
				// Log span from the clamped minimum to the maximum. An infinite, NaN or zero span
				// leaves PixelsPerUnit at 0, so every value maps to StartPixel.
				double range = (Math.Log(Math.Max(Maximum, valueMax), LogBase) - Math.Log(valueMax, LogBase));
				if (double.IsInfinity(range) || double.IsNaN(range))
				{
					range = 0;
				}
				if (range != 0)
					range = (EndPixel - StartPixel) / range;
				this.PixelsPerUnit = range;
				// logMinimum is stored here for ValueToPosition, so UpdateScale must run before
				// any positions are computed.
				logMinimum = Math.Log(valueMax, LogBase);
			}
			else
			{
				base.UpdateScale();
			}
		}

		protected override string FormatLabel(int index, double value)
		{
			// An explicit label from RangeInfo wins. Only empty labels are generated, with the
			// value divided by ScaleFactor, so 5000 with a factor of 1000 formats as 5.
			string label = RangeInfo[index];
			if (label.Length == 0)
			{
				if (scaleFactor != 1 && scaleFactor != 0)
				{
					value /= scaleFactor;
				}
				label = string.Format(formatProvider, DefaultLabelPattern, value);
			}
			return label;
		}

		protected override string GetTitleText()
		{
			string text = base.GetTitleText();
			// The title gets a resource suffix and the factor whenever the factor is not 1 and
			// ShowScaleFactor is set.
			if (scaleFactor != 1 && this.ShowScaleFactor)
			{
				text += ResourceStrings.dwz(19667) + scaleFactor.ToString();
			}
			return text;
		}
		private double logMinimum;
	}
}
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ChartException : System.Exception
	{
		public ChartException(string message)
			: base(message)
		{
		}
	}
}
