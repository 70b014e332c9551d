/*
 * Lays out and draws a chart plot area as a projected 3D box. It works with five axes (a category
 * X axis plus numeric X, Y, second Y and Z axes) and three axis-pair bindings. PrepareRender sizes
 * every axis against a fixed nominal length and derives axis ranges from the visible series
 * layers. DrawContent then fits the box into the padded content rectangle, repeats axis sizing
 * until the box settles, and draws the bindings, the sorted series layers, the axes and any post
 * renderers in a set order. The axis and binding setters keep the bindings' fjo, fjp, fjq and fjr
 * slots matched to the current axes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Data;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Each axis setter and each binding setter re-pushes the current axes into the affected
	/// bindings, so swapping an axis through its property keeps all three bindings consistent.
	/// </summary>
	internal sealed class PlotAreaLayout : ChartElement2
	{
		private const float HeightRatioLimit = 20f;
		private const float MinPlotAreaSize = 10f;

		/// <summary>
		/// Drives the box depth: CalculateLayout uses min(width, height) times this ratio, or zero
		/// depth when Projection is Digital. With a 400 by 300 box the depth is 120.
		/// </summary>
		private float barWidthRatio = (float)0.4;

		/// <summary>
		/// ApplyViewSettings copies this into renderer.Scale, and viewScaleY into renderer.Tilt.
		/// </summary>
		private float viewScaleX;

		private float viewScaleY;

		/// <summary>
		/// ApplyViewSettings copies this into renderer.Depth.
		/// </summary>
		private float barGapRatio = (float)0.5;

		/// <summary>
		/// ApplyViewSettings copies nearGap into renderer.Rotation and farGap into
		/// renderer.Perspective.
		/// </summary>
		private float nearGap = (float)0.1;

		private float farGap = (float)0.2;

		private ProjectionType projection;

		/// <summary>
		/// xyBinding holds the category axis and first Y axis in fjo/fjp, with firstXAxis in fjq
		/// and secondYAxis in fjr.
		/// </summary>
		private AxisBinding xyBinding;

		/// <summary>
		/// yzBinding holds first Y and Z in fjo/fjp and secondYAxis in fjq.
		/// </summary>
		private AxisBinding yzBinding;

		/// <summary>
		/// zxBinding holds Z and the category axis in fjo/fjp and firstXAxis in fjr.
		/// </summary>
		private AxisBinding zxBinding;

		/// <summary>
		/// Created as an AxisLabelLayout, so CalculateAxisRanges sizes it by point counts rather
		/// than data values.
		/// </summary>
		private AxisBase2 xCategoryAxis;

		private AxisBase2 firstYAxis;

		private AxisBase2 zAxis;

		private AxisBase2 firstXAxis;

		private AxisBase2 secondYAxis;

		private SeriesLayerCollection seriesList;

		private LayoutStyle style;

		/// <summary>
		/// DrawContent subtracts this padding from cip to get the plot rectangle, and resets the
		/// clip to the full cip after the series when any padding is set.
		/// </summary>
		public Padding PlotPadding
		{
			get
			{
				return plotPadding;
			}
			set
			{
				plotPadding = value;
			}
		}

		/// <summary>
		/// Swaps which plot box dimension, width or height, feeds the horizontal and vertical axes,
		/// and is passed to renderer.Mirrored.
		/// </summary>
		public bool IsVertical
		{
			get
			{
				return isVertical;
			}
			set
			{
				isVertical = value;
			}
		}

		public SeriesLayerCollection SeriesList
		{
			get
			{
				return seriesList;
			}
		}

		public ProjectionType Projection
		{
			get
			{
				return projection;
			}
			set
			{
				projection = value;
			}
		}

		public float ViewScaleX
		{
			get
			{
				return viewScaleX;
			}
			set
			{
				viewScaleX = value;
			}
		}

		public float ViewScaleY
		{
			get
			{
				return viewScaleY;
			}
			set
			{
				viewScaleY = value;
			}
		}

		public float NearGap
		{
			get
			{
				return nearGap;
			}
			set
			{
				nearGap = value;
			}
		}

		public float FarGap
		{
			get
			{
				return farGap;
			}
			set
			{
				farGap = value;
			}
		}

		public float BarGapRatio
		{
			get
			{
				return barGapRatio;
			}
			set
			{
				barGapRatio = value;
			}
		}

		public float BarWidthRatio
		{
			get
			{
				return barWidthRatio;
			}
			set
			{
				barWidthRatio = value;
			}
		}

		public AxisBase2 XCategoryAxis
		{
			get
			{
				return xCategoryAxis;
			}
			set
			{
				xCategoryAxis = value;
				// Both bindings that contain the category axis are refreshed: xyBinding as its
				// first member and zxBinding as its second.
				AssignAxes(xyBinding, xCategoryAxis, firstYAxis);
				AssignAxes(ZXBinding, zAxis, xCategoryAxis);
			}
		}

		public AxisBase2 FirstYAxis
		{
			get
			{
				return firstYAxis;
			}
			set
			{
				firstYAxis = value;
				AssignAxes(xyBinding, xCategoryAxis, firstYAxis);
				AssignAxes(yzBinding, firstYAxis, zAxis);
			}
		}

		public AxisBase2 FirstXAxis
		{
			get
			{
				return firstXAxis;
			}
			set
			{
				firstXAxis = value;
				// These two slots are written without a null check, so both bindings must already
				// exist, which the constructor ensures.
				if (xyBinding.fjq != firstXAxis)
				{
					xyBinding.fjq = firstXAxis;
				}
				if (ZXBinding.fjr != firstXAxis)
				{
					ZXBinding.fjr = firstXAxis;
				}
			}
		}

		public AxisBase2 SecondYAxis
		{
			get
			{
				return secondYAxis;
			}
			set
			{
				secondYAxis = value;
				// The second Y axis fills xyBinding's fjr and yzBinding's fjq slots.
				if (xyBinding.fjr != secondYAxis)
				{
					xyBinding.fjr = secondYAxis;
				}
				if (yzBinding.fjq != secondYAxis)
				{
					yzBinding.fjq = secondYAxis;
				}
			}
		}

		public AxisBase2 ZAxis
		{
			get
			{
				return zAxis;
			}
			set
			{
				zAxis = value;
				// Z is the first member of zxBinding and the second member of yzBinding.
				AssignAxes(ZXBinding, zAxis, xCategoryAxis);
				AssignAxes(yzBinding, firstYAxis, zAxis);
			}
		}

		public bool SkipLayout
		{
			get
			{
				return skipLayout;
			}
			set
			{
				skipLayout = value;
			}
		}

		public bool UseOuterBounds
		{
			get
			{
				return useOuterBounds;
			}
			set
			{
				useOuterBounds = value;
			}
		}

		/// <summary>
		/// A null binding is ignored. Each slot is written only when its current axis differs from
		/// the new one.
		/// </summary>
		private void AssignAxes(AxisBinding binding, AxisBase2 first, AxisBase2 second)
		{
			if (binding != null)
			{
				if (binding.fjo != first)
				{
					binding.fjo = first;
				}
				if (binding.fjp != second)
				{
					binding.fjp = second;
				}
			}
		}

		public AxisBinding XYBinding
		{
			get
			{
				return xyBinding;
			}
			set
			{
				// A replacement binding receives all four current axes, so it stays consistent
				// with the layout however it was built.
				xyBinding = value;
				AssignAxes(xyBinding, XCategoryAxis, FirstYAxis);
				if (xyBinding != null && xyBinding.fjr != SecondYAxis)
				{
					xyBinding.fjr = SecondYAxis;
				}
				if (xyBinding != null && xyBinding.fjq != FirstXAxis)
				{
					xyBinding.fjq = FirstXAxis;
				}
			}
		}

		public AxisBinding YZBinding
		{
			get
			{
				return yzBinding;
			}
			set
			{
				yzBinding = value;
				AssignAxes(yzBinding, FirstYAxis, ZAxis);
				if (yzBinding != null && yzBinding.fjq != SecondYAxis)
				{
					yzBinding.fjq = SecondYAxis;
				}
			}
		}

		public AxisBinding ZXBinding
		{
			get
			{
				return zxBinding;
			}
			set
			{
				zxBinding = value;
				AssignAxes(zxBinding, ZAxis, XCategoryAxis);
				if (zxBinding != null && zxBinding.fjr != FirstXAxis)
				{
					zxBinding.fjr = FirstXAxis;
				}
			}
		}

		public Line OuterFrame
		{
			get
			{
				return outerFrame;
			}
			set
			{
				outerFrame = value;
			}
		}

		public LayoutStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
			}
		}

		public float ItemSpacing
		{
			get
			{
				return itemSpacing;
			}
			set
			{
				itemSpacing = value;
			}
		}

		public bool ShowGridLines
		{
			get
			{
				return showGridLines;
			}
			set
			{
				showGridLines = value;
			}
		}

		public Vector3 Scale3D
		{
			get
			{
				return scale3D;
			}
			set
			{
				scale3D = value;
			}
		}

		/// <summary>
		/// The axes are created before the bindings so the binding setters push non-null axes into
		/// every slot.
		/// </summary>
		public PlotAreaLayout(IFormatProvider formatProvider)
		{
			seriesList = new SeriesLayerCollection(this);
			xCategoryAxis = new AxisLabelLayout(this, AxisDirection.X, formatProvider);
			firstXAxis = new LogarithmicAxisScale(this, AxisDirection.X, formatProvider);
			firstYAxis = new LogarithmicAxisScale(this, AxisDirection.Y, formatProvider);
			secondYAxis = new LogarithmicAxisScale(this, AxisDirection.Y, formatProvider);
			zAxis = new LogarithmicAxisScale(this, AxisDirection.Z, formatProvider);
			XYBinding = new AxisBinding(XCategoryAxis, FirstYAxis);
			YZBinding = new AxisBinding(FirstYAxis, ZAxis);
			ZXBinding = new AxisBinding(ZAxis, XCategoryAxis);
			// Both secondary axes start with cio false. ApplyAxisMargins skips any axis whose cio
			// is false, so they reserve no margin until it is turned on.
			firstXAxis.cio = (secondYAxis.cio = false);
			style = new LayoutStyle();
		}

		/// <summary>
		/// Recomputes only the axis ranges. No layout or drawing is redone.
		/// </summary>
		public void Refresh()
		{
			CalculateAxisRanges();
		}

		public override void PrepareRender(ChartRendererBase renderer)
		{
			// The scope restores the renderer settings changed below, so this nominal setup does
			// not leak into later drawing.
			using (new ChartRendererBase.StateScope(renderer))
			{
				ApplyViewSettings(renderer);
				// A nominal 100-unit box and viewport, with axes positioned over 0 to 1000, let
				// the axes prepare before the real plot size is known.
				renderer.BarArea = new Bar(100, 100, 100);
				renderer.Viewport = new Rectangle(0, 0, 100, 100);
				// Tick extent comes from the neighbouring binding's fjs only when that binding's
				// cio is set. Otherwise it is zero.
				xCategoryAxis.TickExtent = (zxBinding.cio ? zxBinding.fjs : 0f);
				firstYAxis.TickExtent = (yzBinding.cio ? yzBinding.fjs : 0f);
				zAxis.SetPosition(0f, 1000f);
				xCategoryAxis.SetPosition(0f, 1000f);
				firstYAxis.SetPosition(0f, 1000f);
				firstXAxis.SetPosition(0f, 1000f);
				secondYAxis.SetPosition(0f, 1000f);
				// Ranges must be computed after positioning and before the can flags below,
				// because those flags read each cross axis's Minimum and Maximum.
				CalculateAxisRanges();
				// can is set when the category axis's CustomInterval lies inside the first Y range
				// and is not its minimum. With Y over 0 to 10, a CustomInterval of 5 gives true
				// and 0 gives false.
				xCategoryAxis.can = ((!double.IsNaN(xCategoryAxis.CustomInterval) && ChartUtilities.IsInRange(xCategoryAxis.CustomInterval, firstYAxis.Minimum, firstYAxis.Maximum)) ? (xCategoryAxis.CustomInterval != firstYAxis.Minimum) : false);
				firstYAxis.can = ((!double.IsNaN(firstYAxis.CustomInterval) && ChartUtilities.IsInRange(firstYAxis.CustomInterval, xCategoryAxis.Minimum, xCategoryAxis.Maximum)) ? (firstYAxis.CustomInterval != xCategoryAxis.Minimum) : false);
				// IsBetween accepts reversed bounds and includes both ends. For the second Y axis
				// the firstXAxis maximum is excluded instead of the minimum.
				firstXAxis.can = (!double.IsNaN(firstXAxis.CustomInterval) && IsBetween(firstXAxis.CustomInterval, secondYAxis.Minimum, secondYAxis.Maximum));
				secondYAxis.can = ((!double.IsNaN(secondYAxis.CustomInterval) && IsBetween(secondYAxis.CustomInterval, firstXAxis.Minimum, firstXAxis.Maximum)) ? (secondYAxis.CustomInterval != firstXAxis.Maximum) : false);
				firstXAxis.AnchorFlipEnabled = (secondYAxis.AnchorFlipEnabled = true);
				xCategoryAxis.PrepareRender(renderer);
				firstXAxis.PrepareRender(renderer);
				firstYAxis.PrepareRender(renderer);
				secondYAxis.PrepareRender(renderer);
				zAxis.PrepareRender(renderer);
				xyBinding.PrepareRender(renderer);
				yzBinding.PrepareRender(renderer);
				zxBinding.PrepareRender(renderer);
				// Style elements prepare after every axis and binding, so they see the axes'
				// prepared state.
				IEnumerator enumerator = style.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						IPlotElement element = (IPlotElement)enumerator.Current;
						element.PrepareRender(renderer);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			// Runs after the scope has restored the renderer settings.
			base.PrepareRender(renderer);
		}

		/// <summary>
		/// Inclusive test that ignores bound order: IsBetween(3, 5, 1) is true.
		/// </summary>
		private bool IsBetween(double value, double bound1, double bound2)
		{
			return Math.Min(bound1, bound2) <= value && value <= Math.Max(bound1, bound2);
		}

		/// <summary>
		/// The same mapping is applied in PrepareRender and in DrawContent, so projection during
		/// preparation and drawing use identical settings.
		/// </summary>
		private void ApplyViewSettings(ChartRendererBase renderer)
		{
			renderer.Scale = ViewScaleX;
			renderer.Tilt = ViewScaleY;
			renderer.Rotation = nearGap;
			renderer.Perspective = farGap;
			renderer.Depth = BarGapRatio;
			renderer.Projection = projection;
			renderer.Opacity = itemSpacing;
			renderer.Smoothing = showGridLines;
			renderer.Direction2 = scale3D;
			renderer.Mirrored = isVertical;
		}

		/// <summary>
		/// Views holds each distinct series view that feeds one axis. Layers maps a view's index in
		/// Views to the layer that supplied it, and a later layer overwrites an earlier one for a
		/// shared view.
		/// </summary>
		private class AxisData
		{
			public SeriesCollection2 Views = new SeriesCollection2();

			public Hashtable Layers = new Hashtable();
		}

		private bool showGridLines = true;

		/// <summary>
		/// Passed to renderer.Direction2 by ApplyViewSettings.
		/// </summary>
		private Vector3 scale3D = new Vector3(1f, -1f, 100f);

		/// <summary>
		/// CalculateLayout writes plotBar and plotBounds. DrawContent and DrawAxis read them for
		/// axis lengths, offsets and the viewport.
		/// </summary>
		private Bar plotBar = Bar.Empty;

		private RectangleF plotBounds = RectangleF.Empty;

		/// <summary>
		/// Copied into renderer.Opacity, and showGridLines into renderer.Smoothing.
		/// </summary>
		private float itemSpacing;

		/// <summary>
		/// When set, ApplyAxisMargins reserves nothing and no bindings or axes are drawn.
		/// </summary>
		private bool skipLayout;

		private bool useOuterBounds;

		private bool isVertical;

		private Padding plotPadding;

		private Line outerFrame;

		/// <summary>
		/// Fills axisTable with an AxisData per auto-scaled axis. Each visible layer contributes
		/// views to its primary axis using the renderer's SeriesIndexes.Min indexes and to its
		/// secondary axis using SeriesIndexes.Max.
		/// </summary>
		private void CollectSeriesViews(Hashtable axisTable)
		{
			IEnumerator enumerator = SeriesList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SeriesLayer layer = (SeriesLayer)enumerator.Current;
					// Hidden layers, and layers with neither axis auto-scaled, add nothing, so
					// their data never widens an axis range.
					if (!layer.Visible || (layer.PrimaryAxis.AutoScaleType == AutoScaleType.None && layer.SecondaryAxis.AutoScaleType == AutoScaleType.None))
					{
						continue;
					}
					ArrayList axes = new ArrayList(2);
					if (layer.PrimaryAxis.AutoScaleType != 0)
					{
						axes.Add(layer.PrimaryAxis);
					}
					if (layer.SecondaryAxis.AutoScaleType != 0)
					{
						axes.Add(layer.SecondaryAxis);
					}
					IEnumerator axisEnumerator = axes.GetEnumerator();
					try
					{
						while (axisEnumerator.MoveNext())
						{
							AxisBase2 axis = (AxisBase2)axisEnumerator.Current;
							SeriesIndexes seriesIndexes = (axis == layer.PrimaryAxis) ? SeriesIndexes.Min : SeriesIndexes.Max;
							if (!axisTable.Contains(axis))
							{
								axisTable.Add(axis, new AxisData());
							}
							AxisData data = axisTable[axis] as AxisData;
							IEnumerator seriesEnumerator = layer.Renderer.__n67659e1d72f97ccb643adc44().GetEnumerator();
							try
							{
								while (seriesEnumerator.MoveNext())
								{
									DataSeries series = (DataSeries)seriesEnumerator.Current;
									// Series with fewer fiu entries than the renderer's
									// SeriesIndexes.Count figure are skipped.
									if (series.fiu.Count < layer.Renderer.__n2fa326703d749e088a65a5fb(SeriesIndexes.Count))
									{
										continue;
									}
									int[] indexes = layer.Renderer.__na8ec8bc52940d9987f3039fc(seriesIndexes);
									// With no index list, only the category axis still takes part,
									// using index 0. Other axes skip the series.
									if (indexes == null)
									{
										if (!(axis is AxisLabelLayout))
										{
											continue;
										}
										indexes = new int[1];
									}
									int[] indexArray = indexes;
									foreach (int index in indexArray)
									{
										SeriesView view = series.fiu[index];
										// IndexOf removes duplicates, so a view shared by several
										// series is ranged once under the index of its first
										// addition.
										int position = data.Views.IndexOf(view);
										if (position < 0)
										{
											position = data.Views.Add(view);
										}
										data.Layers[position] = layer;
									}
								}
							}
							finally
							{
								IDisposable disposable = seriesEnumerator as IDisposable;
								if (disposable != null)
								{
									disposable.Dispose();
								}
							}
						}
					}
					finally
					{
						IDisposable disposable2 = axisEnumerator as IDisposable;
						if (disposable2 != null)
						{
							disposable2.Dispose();
						}
					}
				}
			}
			finally
			{
				IDisposable disposable3 = enumerator as IDisposable;
				if (disposable3 != null)
				{
					disposable3.Dispose();
				}
			}
		}

		/// <summary>
		/// Rounds a positive range to 1, 2, 5 or 10 times a power of ten and reports that leading
		/// factor in multiplier. Zero or negative ranges give 1 with multiplier 1.
		/// </summary>
		private double NiceNumber(double range, bool round, out int multiplier)
		{
			if (range <= 0.0)
			{
				multiplier = 1;
				return 1.0;
			}
			int exponent = (int)Math.Floor(Math.Log10(range));
			double fraction = range / Math.Pow(10.0, exponent);
			// Without round, the fraction moves up to the next step (2.3 becomes 5, so 23 gives
			// 50). With round, it goes to the nearest step (2.3 becomes 2, so 23 gives 20).
			double niceFraction = (!round) ? ((fraction <= 1.0) ? 1.0 : ((fraction <= 2.0) ? 2.0 : ((!(fraction <= 5.0)) ? 10.0 : 5.0))) : ((!(fraction < 1.5)) ? ((!(fraction < 3.0)) ? ((!(fraction < 7.0)) ? 10.0 : 5.0) : 2.0) : 1.0);
			multiplier = (int)niceFraction;
			return niceFraction * Math.Pow(10.0, exponent);
		}

		/// <summary>
		/// Picks a rounded tick step and snaps the axis bounds outward to it. With min 0, max 73
		/// and TickCount 5: range 100, step NiceNumber(25, true) = 20, major ticks 20, minor ticks
		/// 10, bounds 0 to 80.
		/// </summary>
		private void ApplySmartLabels(LogarithmicAxisScale axis, double min, double max)
		{
			int rangeMultiplier;
			int tickCount = axis.TickCount;
			double range = NiceNumber(max - min, false, out rangeMultiplier);
			int stepMultiplier;
			double step = NiceNumber(range / (double)(tickCount - 1), true, out stepMultiplier);
			if (axis.MajorTicks != null)
			{
				axis.MajorTicks.ezo = step;
			}
			if (axis.MinorTicks != null)
			{
				// The step's leading factor splits it into minor ticks: a step of 20 has factor 2,
				// giving minor ticks at 10.
				axis.MinorTicks.ezo = step / (double)stepMultiplier;
			}
			axis.RequestedMinimum = Math.Floor(min / step) * step;
			axis.RequestedMaximum = Math.Ceiling(max / step) * step;
			double scale = 1.0;
			// Steps below 0.01 or above 100 are rescaled by a power of ten. A step of 5000 gives
			// scale 10000, and a step of 0.0005 gives 0.001.
			if (Math.Abs(Math.Log10(step)) > 2.0)
			{
				scale = Math.Pow(10.0, Math.Ceiling(Math.Log10(step)));
			}
			// Counts fraction digits of the scaled step: 0.5 needs 1, 20 needs 0. The pattern
			// gains that many optional digits, capped at 9.
			int decimals = (int)Math.Max(0.0 - Math.Floor(Math.Log10(step / scale)), 0.0);
			StringBuilder pattern = new StringBuilder(ResourceStrings.dwz(19905));
			if (decimals > 0)
			{
				pattern.Append('.');
				pattern.Append('#', Math.Min(decimals, 9));
			}
			// The fixed parts of the label pattern come from resource strings. The axis then
			// divides values by ScaleFactor before formatting.
			axis.LabelPattern = ResourceStrings.dwz(19950) + pattern.ToString() + ResourceStrings.dwz(19845);
			axis.ScaleFactor = scale;
		}

		/// <summary>
		/// Recomputes RequestedMinimum and RequestedMaximum for each auto-scaled axis found by
		/// CollectSeriesViews. Axes with no contributing layer keep their current values.
		/// </summary>
		private void CalculateAxisRanges()
		{
			Hashtable axisTable = new Hashtable(4);
			CollectSeriesViews(axisTable);
			IEnumerator enumerator = axisTable.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					AxisBase2 axis = (AxisBase2)enumerator.Current;
					AxisData data = axisTable[axis] as AxisData;
					double min = double.MaxValue;
					double max = double.MinValue;
					// The category axis runs from 0 to 1 when every layer is a bar or spline
					// series. Otherwise it runs from 0 to the largest view count, so a line of 12
					// points gives 0 to 12.
					if (axis is AxisLabelLayout)
					{
						bool hasOtherSeries = false;
						max = (min = 0.0);
						foreach (SeriesLayer layer in SeriesList)
						{
							if (layer.Renderer is BarSeries || layer.Renderer is SplineSeries)
							{
								min = 0.0;
								max = 1.0;
							}
							else
							{
								hasOtherSeries = true;
								break;
							}
						}
						if (hasOtherSeries)
						{
							foreach (SeriesView view in data.Views)
							{
								max = Math.Max(max, view.Count);
							}
						}
						// A bound without its AutoScaleType flag keeps the user-requested value.
						if ((axis.AutoScaleType & AutoScaleType.Min) == AutoScaleType.None)
						{
							min = axis.RequestedMinimum;
						}
						if ((axis.AutoScaleType & AutoScaleType.Max) == AutoScaleType.None)
						{
							max = axis.RequestedMaximum;
						}
						axis.RequestedMinimum = min;
						// The maximum is raised to the minimum so the range is never reversed.
						axis.RequestedMaximum = Math.Max(min, max);
					}
					else
					{
						// Per-layer minima and maxima are gathered first, so stacked layers can
						// sum their own views without mixing with other layers.
						Hashtable minima = new Hashtable(SeriesList.Count);
						Hashtable maxima = new Hashtable(SeriesList.Count);
						bool hasRangeSeries = false;
						double defaultMin = 0.0;
						double defaultMax = 0.0;
						foreach (SeriesLayer layer in SeriesList)
						{
							if (layer.Renderer is BarSeries || layer.Renderer is SplineSeries)
							{
								defaultMin = 0.0;
								defaultMax = 1.0;
							}
							else
							{
								// Area, line and stacked layers, unless hidden, start at 0 so
								// their range includes zero. Other layers start empty.
								if ((layer.Renderer is AreaLegendRenderer || layer.Renderer is LineSeries || layer.Renderer is StackedSeries) && !(layer.Renderer is HiddenSeries))
								{
									minima[layer] = (maxima[layer] = 0.0);
								}
								else
								{
									minima[layer] = double.MaxValue;
									maxima[layer] = double.MinValue;
								}
								hasRangeSeries = true;
							}
						}
						for (int i = 0; i < data.Views.Count; i++)
						{
							double low;
							double high;
							SeriesLayer layer = data.Layers[i] as SeriesLayer;
							if (layer.Renderer is IRangeResolver resolver)
							{
								resolver.ResolveRange(data.Views[i], out low, out high);
							}
							else
							{
								data.Views[i].GetMinMax(out low, out high);
							}
							// Stacked layers add negative lows and positive highs: views (-2, 5)
							// and (-1, 3) give -3 to 8.
							if (layer.Renderer is StackedSeries)
							{
								if (low < 0.0)
								{
									minima[layer] = (double)minima[layer] + low;
								}
								if (high > 0.0)
								{
									maxima[layer] = (double)maxima[layer] + high;
								}
							}
							else
							{
								minima[layer] = Math.Min((double)minima[layer], low);
								maxima[layer] = Math.Max((double)maxima[layer], high);
							}
						}
						// The 0 to 1 default applies only when every layer was a bar or spline
						// series.
						if (!hasRangeSeries)
						{
							min = defaultMin;
							max = defaultMax;
						}
						foreach (double value in minima.Values)
						{
							min = Math.Min(min, value);
						}
						foreach (double value2 in maxima.Values)
						{
							max = Math.Max(max, value2);
						}
						// min above max means no value was collected, so the range collapses to 0
						// to 0.
						if (min > max)
						{
							min = (max = 0.0);
						}
						// Adds a 1% margin, but a minimum of exactly 0 stays at 0: 0 to 200
						// becomes 0 to 202, and 10 to 110 becomes 9 to 111.
						double margin = Math.Abs(max - min) * 0.01;
						if (min != 0.0)
						{
							min -= margin;
						}
						max += margin;
						if ((axis.AutoScaleType & AutoScaleType.Min) == AutoScaleType.None)
						{
							min = axis.RequestedMinimum;
						}
						if ((axis.AutoScaleType & AutoScaleType.Max) == AutoScaleType.None)
						{
							max = axis.RequestedMaximum;
						}
						// Smart labels choose their own step and bounds, so the tick snapping
						// below is skipped.
						if ((axis.AutoScaleType & AutoScaleType.SmartLabels) != 0)
						{
							ApplySmartLabels(axis as LogarithmicAxisScale, min, max);
							continue;
						}
						// Bounds snap outward to the major tick interval, or to 1 if it is unset.
						// With interval 25, 9 to 111 becomes 0 to 125.
						double interval = 1.0;
						if (axis.MajorTicks != null && axis.MajorTicks.ezo > 0.0)
						{
							interval = axis.MajorTicks.ezo;
						}
						axis.RequestedMinimum = Math.Floor(min / interval) * interval;
						axis.RequestedMaximum = Math.Ceiling(max / interval) * interval;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			axisTable.Clear();
		}

		/// <summary>
		/// The plot area always asks for a fixed 50 by 50 content size.
		/// </summary>
		protected override SizeF MeasureContent(ChartRendererBase renderer)
		{
			return new SizeF(50f, 50f);
		}

		/// <summary>
		/// Estimates the height-to-width ratio of a box whose projection fills area. Over two
		/// rounds it projects the box and a box 10 units larger, then grows or shrinks the size by
		/// the mismatch divided by the projected change per 10 units.
		/// </summary>
		private float CalculateAspectRatio(ChartRendererBase renderer, RectangleF area)
		{
			RectangleF size = area;
			for (int i = 0; i < 2; i++)
			{
				int width = (int)size.Width;
				int height = (int)size.Height;
				Bar bar = new Bar(width, height, (int)((float)(int)Math.Min(width, height) * (float)((Projection != ProjectionType.Digital) ? barWidthRatio : 0f)));
				renderer.BarArea = (bar);
				renderer.Viewport = (Rectangle.Ceiling(size));
				RectangleF projected = GetProjectedBounds(renderer, bar);
				Bar largerBar = new Bar(width + 10, height + 10, (int)((float)(10 + (int)Math.Min(width, height)) * (float)((Projection != ProjectionType.Digital) ? barWidthRatio : 0f)));
				RectangleF largerProjected = GetProjectedBounds(renderer, largerBar);
				// For example, a 400-wide area projecting to 480, and to 492 at width 410, gives
				// (400-480)/12.001*10, truncated to -66, so the width becomes 334. The 0.001 keeps
				// the divisor non-zero.
				size.Width += (float)(int)((area.Width - projected.Width) / (largerProjected.Width - projected.Width + 0.001f) * (float)(int)(10f));
				size.Height += (float)(int)((area.Height - projected.Height) / (largerProjected.Height - projected.Height + 0.001f) * (float)(int)(10f));
			}
			// This call leaves the renderer's BarArea and Viewport at the last trial size.
			// CalculateLayout and DrawContent set them again afterwards.
			if (size.Width == 0f)
			{
				return 1f;
			}
			return size.Height / size.Width;
		}

		/// <summary>
		/// Returns false when the area left after axis margins, or the projected or final box, is
		/// under 10 units in either direction. On success plotBar and plotBounds hold the fitted
		/// layout.
		/// </summary>
		private bool CalculateLayout(ChartRendererBase renderer, RectangleF area)
		{
			bool useAspectRatio = true;
			ApplyAxisMargins(renderer, ref area);
			if (area.Width < 10f || area.Height < 10f)
			{
				return false;
			}
			float depthRatio = ((Projection != ProjectionType.Digital) ? barWidthRatio : 0f);
			float heightRatio = (useAspectRatio ? CalculateAspectRatio(renderer, area) : ((!(area.Width > 0f)) ? 1f : (area.Height / area.Width)));
			// Clamping to 0.05–20 stops a very flat or very tall area from producing a degenerate
			// box.
			if ((double)heightRatio > 20.0)
			{
				heightRatio = 20f;
			}
			if ((double)heightRatio < 0.05)
			{
				heightRatio = 0.05f;
			}
			using (new ChartRendererBase.StateScope(renderer))
			{
				float width = area.Width;
				if (useAspectRatio)
				{
					// Depth follows the shorter box side, so a 400 by 300 box at ratio 0.4 is 120
					// deep.
					plotBar = new Bar((int)width, (int)(width * heightRatio), (int)(Math.Min(width, width * heightRatio) * depthRatio));
				}
				else
				{
					plotBar = new Bar((int)width, (int)(width * heightRatio), (int)(width * depthRatio));
				}
				plotBounds = area;
				renderer.BarArea = plotBar;
				renderer.Viewport = (Rectangle.Ceiling(plotBounds));
				RectangleF projected = GetProjectedBounds(renderer, plotBar);
				if (projected.Width < 10f || projected.Height < 10f)
				{
					return false;
				}
				// The box is scaled by the tighter of the two fits and centred along the looser
				// one. Area 400 by 300 with projection 500 by 300 gives scales 0.8 and 1.0, and
				// the fitted height shrinks to 240, inset 30 on each side.
				float scaleX = area.Width / projected.Width;
				float scaleY = area.Height / projected.Height;
				RectangleF fitted = area;
				if (scaleX > scaleY)
				{
					float newWidth = fitted.Width * scaleY / scaleX;
					fitted.Inflate((0f - (fitted.Width - newWidth)) / 2f, 0f);
				}
				else
				{
					float newHeight = fitted.Height * scaleX / scaleY;
					fitted.Inflate(0f, (0f - (fitted.Height - newHeight)) / 2f);
				}
				// plotBounds moves by the scaled gap between the fitted and projected corners, so
				// the projected box lands inside the fitted rectangle.
				plotBounds.X += scaleX * (fitted.X - projected.X);
				plotBounds.Y += scaleY * (fitted.Y - projected.Y);
				plotBounds.Width *= Math.Min(scaleX, scaleY);
				plotBounds.Height *= Math.Min(scaleX, scaleY);
			}
			if (!((double)plotBounds.Width > 10.0))
			{
				return false;
			}
			return (double)plotBounds.Height > 10.0;
		}

		/// <summary>
		/// Returns the screen bounding rectangle of the box's eight corners: the front face at z 0
		/// and the back face at z equal to the depth.
		/// </summary>
		private RectangleF GetProjectedBounds(ChartRendererBase renderer, Bar bar)
		{
			if (UseOuterBounds)
			{
				return (RectangleF)renderer.Viewport;
			}
			Vector3 origin = Vector3.Zero;
			// A viewport of 1 unit or less yields an empty rectangle, which makes CalculateLayout
			// give up.
			if (renderer.Viewport.Width <= 1 || renderer.Viewport.Height <= 1)
			{
				return RectangleF.Empty;
			}
			PointF[] frontPoints = new PointF[4]
			{
				new PointF(origin.efe, origin.eff),
				new PointF(origin.efe + bar.Width, origin.eff),
				new PointF(origin.efe + bar.Width, origin.eff + bar.Height),
				new PointF(origin.efe, origin.eff + bar.Height)
			};
			// The copy is taken before transforming, so the back face starts from the same
			// untransformed corners as the front.
			PointF[] backPoints = frontPoints.Clone() as PointF[];
			renderer.SetCoordinates(Vector3.OrtZ * origin.efg, Vector3.OrtX, Vector3.OrtY);
			frontPoints = renderer.OnTransformPoints(frontPoints);
			renderer.SetCoordinates(Vector3.OrtZ * (origin.efg + bar.Depth), Vector3.OrtX, Vector3.OrtY);
			backPoints = renderer.OnTransformPoints(backPoints);
			PointF[] allPoints = new PointF[8];
			frontPoints.CopyTo(allPoints, 0);
			backPoints.CopyTo(allPoints, 4);
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float minY = float.MaxValue;
			float maxY = float.MinValue;
			PointF[] points = allPoints;
			for (int i = 0; i < points.Length; i++)
			{
				PointF pointF = points[i];
				minX = Math.Min(minX, pointF.X);
				maxX = Math.Max(maxX, pointF.X);
				minY = Math.Min(minY, pointF.Y);
				maxY = Math.Max(maxY, pointF.Y);
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Shrinks area by the space the four X and Y axes need. Each side takes the larger of its
		/// summed axis extents and the largest single label margin on that side.
		/// </summary>
		private void ApplyAxisMargins(ChartRendererBase renderer, ref RectangleF area)
		{
			if (renderer.Viewport.Width <= 1 || renderer.Viewport.Height <= 1 || skipLayout)
			{
				return;
			}
			float top = 0f;
			float bottom = 0f;
			float left = 0f;
			float right = 0f;
			float maxBottom = 0f;
			float maxTop = 0f;
			float maxRight = 0f;
			float maxLeft = 0f;
			AxisBase2[] axes = new AxisBase2[4]
			{
				XCategoryAxis,
				FirstYAxis,
				FirstXAxis,
				SecondYAxis
			};
			foreach (AxisBase2 axis in axes)
			{
				if (!axis.cio)
				{
					continue;
				}
				// Each axis is paired with the axis it crosses. The XOR of that cross axis's
				// staggering with the secondary flag picks the side: an unstaggered cross gives
				// bottom or left for a primary axis and top or right for a secondary one.
				AxisBase2 crossAxis = ((axis == XCategoryAxis) ? FirstYAxis : ((axis == FirstXAxis) ? SecondYAxis : ((axis == FirstYAxis) ? XCategoryAxis : ((axis != SecondYAxis) ? null : FirstXAxis))));
				bool isSecondary = axis == FirstXAxis || axis == secondYAxis;
				if (axis.Orientation == Vector3.OrtX)
				{
					if (crossAxis.IsLabelStaggered ^ isSecondary)
					{
						top += axis.RequiredExtent;
					}
					else
					{
						bottom += axis.RequiredExtent;
					}
					// Tick space goes on the axis's ends, perpendicular to its extent. For Y axes
					// it is truncated to whole units.
					if (axis.IsLabelStaggered)
					{
						left += GetTickSpace(axis);
					}
					else
					{
						right += GetTickSpace(axis);
					}
				}
				else if (axis.Orientation == Vector3.OrtY)
				{
					if (crossAxis.IsLabelStaggered ^ isSecondary)
					{
						right += axis.RequiredExtent;
					}
					else
					{
						left += axis.RequiredExtent;
					}
					if (!axis.IsLabelStaggered)
					{
						top += (int)GetTickSpace(axis);
					}
					else
					{
						bottom += (int)GetTickSpace(axis);
					}
				}
				maxLeft = Math.Max(maxLeft, axis.LabelMargins.ezq);
				maxRight = Math.Max(maxRight, axis.LabelMargins.ezr);
				maxTop = Math.Max(maxTop, axis.LabelMargins.ezs);
				maxBottom = Math.Max(maxBottom, axis.LabelMargins.ezt);
			}
			// Label margins are not added to the summed extents. Only the larger of the two is
			// kept per side.
			left = Math.Max(left, maxLeft);
			right = Math.Max(right, maxRight);
			top = Math.Max(top, maxTop);
			bottom = Math.Max(bottom, maxBottom);
			area.Offset(left, top);
			area.Width -= left + right;
			area.Height -= top + bottom;
		}

		/// <summary>
		/// Only primary axes reserve tick space: three times the axis line weight, at least 2,
		/// times 1.9. Weight 1 gives 11.4 and weight 4 gives 22.8.
		/// </summary>
		private float GetTickSpace(AxisBase2 axis)
		{
			float space = 0f;
			if (axis.IsPrimary)
			{
				space = (float)(3.0 * Math.Max(axis.AxisLine.Weight, 2.0));
			}
			return space * 1.9f;
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			base.DrawContent(renderer);
			// The saved state is put back in finally, however drawing ends.
			object savedState = renderer.SavedState;
			bool clipSet = false;
			try
			{
				ApplyViewSettings(renderer);
				float left = cip.Left;
				Padding padding = PlotPadding;
				float x = left + (float)padding.Left;
				float top = cip.Top;
				padding = PlotPadding;
				float y = top + (float)padding.Top;
				float width = cip.Width;
				padding = PlotPadding;
				float plotWidth = width - (float)padding.Horizontal;
				float height = cip.Height;
				padding = PlotPadding;
				RectangleF plotArea = new RectangleF(x, y, plotWidth, height - (float)padding.Vertical);
				// If the padded area is too small, nothing is drawn and no clip is set.
				if (!CalculateLayout(renderer, plotArea))
				{
					return;
				}
				firstXAxis.AnchorFlipEnabled = (secondYAxis.AnchorFlipEnabled = true);
				float horizontalLength = ((!IsVertical) ? ((float)plotBar.Width) : ((float)plotBar.Height));
				float verticalLength = ((!IsVertical) ? ((float)plotBar.Height) : ((float)plotBar.Width));
				float[] previous = null;
				float[] earlier;
				// Axis label sizes depend on axis length, and the layout depends on the label
				// sizes. The loop repeats until both lengths change by no more than 1 unit, or
				// until both return to within 1 unit of their values from two rounds before.
				do
				{
					// earlier keeps the lengths from two rounds back, so an oscillation such as
					// 400, 380, 400 ends the loop.
					earlier = previous;
					previous = new float[2]
					{
						horizontalLength,
						verticalLength
					};
					xCategoryAxis.SetPosition(0f, horizontalLength);
					firstYAxis.SetPosition(0f, verticalLength);
					firstXAxis.SetPosition(0f, horizontalLength);
					secondYAxis.SetPosition(0f, verticalLength);
					zAxis.SetPosition(0f, (float)plotBar.Depth);
					xCategoryAxis.PrepareRender(renderer);
					firstYAxis.PrepareRender(renderer);
					firstXAxis.PrepareRender(renderer);
					secondYAxis.PrepareRender(renderer);
					zAxis.PrepareRender(renderer);
					CalculateLayout(renderer, plotArea);
					horizontalLength = ((!IsVertical) ? ((float)plotBar.Width) : ((float)plotBar.Height));
					verticalLength = ((!IsVertical) ? ((float)plotBar.Height) : ((float)plotBar.Width));
				}
				while (!(Math.Abs(previous[0] - horizontalLength) <= 1f && Math.Abs(previous[1] - verticalLength) <= 1f) && !(earlier != null && Math.Abs(earlier[0] - horizontalLength) <= 1f && Math.Abs(earlier[1] - verticalLength) <= 1f));
				// Crossing offsets are computed only after the loop, because ValueToPosition
				// depends on the final axis lengths.
				if (xCategoryAxis.can)
				{
					xCategoryAxis.SecondaryOffset = firstYAxis.ValueToPosition(xCategoryAxis.CustomInterval);
				}
				if (firstYAxis.can)
				{
					firstYAxis.SecondaryOffset = xCategoryAxis.ValueToPosition(firstYAxis.CustomInterval);
				}
				if (firstXAxis.can)
				{
					firstXAxis.SecondaryOffset = secondYAxis.ValueToEndPosition(firstXAxis.CustomInterval);
				}
				if (secondYAxis.can)
				{
					secondYAxis.SecondaryOffset = firstXAxis.ValueToEndPosition(secondYAxis.CustomInterval);
				}
				// CalculateLayout sets these inside its own state scope, which undoes them, so the
				// final box and viewport are applied again here.
				renderer.BarArea = plotBar;
				renderer.Viewport = (Rectangle.Ceiling(plotBounds));
				if (!skipLayout)
				{
					// The bindings receive the style only for their drawing and are cleared
					// afterwards.
					yzBinding.dcs = (xyBinding.dcs = (zxBinding.dcs = style));
					// Bindings that pass the triangle check are drawn before the series. The rest
					// are drawn after them, further below.
					if (IsBindingVisible(renderer, xyBinding))
					{
						xyBinding.ciq(renderer);
						DrawAxis(renderer, firstXAxis, firstYAxis, true);
						DrawAxis(renderer, secondYAxis, xCategoryAxis, true);
					}
					if (IsBindingVisible(renderer, zxBinding))
					{
						zxBinding.ciq(renderer);
					}
					if (IsBindingVisible(renderer, yzBinding))
					{
						yzBinding.ciq(renderer);
					}
					yzBinding.dcs = (xyBinding.dcs = (zxBinding.dcs = null));
				}
				// The series are clipped to the padded plot area, or to the whole cip when
				// UseOuterBounds is set.
				renderer.OnSetClip(UseOuterBounds ? cip : plotArea);
				clipSet = true;
				ArrayList visibleLayers = new ArrayList();
				IEnumerator enumerator = SeriesList.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SeriesLayer layer = (SeriesLayer)enumerator.Current;
						if (layer.Visible)
						{
							visibleLayers.Add(layer);
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				// Layers are sorted, and each receives in dsn the distance from the previous
				// layer's Position. Positions 0, 2 and 5 give gaps 0, 2 and 3.
				visibleLayers.Sort(new SeriesLayer.LayerComparer(true));
				float lastPosition = 0f;
				RenderPass pass = new RenderPass();
				pass.dsm = renderer;
				pass.dso = (float)plotBar.Depth;
				IEnumerator layerEnumerator = visibleLayers.GetEnumerator();
				try
				{
					while (layerEnumerator.MoveNext())
					{
						SeriesLayer layer = (SeriesLayer)layerEnumerator.Current;
						pass.dsn = layer.Position - lastPosition;
						layer.Render(ref pass);
						lastPosition = layer.Position;
					}
				}
				finally
				{
					IDisposable disposable2 = layerEnumerator as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
				// With padding, the clip widens back to cip so bindings and axes drawn next are
				// not cut at the padded edge.
				if (!UseOuterBounds && (PlotPadding.Horizontal > 0 || PlotPadding.Vertical > 0))
				{
					renderer.OnResetClip();
					renderer.OnSetClip(cip);
				}
				// Bindings that failed the check before the series are drawn here, on top of them.
				if (!skipLayout)
				{
					if (!IsBindingVisible(renderer, xyBinding))
					{
						xyBinding.ciq(renderer);
						DrawAxis(renderer, firstXAxis, firstYAxis, true);
						DrawAxis(renderer, secondYAxis, xCategoryAxis, true);
					}
					if (!IsBindingVisible(renderer, zxBinding))
					{
						zxBinding.ciq(renderer);
					}
					if (!IsBindingVisible(renderer, yzBinding))
					{
						yzBinding.ciq(renderer);
					}
				}
				// The primary category and Y axes are drawn last, without inversion, so they sit
				// above the series.
				DrawAxis(renderer, xCategoryAxis, firstYAxis, false);
				DrawAxis(renderer, firstYAxis, xCategoryAxis, false);
				// Post renderers that the layers queued in the pass run after all axes.
				IEnumerator postEnumerator = pass.dsl.GetEnumerator();
				try
				{
					while (postEnumerator.MoveNext())
					{
						IPostRenderer postRenderer = (IPostRenderer)postEnumerator.Current;
						postRenderer.dtd(pass.dsm);
						postRenderer.dsy();
					}
				}
				finally
				{
					IDisposable disposable3 = postEnumerator as IDisposable;
					if (disposable3 != null)
					{
						disposable3.Dispose();
					}
				}
			}
			catch (ChartException)
			{
			}
			finally
			{
				// Runs after normal completion, the early return, or a swallowed ChartException:
				// the clip is reset only if it was set, then the saved state returns.
				if (clipSet)
				{
					renderer.OnResetClip();
				}
				renderer.SavedState = savedState;
			}
		}

		/// <summary>
		/// With invert, IsInverse is flipped only while the axis draws and is then restored. The
		/// inverse flag also decides the sign of the cross direction passed to SetCoordinates.
		/// </summary>
		private void DrawAxis(ChartRendererBase renderer, AxisBase2 axis, AxisBase2 crossAxis, bool invert)
		{
			if (!skipLayout && axis != null && crossAxis != null)
			{
				if (invert)
				{
					axis.IsInverse = !axis.IsInverse;
				}
				// Secondary axes move to the far edge of the box: firstXAxis along Y by the height
				// and secondYAxis along X by the width, swapped when IsVertical is set. Other axes
				// move back along Z by the depth.
				Vector3 offset = ((axis == firstXAxis || axis == secondYAxis) ? ((!IsVertical == (axis == firstXAxis)) ? (Vector3.OrtY * (float)plotBar.Height) : (Vector3.OrtX * (float)plotBar.Width)) : (Vector3.OrtZ * (float)plotBar.Depth));
				renderer.SetCoordinates(offset, axis.Orientation, crossAxis.Orientation * (float)(axis.IsInverse ? 1 : (-1)));
				axis.ciq(renderer);
				if (invert)
				{
					axis.IsInverse = !axis.IsInverse;
				}
			}
		}

		/// <summary>
		/// Tests whether the triangle spanned by the binding's fjo and fjp orientations at the
		/// origin projects successfully. DrawContent uses the result to draw the binding before or
		/// after the series.
		/// </summary>
		public static bool IsBindingVisible(ChartRendererBase renderer, AxisBinding binding)
		{
			return renderer.TryProjectTriangle(Vector3.Zero, binding.fjo.Orientation, binding.fjp.Orientation);
		}

        /// <summary>
        /// Fixed offsets that do not depend on the layout state.
        /// </summary>
        public override float OffsetX
        {
            get
            {
                return 1f;
            }
        }

        public override float OffsetY
        {
            get
            {
                return 2f;
            }
        }
    }
}
