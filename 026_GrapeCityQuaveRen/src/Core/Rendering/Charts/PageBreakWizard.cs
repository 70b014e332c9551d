/*
 * Builds and draws parts of a chart. A horizontal reference line is placed at a Y-axis value and
 * registers a padded hit area for measurement. Nested blocks size themselves and then paint their
 * backdrop, children and border. Two axis classes derive ranges, tick steps and date labels from
 * bound series values. Series style classes hold drawing settings and clamp their numeric
 * properties. The code expects Prepare first, then Layout or SetBoundRect, then Draw, because the
 * scales and minimum sizes used in drawing are computed in the earlier steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using AutoScaleType = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.AutoScaleType;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// A horizontal line drawn across the plot at Value on the given Y axis. Layout must run before
	/// Draw: until it does, valueScale is 0, so every value maps to offset 0.
	/// </summary>
	internal sealed class ReferenceLineItem : RenderElement
	{
		private StrokeStyle line;

		private double value;

		private double valueScale;

		private float worldWidth;

		private float worldHeight;

		/// <summary>
		/// A reused two-point buffer holding the padded device-space corners of the line; it is
		/// rewritten on every Draw that has a measurement context.
		/// </summary>
		private readonly PointF[] measurePoints = new PointF[2];

		private readonly ChartAxis2 axisY;

		public StrokeStyle Line
		{
			get
			{
				return line;
			}
			set
			{
				line = value;
			}
		}

		public double Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		internal ReferenceLineItem(ChartAxis2 axisY)
		{
			this.axisY = axisY;
		}

		public override void Prepare(ChartPlane device)
		{
			if (!Visible)
			{
				return;
			}
			// A NaN value is replaced by the midpoint of the axis range; with Min=10 and Max=30 it
			// gives 20.
			if (double.IsNaN(Value))
			{
				// The midpoint is written back through Value, so Draw and later calls see it
				// instead of NaN.
				Value = axisY.Min + (axisY.Max - axisY.Min) / 2.0;
			}
		}

		public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
		{
			if (!Visible)
			{
				return;
			}
			float num = ToWorld(Value);
			// The offset is negated on Y, so a larger value puts the line at a more negative world
			// Y; the segment spans from 0 to the laid-out width.
			PolygonShape2 item = new PolygonShape2(line, new PointF(0f, 0f - num), new PointF(worldWidth, 0f - num));
			device.Draw(item);
			// Without a measurement context the line is only drawn and no hit area is recorded.
			if (measurementsContext == null)
			{
				return;
			}
			UpdateMeasurePoints(num, device);
			// The corners are converted from device units to pixels and stored as x0, y0, x1, y1.
			// With 15 twips per pixel, an X of 300 becomes 20.
			float num2 = measurementsContext.TwipsPerPixelX;
			float num3 = measurementsContext.TwipsPerPixelY;
			List<float> list = new List<float>(4);
			list.Add(measurePoints[0].X / num2);
			list.Add(measurePoints[0].Y / num3);
			list.Add(measurePoints[1].X / num2);
			list.Add(measurePoints[1].Y / num3);
			measurementsContext.AddMeasure(new GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics.ChartPartArea(GrapeCity.QuaveRen.Rendering.Components.Chart.Items.ChartParts.ReferenceLine, list, 0));
		}

		/// <summary>
		/// Transforms both ends to device space, normalizes them to a left-top / right-bottom pair
		/// and pads the result. A rect is built from the normalized pair. If the normalization
		/// changed either point, the corners are stored along the other diagonal (left-bottom,
		/// right-top); otherwise they are stored as left-top, right-bottom.
		/// </summary>
		private void UpdateMeasurePoints(float offset, ProjectedDeviceBase device)
		{
			PointF[] array = device.TransformPoints(new PointF[2]
			{
				new PointF(0f, 0f - offset),
				new PointF(worldWidth, 0f - offset)
			});
			PointF pointF = array[0];
			PointF pointF2 = array[1];
			PointF originalStart = pointF;
			PointF originalEnd = pointF2;
			RectangleMath.ConvertToLTRB(ref pointF, ref pointF2);
			bool flag = originalStart == pointF && originalEnd == pointF2;
			RectangleF rc = RectangleF.FromLTRB(pointF.X, pointF.Y, pointF2.X, pointF2.Y);
			// Inflate grows each side by 20, so a zero-height horizontal line gets a rect 40 units
			// tall to hit.
			rc.Inflate(20f, 20f);
			measurePoints[0] = (measurePoints[1] = PointF.Empty);
			if (!flag)
			{
				measurePoints[0] = new PointF(rc.Left, rc.Bottom);
				measurePoints[1] = new PointF(rc.Right, rc.Top);
			}
			else
			{
				measurePoints[0] = new PointF(rc.Left, rc.Top);
				measurePoints[1] = new PointF(rc.Right, rc.Bottom);
			}
		}

		/// <summary>
		/// Clamps the value into the axis range in either orientation, then scales its distance
		/// from Min. With Min 0, Max 100 and height 200 the scale is 2, and 150 clamps to 100 and
		/// gives 200. With Min 100 and Max 0 the scale is -2, and 25 gives (25-100)*-2 = 150.
		/// </summary>
		private float ToWorld(double val)
		{
			double min = axisY.Min;
			double max = axisY.Max;
			if (min > max)
			{
				val = Math.Max(axisY.Max, Math.Min(axisY.Min, val));
			}
			else
			{
				val = Math.Min(Math.Max(val, axisY.Min), axisY.Max);
			}
			return (float)((val - axisY.Min) * valueScale);
		}

		/// <summary>
		/// Computes world units per axis unit as worldHeight / (Max - Min). A zero, infinite or NaN
		/// range gives 0, as does an infinite or NaN quotient, so a degenerate axis puts the line
		/// at offset 0 instead of producing NaN coordinates.
		/// </summary>
		private void RecalcScale()
		{
			double num = axisY.Max - axisY.Min;
			double num2 = num;
			if (double.IsInfinity(num2))
			{
				num2 = 0.0;
			}
			else if (double.IsNaN(num2))
			{
				num2 = 0.0;
			}
			else if (num2 != 0.0)
			{
				num2 = (double)worldHeight / num2;
			}
			if (double.IsInfinity(num2))
			{
				num2 = 0.0;
			}
			else if (double.IsNaN(num2))
			{
				num2 = 0.0;
			}
			valueScale = num2;
		}

		/// <summary>
		/// Stores the plot size and recomputes the scale; call this before Draw and again whenever
		/// the size or the axis range changes.
		/// </summary>
		public void Layout(float worldWidth, float worldHeight)
		{
			this.worldWidth = worldWidth;
			this.worldHeight = worldHeight;
			RecalcScale();
		}
	}
	/// <summary>
	/// A rectangular chart region with an optional backdrop, border and child layout. Prepare
	/// computes minSize bottom-up, SetBoundRect assigns rects top-down, and Draw paints the region.
	/// </summary>
	internal class ChartBlock : ChartArea2
	{
		private ShadowedBorder border;

		private BackdropElement backdrop;

		private ItemLayout layout;

		private ChartBlock parent;

		private SizeF minSize = Size.Empty;

		public ShadowedBorder Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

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

		public ItemLayout Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		public ChartBlock Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		/// <summary>
		/// Paint order is backdrop, then in-flow children, then floating children, then border.
		/// Floating blocks therefore overlap their siblings, and the border covers everything
		/// inside it.
		/// </summary>
		public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
		{
			if (Backdrop != null)
			{
				Backdrop.Draw(device, measurementsContext);
			}
			if (Layout != null)
			{
				// Floating children are collected here and drawn only after every in-flow child.
				ArrayList arrayList = new ArrayList();
				ChartBlock[] visibleItems = Layout.VisibleItems;
				ChartBlock[] array = visibleItems;
				foreach (ChartBlock block in array)
				{
					// Children with a zero or negative width or height are neither drawn nor
					// queued.
					if (block.BoundRect.Width > 0f && block.BoundRect.Height > 0f)
					{
						if (Layout.IsObjectFloating(block))
						{
							arrayList.Add(block);
						}
						else
						{
							block.Draw(device, measurementsContext);
						}
					}
				}
				foreach (object item in arrayList)
				{
					((ChartArea2)item).Draw(device, measurementsContext);
				}
			}
			if (Border != null)
			{
				Border.Draw(device, measurementsContext);
			}
		}

		/// <summary>
		/// The border receives the full rect first. RecalcBoundRect then adjusts rc in place, and
		/// the backdrop, this block and the layout all receive that adjusted rect. Reordering these
		/// calls would change the area each of them gets.
		/// </summary>
		public override void SetBoundRect(ChartPlane device, RectangleF rc)
		{
			if (Border != null)
			{
				Border.SetBoundRect(device, rc);
				Border.RecalcBoundRect(ref rc, true);
			}
			if (Backdrop != null)
			{
				Backdrop.SetBoundRect(device, rc);
			}
			base.SetBoundRect(device, rc);
			if (Layout != null)
			{
				Layout.RecalcLayout(device, rc);
			}
		}

		/// <summary>
		/// The default size is floored, widened to the layout's minimum, and then passed through
		/// the border so minSize includes it. A default of 10.7x10.2 becomes 10x10, and a layout
		/// minimum of 40x8 raises that to 40x10 before the border is added.
		/// </summary>
		public override void Prepare(ChartPlane device)
		{
			SizeF size = GetDefaultSize(device);
			double width = Math.Floor(size.Width);
			size.Width = (float)width;
			double height = Math.Floor(size.Height);
			size.Height = (float)height;
			if (Layout != null)
			{
				// Layout.Prepare must run before MinSize is read so that the minimum reflects the
				// current children.
				Layout.Prepare(device);
				SizeF layoutMinSize = Layout.MinSize;
				size.Width = Math.Max(size.Width, layoutMinSize.Width);
				size.Height = Math.Max(size.Height, layoutMinSize.Height);
			}
			if (Border != null)
			{
				RectangleF rc = new RectangleF(new PointF(0f, 0f), size);
				Border.RecalcBoundRect(ref rc, false);
				size = rc.Size;
			}
			minSize = size;
		}

		/// <summary>
		/// The base size is 10x10; subclasses override it to report their own content size.
		/// </summary>
		protected virtual SizeF GetDefaultSize(ChartPlane device)
		{
			return new SizeF(10f, 10f);
		}

		/// <summary>
		/// Without a layout the block reports no elasticity.
		/// </summary>
		public virtual float VerticalElasticity
		{
			get
			{
				if (layout != null)
				{
					return layout.VerticalElasticity;
				}
				return 0f;
			}
		}

		public virtual float HorizontalElasticity
		{
			get
			{
				if (layout != null)
				{
					return layout.HorizontalElasticity;
				}
				return 0f;
			}
		}

		public virtual SizeF MinSize
		{
			get
			{
				return minSize;
			}
		}
	}
	/// <summary>
	/// A filler block that takes no minimum space and stretches equally in both directions; its
	/// default elasticity is 1.
	/// </summary>
	internal sealed class ElasticSpacer : ChartBlock
	{
		private float verticalElasticity;

		private float horizontalElasticity;

		public override float VerticalElasticity
		{
			get
			{
				return verticalElasticity;
			}
		}

		public override float HorizontalElasticity
		{
			get
			{
				return horizontalElasticity;
			}
		}

		public override SizeF MinSize
		{
			get
			{
				return Size.Empty;
			}
		}

		public ElasticSpacer()
			: this(1f)
		{
		}

		public ElasticSpacer(float elasticity)
		{
			verticalElasticity = (horizontalElasticity = elasticity);
		}
	}
	/// <summary>
	/// An axis whose ticks follow the renderer's TickSteps. Only positive steps are used, and for
	/// date data the tick labels are precomputed from BoundData.
	/// </summary>
	internal sealed class ValueAxis2 : DataAxis
	{
		private const double RangeMargin = 0.5;

		private ChartRenderer3 renderer;

		private double[] positiveTickSteps;

		private string[] tickLabels;

		public ChartRenderer3 Renderer
		{
			get
			{
				return renderer;
			}
			set
			{
				renderer = value;
			}
		}

		/// <summary>
		/// Calls Renderer.PrepareData when TickSteps is not yet available. Renderer must be set
		/// before this is read, and the result can still be null.
		/// </summary>
		private double[] AllTickSteps
		{
			get
			{
				if (Renderer.TickSteps == null)
				{
					Renderer.PrepareData();
				}
				return Renderer.TickSteps;
			}
		}

		/// <summary>
		/// Keeps only steps above the tiny threshold, so zero and negative steps are dropped: {0,
		/// 2, -1, 3} becomes {2, 3}. The result is cached once built; if AllTickSteps is null, an
		/// empty array is stored instead.
		/// </summary>
		private double[] PositiveTickSteps
		{
			get
			{
				if (AllTickSteps == null)
				{
					positiveTickSteps = new double[0];
				}
				if (positiveTickSteps == null)
				{
					List<double> list = new List<double>();
					for (int i = 0; i < AllTickSteps.Length; i++)
					{
						double num = AllTickSteps[i];
						double num2 = 4.94065645841247E-324;
						if (num > num2)
						{
							list.Add(AllTickSteps[i]);
						}
					}
					positiveTickSteps = new double[list.Count];
					list.CopyTo(positiveTickSteps);
				}
				return positiveTickSteps;
			}
		}

		/// <summary>
		/// For each positive step at index i, formats BoundData[i] as an OLE Automation date. With
		/// steps {0, 2, 3}, the labels come from BoundData[1] and BoundData[2] and are stored at
		/// positions 0 and 1, which lines them up with PositiveTickSteps.
		/// </summary>
		private string[] TickLabels
		{
			get
			{
				if (AllTickSteps == null)
				{
					tickLabels = new string[0];
				}
				if (tickLabels == null)
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < AllTickSteps.Length; i++)
					{
						double num = AllTickSteps[i];
						double num2 = 4.94065645841247E-324;
						if (num > num2)
						{
							DateTime dateTime = DateTime.FromOADate(BoundData[i]);
							arrayList.Add(FormatValue(dateTime, LabelFormat));
						}
					}
					tickLabels = new string[PositiveTickSteps.Length];
					arrayList.CopyTo(tickLabels);
				}
				return tickLabels;
			}
		}

		public ValueAxis2(ChartArea2 parent, GrapeCity.QuaveRen.Rendering.Components.Chart.Items.AxisDirection axisDirection, SeriesValues boundAxisData)
			: base(parent, axisDirection, boundAxisData)
		{
		}

		public override void Prepare(ChartPlane device)
		{
			// Clears the label cache so it is rebuilt with the current data and format.
			tickLabels = null;
			base.Prepare(device);
		}

		/// <summary>
		/// The minimum is the floored data minimum, and the maximum is that plus the sum of the
		/// positive steps; the base maximum is discarded. For a data minimum of 3.7 and steps {2,
		/// 3}, min is 3 and max is 8.
		/// </summary>
		public override void CalcMinMaxValue(out double min, out double max)
		{
			base.CalcMinMaxValue(out min, out max);
			double num = Math.Floor(min);
			min = num;
			max = min;
			for (int i = 0; i < PositiveTickSteps.Length; i++)
			{
				max += PositiveTickSteps[i];
			}
		}

		/// <summary>
		/// Clears the Min and Max auto-scale flags so the fixed range is not recomputed later. The
		/// margin widens each end by 0.5, so 0..10 becomes -0.5..10.5, and TickOffset becomes 0.5.
		/// </summary>
		public void AdjustRange(double min, double max, bool margin)
		{
			AutoScale &= ~AutoScaleType.Min;
			AutoScale &= ~AutoScaleType.Max;
			ActualMin = min;
			ActualMax = max;
			if (margin)
			{
				ActualMin -= 0.5;
				ActualMax += 0.5;
			}
			TickOffset = 0.0 - ActualMin;
		}

		/// <summary>
		/// The major step is 1 when Optimal is requested or there is no major tick; otherwise the
		/// current step is kept. The minor step is a fifth of it, for example 1 gives 0.2. Each
		/// step is written only when its auto-scale flag is set.
		/// </summary>
		public void ApplyAutoScale(double min, double max, AutoScaleType autoScale)
		{
			double num;
			if ((autoScale & AutoScaleType.Optimal) != 0 || MajorTick == null)
			{
				num = 1.0;
			}
			else
			{
				num = MajorTick.Step;
			}
			int num2 = 5;
			if (MajorTick != null && (autoScale & AutoScaleType.MajorTick) != 0)
			{
				MajorTick.Step = num;
			}
			if (MinorTick != null && (autoScale & AutoScaleType.MinorTick) != 0)
			{
				MinorTick.Step = num / (double)num2;
			}
			ActualMin = min;
			ActualMax = max;
		}

		protected override string FormatTickLabel(int tickNumber, double tickValue)
		{
			if (BoundData != null && BoundData.IsDateTime)
			{
				// For date data a tick outside the precomputed label list gets an empty label.
				if (tickNumber >= 0 && tickNumber < TickLabels.Length)
				{
					return TickLabels[tickNumber];
				}
				return string.Empty;
			}
			return base.FormatTickLabel(tickNumber, tickValue);
		}

		/// <summary>
		/// Uses the per-index positive step when there is one, and otherwise the major tick step.
		/// The step is negated on a reversed axis: with Min 10 and Max 0, a step of 2 becomes -2.
		/// </summary>
		internal override double GetTickStep(int tickIndex, double tickStep)
		{
			double num;
			if (tickIndex >= 0 && tickIndex < PositiveTickSteps.Length)
			{
				num = PositiveTickSteps[tickIndex];
			}
			else
			{
				num = majorTickStore.Step;
			}
			if (Min > Max)
			{
				num = 0.0 - num;
			}
			return num;
		}
	}
	/// <summary>
	/// An axis scaled by the bound series values. It caches the point count and the cell width, and
	/// Prepare resets both caches.
	/// </summary>
	internal class DataAxis : ValueAxisScale
	{
		private SeriesValues boundData;

		private float cachedCellWidth = float.NaN;

		private int cachedPointCount = -1;

		public SeriesValues BoundData
		{
			get
			{
				return boundData;
			}
		}

		public DataAxis(ChartArea2 parent, GrapeCity.QuaveRen.Rendering.Components.Chart.Items.AxisDirection axisDirection, SeriesValues boundAxisData)
			: base(parent, axisDirection)
		{
			boundData = boundAxisData;
		}

		public virtual void CalcMinMaxValue(out double min, out double max)
		{
			new SeriesDataAdapter(BoundData).GetMinMax(out min, out max);
		}

		public override void Prepare(ChartPlane device)
		{
			base.Prepare(device);
			cachedCellWidth = float.NaN;
			cachedPointCount = -1;
		}

		protected override string FormatTickLabel(int tickNumber, double tickValue)
		{
			if (boundData != null && boundData.IsDateTime)
			{
				DateTime value = DateTime.FromOADate(tickValue);
				return FormatValue(value, LabelFormat);
			}
			return base.FormatTickLabel(tickNumber, tickValue);
		}

		/// <summary>
		/// Counts every value at or below Max anywhere in the data, caches that count until the
		/// next Prepare, and reports the range as starting at index 0.
		/// </summary>
		public override void GetPointsRange(out int startPointIndex, out int pointCount)
		{
			if (cachedPointCount < 0)
			{
				cachedPointCount = 0;
				for (int i = 0; i < boundData.Count; i++)
				{
					double num = boundData[i];
					if (num <= Max)
					{
						cachedPointCount++;
					}
				}
			}
			startPointIndex = 0;
			pointCount = cachedPointCount;
		}

		/// <summary>
		/// The smallest world distance between consecutive non-empty points at or above ActualMin.
		/// For positions 10, 30 and 35 it is 5. float.MaxValue acts as a sentinel and becomes 0
		/// when fewer than two points qualify.
		/// </summary>
		public override float CellWidth
		{
			get
			{
				if (float.IsNaN(cachedCellWidth))
				{
					cachedCellWidth = float.MaxValue;
					GetPointsRange(out var startPointIndex, out var pointCount);
					float num = float.NaN;
					for (int i = 0; i < pointCount; i++, startPointIndex++)
					{
						if (boundData.IsEmpty(startPointIndex))
						{
							continue;
						}
						double value = boundData[startPointIndex];
						if (!(value < ActualMin))
						{
							float num2 = ToWorldFromValue(value);
							if (!float.IsNaN(num))
							{
								cachedCellWidth = Math.Min(cachedCellWidth, Math.Abs(num - num2));
							}
							num = num2;
						}
					}
					if (cachedCellWidth == float.MaxValue)
					{
						cachedCellWidth = 0f;
					}
				}
				return cachedCellWidth;
			}
		}

		/// <summary>
		/// Centers a cell of CellWidth on the point's world position, so a position of 50 with a
		/// width of 20 gives 40..60. Empty points and points outside the range get 0..0.
		/// </summary>
		public override void GetPointBounds(int pointIndex, out float startX, out float endX)
		{
			GetPointsRange(out var startPointIndex, out var pointCount);
			if (startPointIndex <= pointIndex && pointIndex - startPointIndex < pointCount && !boundData.IsEmpty(pointIndex))
			{
				double value = boundData[pointIndex];
				startX = ToWorldFromValue(value) - CellWidth / 2f;
				endX = startX + CellWidth;
				return;
			}
			startX = (endX = 0f);
		}
	}
	/// <summary>
	/// Base legend settings for a series. Clone is a shallow MemberwiseClone, so reference-typed
	/// members are shared between the copies.
	/// </summary>
	internal class SeriesStyle2
	{
		private string legendText = string.Empty;

		private bool displayInLegend = true;

		public string LegendText
		{
			get
			{
				return legendText;
			}
			set
			{
				if (value == null)
				{
					// A null value is stored as an empty string, so the getter never returns null.
					value = string.Empty;
				}
				legendText = value;
			}
		}

		public bool DisplayInLegend
		{
			get
			{
				return displayInLegend;
			}
			set
			{
				displayInLegend = value;
			}
		}

		public virtual SeriesStyle2 Clone()
		{
			return MemberwiseClone() as SeriesStyle2;
		}

		/// <summary>
		/// Both colors default to transparent; subclasses replace only the colors their settings
		/// provide.
		/// </summary>
		public virtual void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			backgroundColor = Color.Transparent;
			borderColor = Color.Transparent;
		}
	}
	internal class ShapeSeriesStyle : SeriesStyle2
	{
		private StrokeStyle line;

		private BackdropElement backdrop;

		public StrokeStyle Line
		{
			get
			{
				return line;
			}
			set
			{
				line = value;
			}
		}

		/// <summary>
		/// Reads and writes the same field as Line, so setting either one changes both.
		/// </summary>
		public StrokeStyle BorderLine
		{
			get
			{
				return line;
			}
			set
			{
				line = value;
			}
		}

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

		public ShapeSeriesStyle()
		{
		}

		/// <summary>
		/// Copies only the Line and Backdrop references; the legend settings keep their defaults.
		/// </summary>
		public ShapeSeriesStyle(ShapeSeriesStyle style)
		{
			if (style != null)
			{
				Line = style.Line;
				Backdrop = style.Backdrop;
			}
		}

		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
			if (Backdrop != null)
			{
				backgroundColor = Backdrop.GraphicsBackdrop.Color;
			}
			if (Line != null)
			{
				borderColor = Line.Color;
			}
		}
	}
	internal class ErrorBarStyle : ShapeSeriesStyle
	{
		private float thickness = 1f;

		private float width = 10f;

		private BackdropElement lineBackdrop;

		public BackdropElement LineBackdrop
		{
			get
			{
				return lineBackdrop;
			}
			set
			{
				lineBackdrop = value;
			}
		}

		public float Thickness
		{
			get
			{
				return thickness;
			}
			set
			{
				// Negative thickness is stored as 0.
				thickness = Math.Max(0f, value);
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
				width = Math.Max(0f, value);
			}
		}
	}
	internal class CandlestickStyle : SeriesStyle2
	{
		private StrokeStyle wickLine;

		private StrokeStyle bodyBorder;

		private BackdropElement bodyUpswingBk;

		private BackdropElement bodyDownswingBk;

		private float bodyWidth;

		public StrokeStyle WickLine
		{
			get
			{
				return wickLine;
			}
			set
			{
				wickLine = value;
			}
		}

		public BackdropElement BodyUpswingBk
		{
			get
			{
				return bodyUpswingBk;
			}
			set
			{
				bodyUpswingBk = value;
			}
		}

		public BackdropElement BodyDownswingBk
		{
			get
			{
				return bodyDownswingBk;
			}
			set
			{
				bodyDownswingBk = value;
			}
		}

		public StrokeStyle BodyBorder
		{
			get
			{
				return bodyBorder;
			}
			set
			{
				bodyBorder = value;
			}
		}

		public float BodyWidth
		{
			get
			{
				return bodyWidth;
			}
			set
			{
				bodyWidth = value;
			}
		}

		/// <summary>
		/// The wick color fills the marker and the body border color outlines it.
		/// </summary>
		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
			if (WickLine != null)
			{
				backgroundColor = WickLine.Color;
			}
			if (BodyBorder != null)
			{
				borderColor = BodyBorder.Color;
			}
		}
	}
	internal class OhlcStyle : SeriesStyle2
	{
		private StrokeStyle hiloLine;

		private StrokeStyle openLine;

		private StrokeStyle closeLine;

		private float tickLen;

		public StrokeStyle HiloLine
		{
			get
			{
				return hiloLine;
			}
			set
			{
				hiloLine = value;
			}
		}

		public StrokeStyle OpenLine
		{
			get
			{
				return openLine;
			}
			set
			{
				openLine = value;
			}
		}

		public StrokeStyle CloseLine
		{
			get
			{
				return closeLine;
			}
			set
			{
				closeLine = value;
			}
		}

		public float TickLen
		{
			get
			{
				return tickLen;
			}
			set
			{
				tickLen = value;
			}
		}

		public override void GetDefaultMarkerStyle(out Color backgroundColor, out Color borderColor)
		{
			base.GetDefaultMarkerStyle(out backgroundColor, out borderColor);
			// Only the fill comes from the high-low line; the border stays transparent.
			if (hiloLine != null)
			{
				backgroundColor = hiloLine.Color;
			}
		}
	}
	internal sealed class BarSeriesStyle : ShapeSeriesStyle
	{
		private GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle barType;

		private int vertexNumber = 3;

		private int barTopPer = 100;

		private float rotationAngle;

		private float depthPct = 100f;

		public GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle BarType
		{
			get
			{
				return barType;
			}
			set
			{
				barType = value;
				// Choosing Cone forces the top size to 0%; changing BarType to anything else
				// leaves BarTopPer as it is.
				if (barType == GrapeCity.QuaveRen.Rendering.Components.Chart.Items.BarStyle.Cone)
				{
					BarTopPer = 0;
				}
			}
		}

		public int VertexNumber
		{
			get
			{
				return vertexNumber;
			}
			set
			{
				// The vertex count is clamped to 3..20. The rotation angle is then clamped again
				// because its limit depends on that count.
				if (value > 20)
				{
					value = 20;
				}
				else if (value < 3)
				{
					value = 3;
				}
				vertexNumber = value;
				rotationAngle = ClampRotationAngle(rotationAngle, value);
			}
		}

		public int BarTopPer
		{
			get
			{
				return barTopPer;
			}
			set
			{
				if (value > 100)
				{
					value = 100;
				}
				else if (value < 0)
				{
					value = 0;
				}
				barTopPer = value;
			}
		}

		public float RotationAngle
		{
			get
			{
				return rotationAngle;
			}
			set
			{
				rotationAngle = ClampRotationAngle(value, vertexNumber);
			}
		}

		public float DepthPct
		{
			get
			{
				return depthPct;
			}
			set
			{
				// Depth is clamped to 0..1000.
				depthPct = Math.Min(Math.Max(0f, value), 1000f);
			}
		}

		/// <summary>
		/// Limits the angle so that angle times the vertex count stays within ±180. With 4
		/// vertices, 60 becomes 45.
		/// </summary>
		private float ClampRotationAngle(float angle, int vertNum)
		{
			if (vertNum < 3)
			{
				vertNum = 3;
			}
			if (angle * (float)vertNum > 180f)
			{
				angle = 180f / (float)vertNum;
			}
			else if (angle * (float)vertNum < -180f)
			{
				angle = -180f / (float)vertNum;
			}
			return angle;
		}
	}
	internal sealed class PieSeriesStyle : ShapeSeriesStyle
	{
		private float explodeFactor;

		private bool outsideLabels = true;

		private float startAngle;

		private float holeSize;

		public float HoleSize
		{
			get
			{
				return holeSize;
			}
			set
			{
				// Clamped to 0..1.
				holeSize = Math.Max(0f, Math.Min(1f, value));
			}
		}

		public float ExplodeFactor
		{
			get
			{
				return explodeFactor;
			}
			set
			{
				explodeFactor = Math.Max(0f, Math.Min(1f, value));
			}
		}

		public bool OutsideLabels
		{
			get
			{
				return outsideLabels;
			}
			set
			{
				outsideLabels = value;
			}
		}

		public float StartAngle
		{
			get
			{
				return startAngle;
			}
			set
			{
				// IEEERemainder wraps the angle into -π..π: 4 becomes 4 - 2π ≈ -2.283.
				startAngle = (float)Math.IEEERemainder(value, Math.PI * 2.0);
			}
		}
	}
	internal sealed class BubbleSeriesStyle : ShapeSeriesStyle
	{
		private LegendMarker.MarkerType bubbleShape = LegendMarker.MarkerType.Circle;

		private float maxBubbleSizeFactor = 0.25f;

		private double maxValue = double.NaN;

		private double minValue;

		public LegendMarker.MarkerType BubbleShape
		{
			get
			{
				return bubbleShape;
			}
			set
			{
				bubbleShape = value;
			}
		}

		public float MaxBubbleSizeFactor
		{
			get
			{
				return maxBubbleSizeFactor;
			}
			set
			{
				// Clamped to 0..1; the default is 0.25.
				maxBubbleSizeFactor = Math.Max(0f, Math.Min(1f, value));
			}
		}

		public double MaxValue
		{
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value;
			}
		}

		public double MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				minValue = value;
			}
		}

		public BubbleSeriesStyle()
		{
		}

		/// <summary>
		/// The base constructor copies the line and backdrop from seriesStyle, which may be null;
		/// the shape is then set from the argument.
		/// </summary>
		public BubbleSeriesStyle(ShapeSeriesStyle seriesStyle, LegendMarker.MarkerType bubbleShape)
			: base(seriesStyle)
		{
			BubbleShape = bubbleShape;
		}
	}
}
