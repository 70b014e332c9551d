/*
 * Builds the drawing styles for one chart series: a series-level default style, per-category point
 * styles (series shape, marker and data label), and the renderer object for a chart type, subtype
 * and 3D setting. GetPointStyle builds and caches a style per category by calling
 * CreateDataPointStyle. That method tries CreateSeriesStyle3D, then CreateSeriesStyle2D, which
 * hand off to type-specific builders, and then adds the marker through FillMarkerStyle. Lines and
 * backdrops come from the point's own style and fall back to the palette entry. Per-point creation
 * reads the lazily built DefaultStyle. The static renderer table is filled once under SyncRoot and
 * scanned under the same lock.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
	using GrapeCity.QuaveRen.Layout;
	using GrapeCity.QuaveRen.Diagnostics;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using LayoutUtils = GrapeCity.QuaveRen.Layout.Utils;

	/// <summary>
	/// Abstract provider with one instance per plain series. Subclasses supply the legend text,
	/// category members and data points. The base class turns them into DataPointStyle objects,
	/// either one shared style or one cached style per category.
	/// </summary>
	internal abstract class SeriesPointStyleProviderBase : GrapeCity.QuaveRen.Rendering.Components.Chart.Items.IPerPointStyleOverrides
	{
		/// <summary>
		/// One row of the renderer table. CreateDataRenderer treats a ChartSubtype of -1 as
		/// matching any subtype and uses Is3D to filter on the chart's 3D setting.
		/// </summary>
		private struct RendererMapEntry
		{
			public readonly ThreeDeeCases Is3D;
			public readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType ChartType;
			public readonly int ChartSubtype;
			public readonly Type RendererType;

			public RendererMapEntry(ThreeDeeCases _is3D,
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType _chartType,
				int _chartSubtype, Type _rendererType)
			{
				Is3D = _is3D;
				ChartType = _chartType;
				ChartSubtype = _chartSubtype;
				RendererType = _rendererType;
			}
		}

		/// <summary>
		/// Any matches whatever ThreeDProperties.Enabled holds. J3D matches only when it is true
		/// and J2D only when it is false.
		/// </summary>
		private enum ThreeDeeCases
		{
			Any = 0,
			J3D = 1,
			J2D = 2,
		}

		/// <summary>
		/// Multiplier applied to line weights for candle, HLOC and Kagi series; for example a
		/// 20-twip line becomes 13.2 twips.
		/// </summary>
		const float CSTOCK_LINE_WIDTH_FACTOR = 0.66f;

		/// <summary>
		/// Cycled by series index when a series marker type is Auto: type = table[plainSeriesIndex
		/// % 5], so series 6 gets index 1, Circle.
		/// </summary>
		static readonly Items.Marker.MarkerType[] DefaultMarkerTypes = { Items.Marker.MarkerType.Square, Items.Marker.MarkerType.Circle, Items.Marker.MarkerType.Diamond, Items.Marker.MarkerType.Triangle, Items.Marker.MarkerType.Cross };

		/// <summary>
		/// The same cycling for dot plots, with a different order; series 6 gets index 1, Cross.
		/// </summary>
		static readonly Items.Marker.MarkerType[] DotPlotMarkerTypes = { Items.Marker.MarkerType.Circle, Items.Marker.MarkerType.Cross, Items.Marker.MarkerType.Plus, Items.Marker.MarkerType.Triangle, Items.Marker.MarkerType.Square };

		/// <summary>
		/// Null until the first CreateDataRenderer call. CreateRenderMap assigns and fills it while
		/// holding SyncRoot. Readers iterate it under the same lock, so they never see a
		/// half-filled list.
		/// </summary>
		static volatile List<RendererMapEntry> rendererMap = null;

		/// <summary>
		/// Guards both the one-time filling of rendererMap and every scan of it.
		/// </summary>
		static readonly object SyncRoot = new object();

		readonly CoreChartBuilderBase _chartBuilder;
		readonly IChartData _chartData;
		/// <summary>
		/// Selects this series' palette entry, legend text, data points and auto marker type.
		/// </summary>
		readonly int _plainSeriesIndex;

		/// <summary>
		/// Built on first read of DefaultStyle and reused afterwards.
		/// </summary>
		DataPointStyle _defaultPointStyle;

		/// <summary>
		/// False for charts that IsPriceChangeChart reports; those use DefaultStyle for every point
		/// and never allocate the cache.
		/// </summary>
		readonly bool _hasPerPointStyles;
		/// <summary>
		/// One slot per plain category member, indexed by category index and filled on demand by
		/// GetPointStyle; null when _hasPerPointStyles is false.
		/// </summary>
		readonly DataPointStyle[] _dataPointCache;

		readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType _plotType;
		readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype _plotSubType;

		/// <summary>
		/// Chosen once in the constructor from the builder chart's type, not from the plot type
		/// passed in.
		/// </summary>
		Items.Marker.MarkerType[] _autoMarkerTypes;
		/// <summary>
		/// Text shown in the legend for the series-level style; read only by DefaultStyle.
		/// </summary>
		protected abstract string GetLegendText(int plainSeriesIndex);
		/// <summary>
		/// May return null. GetPointStyle then takes the data point at category 0 and builds a
		/// series-like style with no category member.
		/// </summary>
		protected abstract GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember GetCategoryMember(int categoryIndex);
		/// <summary>
		/// The returned point is dereferenced for Style, Marker, DataLabel and StyleProperties, so
		/// a null result ends in a NullReferenceException.
		/// </summary>
		protected abstract GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint GetDataPoint(int categoryIndex, int plainSeriesIndex);

		/// <summary>
		/// plotType and plotSubType drive series-style selection, while the dot plot and price
		/// change checks use chartBuilder.Chart.Type. The two can therefore differ for a given
		/// plot.
		/// </summary>
		public SeriesPointStyleProviderBase(CoreChartBuilderBase chartBuilder,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType plotType,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype plotSubType,
			int plainSeriesIndex)
		{
			_chartBuilder = chartBuilder;
			_chartData = _chartBuilder.ChartData;

			_plainSeriesIndex = plainSeriesIndex;

			_plotType = plotType;
			_plotSubType = plotSubType;

			// Price change charts keep one style for the whole series, so GetPointStyle skips the
			// per-point path for them.
			_hasPerPointStyles = !CoreChartBuilderBase.IsPriceChangeChart(chartBuilder.Chart.Type);

			// Sized from the chart data at construction; category indexes at or beyond this count
			// make GetPointStyle throw IndexOutOfRangeException.
			if (_hasPerPointStyles)
				_dataPointCache = new DataPointStyle[_chartData.PlainCategoryMembersCount];

			_autoMarkerTypes = _chartBuilder.Chart.Type == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot ? DotPlotMarkerTypes : DefaultMarkerTypes;
		}

		protected GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart Chart
		{
			get { return _chartBuilder.Chart; }
		}

		/// <summary>
		/// Reads the builder each time, unlike _chartData, which is captured once in the
		/// constructor.
		/// </summary>
		protected GrapeCity.QuaveRen.Rendering.Components.Chart.IChartData ChartData
		{
			get { return _chartBuilder.ChartData; }
		}

		/// <summary>
		/// Series-level style, built with a null category member so that CreateDataPointStyle and
		/// FillMarkerStyle never read DefaultStyle while creating it. When UsesPerPointPalette is
		/// true the palette entry is Empty, because each point takes its own colour instead.
		/// </summary>
		public DataPointStyle DefaultStyle
		{
			get
			{
				if (_defaultPointStyle == null)
				{
					GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry colorStyle = UsesPerPointPalette
						? GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry.Empty
						: _chartBuilder.Palette[_plainSeriesIndex];

					_defaultPointStyle = CreateDataPointStyle(null, colorStyle, 0);
					// CreateDataPointStyle switches DisplayInLegend off, so these two assignments
					// must follow it to put the series in the legend.
					_defaultPointStyle.SeriesStyle.DisplayInLegend = true;
					_defaultPointStyle.SeriesStyle.LegendText = GetLegendText(_plainSeriesIndex);
				}
				return _defaultPointStyle;
			}
		}

		public bool HasPerPointStyles
		{
			get { return _hasPerPointStyles; }
		}

		/// <summary>
		/// When IsThisOneFigureChart is true, each category takes the palette entry at its own
		/// index rather than the series index.
		/// </summary>
		bool UsesPerPointPalette
		{
			get { return _chartBuilder.IsThisOneFigureChart; }
		}

		/// <summary>
		/// The plot type given to the constructor; every series-style switch below keys on this
		/// value.
		/// </summary>
		GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType ChartType
		{
			get { return _plotType; }
		}

		GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype ChartSubType
		{
			get { return _plotSubType; }
		}

		/// <summary>
		/// Returns DefaultStyle when per-point styles are off; otherwise builds the style for
		/// category i once and returns the cached object on later calls. For series 2 and category
		/// 4, the palette index is 2 normally, or 4 when UsesPerPointPalette is true.
		/// </summary>
		public Items.DataPointStyle GetPointStyle(int i)
		{
			if (!HasPerPointStyles)
				return DefaultStyle;

			if (_dataPointCache[i] == null)
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember m = GetCategoryMember(i);
				// A null member makes the style use the data point at category 0, while the
				// palette index still uses i.
				int ix = m == null ? 0 : i;
				int idx = UsesPerPointPalette ? i : _plainSeriesIndex;
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry e = _chartBuilder.Palette[idx];
				_dataPointCache[i] = CreateDataPointStyle(m, e, ix);
			}
			return _dataPointCache[i];
		}

		/// <summary>
		/// Builds a series style, then an optional marker carrying the data label, then wraps both.
		/// A null categoryMember marks the series-level style: it stays out of the one-figure
		/// legend, gets the 3D inclination angle, and fills the series marker through
		/// FillMarkerStyle.
		/// </summary>
		private DataPointStyle CreateDataPointStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry, int categoryMemberIndex)
		{
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint = GetDataPoint(categoryMemberIndex, _plainSeriesIndex);

			SeriesStyleBase ss = null;
			// Per-point Plot and Line styles clone the series style, so every point keeps the
			// series line. Other cases ask the 3D builder first when the chart is 3D.
			if ((categoryMember != null) && (DefaultStyle != null) && ((ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot) || (ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line)))
				ss = DefaultStyle.SeriesStyle.Clone();
			else if (_chartBuilder.Is3DChart)
				ss = this.CreateSeriesStyle3D(dataPoint, paletteEntry, categoryMember);

			// The 3D builder returns null for Pie, Bubble, Doughnut, Plot with the Plain subtype
			// and unlisted types, so those fall through to the 2D styles.
			if (ss == null)
				ss = this.CreateSeriesStyle2D(dataPoint, paletteEntry, categoryMember);

			// Reached when the 2D builder also gives null, for an unknown chart type or stock
			// subtype: a plain style with a black line and the palette-backed backdrop.
			if (ss == null)
			{
				SeriesStyle s = new SeriesStyle();
				s.Line = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(System.Drawing.Color.Black);
				s.Backdrop = GetSeriesBackdrop(dataPoint.Style, paletteEntry);
				ss = s;
			}

			// Every style starts outside the legend. Only per-category styles of
			// IsThisOneFigureChart charts appear, labelled with the member's full parent path.
			ss.DisplayInLegend = false;

			if (_chartBuilder.IsThisOneFigureChart && categoryMember != null)
			{
				ss.DisplayInLegend = true;
				ss.LegendText = GetFullMemberLabel(categoryMember);
			}

			// Series-level style for IsThisOneFigureChart: inclination in degrees becomes radians,
			// so 30 gives 30 × π/180 ≈ 0.5236, and a missing value gives 0. It is used as the
			// doughnut start angle or the funnel/pyramid rotation.
			if (_chartBuilder.IsThisOneFigureChart && categoryMember == null)
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IThreeDProperties t3D = _chartBuilder.Chart.ThreeDProperties;
				int iAngle = t3D.Inclination.HasValue ? t3D.Inclination.Value : 0;
				float angle = iAngle * ((float)Math.PI / 180);

				if (ss is SeriesStyleDoughnut)
					((SeriesStyleDoughnut)ss).StartAngle = angle;

				if (ss is SeriesStyleFunnelPyramid)
					((SeriesStyleFunnelPyramid)ss).RotationAngle = angle;
			}

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IMarker m = dataPoint.Marker;
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IDataLabel l = dataPoint.DataLabel;

			Items.Marker marker = null;
			// A marker is needed whenever a label is visible, because the label hangs on the
			// marker. Plain scatter and dot plot charts always get one.
			if (m.Type != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.None || l.Visible || _chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
			{
				marker = new Items.Marker();
				marker.Visible = true;
			}

			if (l.Visible)
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle ds = l.Style;
				Items.Label dl = new Items.Label();
				dl.Backdrop = _chartBuilder.CreateBackdrop(ds);
				dl.BorderLine = RenderUtil.CreateGraphicsLine(ds);
				dl.Font = _chartBuilder.CreateGraphicsTextStyle(l.Style);

				if (l.Rotation.HasValue)
					dl.Font.Angle = l.Rotation.Value;

				// Each label value is shown unformatted through the "{0}" pattern.
				dl.Format = "{0}";
				// Bar and DotPlot labels with Auto position go to the Right; any other type or
				// explicit position is mapped as given. For example, Column with Auto maps Auto
				// itself.
				dl.Placement =
						((ChartType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar &&
						ChartType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot) ||
						 l.Position != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Auto)
							? RenderUtil.MapPosition(l.Position)
							: RenderUtil.MapPosition(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Right);
				marker.Label = dl;
			}

			if (marker != null)
			{
				// Only DefaultStyle passes a null member, so this flag is true just for the
				// series-level marker.
				bool creatingSeriesStyle = (categoryMember == null);
				FillMarkerStyle(ref marker, creatingSeriesStyle, dataPoint, paletteEntry);
			}

			// The begin/end marker option is copied from the data point unchanged.
			var r = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.DataPointStyle(ss, marker);
			r.ShowBeginEndMarkersOnly = dataPoint.ShowBeginEndMarkersOnly;
			return r;
		}

		/// <summary>
		/// Fills a marker in stages: base size and type from the point, then series-level or
		/// inherited type, then either the scatter/dot plot branch or the general line/backdrop
		/// branch. It takes the marker by ref because per-point scatter and dot plot markers are
		/// replaced with DefaultStyle's marker object.
		/// </summary>
		private void FillMarkerStyle(ref Items.Marker marker, bool creatingSeriesStyle,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry)
		{
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IMarker m = dataPoint.Marker;
			// Size and type set here can be overwritten by the branches below.
			marker.Size = (int)m.Size.ToTwips();
			marker.Type = RenderUtil.MapMarkerType(m.Type);
			marker.Is3D = _chartBuilder.Is3DChart;

			if (creatingSeriesStyle)
			{
				// Series-level Auto markers cycle through _autoMarkerTypes by series index;
				// explicit types are mapped directly.
				if (m.Type == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Auto)
					marker.Type = _autoMarkerTypes[_plainSeriesIndex % _autoMarkerTypes.Length];
				else
					marker.Type = RenderUtil.MapMarkerType(m.Type);
			}
			else if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
			{
				// the marker style for each point defaults to the marker style of the series
				marker = this.DefaultStyle.Marker;
				// Per-point scatter and dot plot markers stop here with the series marker, so none
				// of the point's own marker settings apply.
				return;
			}
			else if (DefaultStyle.Marker != null)
				marker.Type = DefaultStyle.Marker.Type;

			// Only series-level scatter and dot plot markers reach this branch, since per-point
			// ones returned above.
			if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle s = dataPoint.Style;

				// An Auto type becomes a default-sized Square on scatter charts. On dot plots it
				// becomes the cycled type, with the point's size if defined and the default size
				// otherwise.
				if (marker.Type == Items.Marker.MarkerType.Auto)
				{
					if (!_chartBuilder.IsDotPlotChart)
					{
						marker.Type = Items.Marker.MarkerType.Square;
						marker.Size = (int)Constants.CDEF_MARKER_SIZE.ToTwips();
					}
					else
					{
						marker.Type = _autoMarkerTypes[_plainSeriesIndex % _autoMarkerTypes.Length];
						if (!m.Size.IsUndefined)
							marker.Size = (int)m.Size.ToTwips();
						else
							marker.Size = (int)Constants.CDEF_MARKER_SIZE.ToTwips();
					}
				}

				// Fill comes from the point style, falling back to the palette through
				// GetSeriesBackdrop.
				marker.Backdrop = GetSeriesBackdrop(s, paletteEntry).GraphicsBackdrop;

				System.Drawing.Color clrBack = System.Drawing.Color.Transparent;

				float defaultBorderWidth = Constants.CLINE_WEIGHT.ToTwips();
				System.Drawing.Color markerLineColor;
				// Scatter markers use the style's border colour, defaulting to transparent. Dot
				// plot markers move the fill colour to a 1pt outline and make the fill
				// transparent, giving hollow markers.
				if (!_chartBuilder.IsDotPlotChart)
				{
					markerLineColor = LayoutUtils.ColorFromString(s.DefaultBorderColor, clrBack);
					if (RenderUtil.IsDefaultLineColor(markerLineColor))
						markerLineColor = clrBack;
				}
				else
				{
					markerLineColor = marker.Backdrop.Color;
					defaultBorderWidth = new GrapeCity.QuaveRen.Extensibility.Definition.Components.Length("1pt").ToTwips();
					marker.Backdrop.Color = System.Drawing.Color.Transparent;
				}

				LineStyle markerBorderStyle = LineStyle.Solid;
				marker.Line = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(markerLineColor, defaultBorderWidth, markerBorderStyle);
				return;
			}

			// Bubble and IsThisOneFigureChart markers draw no shape; the marker object is kept so
			// a label can still hang on it.
			if (ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bubble || _chartBuilder.IsThisOneFigureChart)
				marker.Type = Items.Marker.MarkerType.None;

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			// For lines, plots and non-candle stocks, the marker line comes from the palette
			// forced to solid and the fill copies its colour. Other types take the border from the
			// style and the fill from the backdrop.
			if (!IsSolid)
			{
				marker.Line = GetSeriesLine(style, paletteEntry, true);
				marker.Backdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(marker.Line.Color);
			}
			else
			{
				marker.Line = GetSeriesLine(style);
				marker.Backdrop = GetSeriesBackdrop(style, paletteEntry).GraphicsBackdrop;
			}
			// The marker outline weight is fixed at 1 whatever the style's border width.
			marker.Line.Weight = 1;
			// A missing outline becomes a solid one in the fill colour, so the marker shape stays
			// visible.
			if (marker.Line.Style == LineStyle.None)
			{
				marker.Line.Style = LineStyle.Solid;
				marker.Line.Color = marker.Backdrop.Color;
			}
		}

		/// <summary>
		/// Builds the 2D series style for the plot type from the point's style and palette entry.
		/// It returns null for unknown types and unknown stock subtypes, which the caller replaces
		/// with a plain fallback.
		/// </summary>
		private SeriesStyleBase CreateSeriesStyle2D(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStyleBase sb = null;
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;

			switch (ChartType)
			{
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Gantt:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot:
					{
						SeriesStyle s = new SeriesStyle();
						s.Backdrop = GetSeriesBackdrop(style, paletteEntry);
						s.BorderLine = GetSeriesLine(style);
						sb = s;
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line:
					{
						SeriesStyle s;
						// Smooth and SmoothLine subtypes get a Bezier series style; others a
						// straight one.
						if (ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Smooth || ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.SmoothLine)
							s = new SeriesStyleBezier();
						else
							s = new SeriesStyle();

						// Plain scatter and dot plot series get no connecting line; other
						// Plot/Line series take the palette line forced to solid.
						if (!_chartBuilder.IsPlainScatterChart && _plotType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot)
						{
							s.Line = GetSeriesLine(style, paletteEntry, true);
							// A border width equal to 1pt is replaced with
							// CHART_LINE_DEFAULTWEIGHT.
							if (dataPoint.Style.DefaultBorderWidth == new GrapeCity.QuaveRen.Extensibility.Definition.Components.Length("1pt"))
								s.Line.Weight = Constants.CHART_LINE_DEFAULTWEIGHT.ToTwips();
						}

						sb = s;
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bubble:
					{
						SeriesStyleBubble s = new SeriesStyleBubble();
						s.Backdrop = GetSeriesBackdrop(style, paletteEntry);
						s.BorderLine = GetSeriesLine(style);
						GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType rawMarkerType = dataPoint.Marker.Type;
						// A marker type of None draws bubbles as circles; any other marker type
						// sets the bubble shape.
						s.BubbleShape = rawMarkerType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.None
							? Items.Marker.MarkerType.Circle
							: RenderUtil.MapMarkerType(rawMarkerType);
						sb = s;
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pie:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Doughnut:
					{
						// Pie and doughnut accept only Exploded or Plain; another subtype is
						// reported through the assert, and construction continues.
						DiagContext.ReportObjectModel.Assert(
							(ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Exploded) ||
							(ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Plain),
							"wrong subtype for pie/doughnut"
						);

						SeriesStyleDoughnut s = new SeriesStyleDoughnut();
						s.Backdrop = GetSeriesBackdrop(style, paletteEntry);
						s.BorderLine = GetSeriesLine(style);
						// Both start at 0; doughnuts then get a 0.4 hole and the Exploded subtype
						// a 0.2 explode factor.
						s.HoleSize = s.ExplodeFactor = 0;
						if (ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Doughnut)
							s.HoleSize = 0.4f;
						if (ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Exploded)
							s.ExplodeFactor = 0.2f;

						// unlike other charts, pie chart invokes CreateSeriesStyle for every data point,
						//  which makes it difficult to update master series style when data label position is set for individual data point,
						//  so use it here instead of HasTextBoxesOutsideFigure 
						bool outsideLabels = (dataPoint.DataLabel.Position != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Auto) &&
							(dataPoint.DataLabel.Position != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Center);
						// Auto and Center keep labels inside the slice; any other position moves
						// them outside.
						s.OutsideLabels = outsideLabels;
						sb = s;
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Funnel:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pyramid:
					{
						sb = GetFunnelPyramidStyle(paletteEntry, dataPoint, categoryMember);
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak:
					{
						sb = Get3LineBreakStyle(dataPoint, categoryMember);
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Kagi:
					{
						sb = GetKagiStyle(paletteEntry, dataPoint, categoryMember);
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Renko:
					{
						sb = GetRenkoStyle(dataPoint, categoryMember);
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.PointAndFigure:
					{
						sb = GetPointAndFigureStyle(paletteEntry, dataPoint, categoryMember);
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Stock:
					{
						// Candlestick and the two HLC-type subtypes have builders; another subtype
						// is traced and leaves sb null.
						switch (ChartSubType)
						{
							case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Candlestick:
								sb = GetCandleStyle(style, paletteEntry);
								break;
							case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.OpenHighLowClose:
							case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.HighLowClose:
								sb = GetHlocStyle(style, paletteEntry);
								break;
							default:
								DiagContext.ReportObjectModel.TraceError("unknown subtype for stock chart");
								break;
						}
						break;
					}
				default:
					{
						DiagContext.ReportObjectModel.TraceError("unknown chart type");
						break;
					}
			}
			return sb;
		}
		/// <summary>
		/// Builds 3D series styles for bar-like and line/area types. It returns null for Pie,
		/// Bubble, Doughnut, unlisted types and Plot with the Plain subtype, which lets
		/// CreateDataPointStyle fall back to the 2D style.
		/// </summary>
		private SeriesStyleBase CreateSeriesStyle3D(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IThreeDProperties t3d = _chartBuilder.Chart.ThreeDProperties;
			SeriesStyleBase sb = null;
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;

			switch (ChartType)
			{
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Gantt:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot:
					{
						SeriesStyleBar3D s = new SeriesStyleBar3D();
						s.Backdrop = GetSeriesBackdrop(style, paletteEntry);
						s.BorderLine = GetSeriesLine(style);
						// The 3D drawing style chooses cylinder bars; any other value gives block
						// bars.
						s.BarType = t3d.DrawingStyle == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ThreeDPropertiesDrawingStyle.Cylinder ? BarStyle.Cylinder : BarStyle.Block;
						sb = s;
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area:
					{
						// Skipped only for Plot with the Plain subtype; every Line and Area
						// subtype and every other Plot subtype gets an area-based 3D style.
						if (ChartType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot ||
							ChartSubType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Plain)
						{

							SeriesStyleArea3D s;
							if (ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Smooth || ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.SmoothLine)
								s = new SeriesStyleBezier3D();
							else
								s = new SeriesStyleArea3D();
							// Line series draw both fills in the palette line colour. Area and
							// Plot take the fill from the style and a black-default border.
							if (ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line)
							{
								s.BorderLine = GetSeriesLine(style, paletteEntry, true);
								s.LineBackdrop = s.Backdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(s.BorderLine.Color));
							}
							else
							{
								s.Backdrop = GetSeriesBackdrop(style, paletteEntry);
								s.LineBackdrop = s.Backdrop;
								s.BorderLine = GetSeriesLine(style);
							}
							s.Width = 100000;
							s.Thickness = s.BorderLine.Weight; // 3D lines are approximated with filled rectangles following lines in 2D case
							// Thickness has to be read before this reset. Swapping the two lines
							// would make Line and Plain 3D lines as thin as CLINE_WEIGHT.
							if (ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Line || ChartSubType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Plain)
								s.BorderLine.Weight = Constants.CLINE_WEIGHT.ToTwips();
							sb = s;
						}
						break;
					}
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pie:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bubble:
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Doughnut:
				default:
					{
						break;
					}
			}
			return sb;
		}
		/// <summary>
		/// Candle style. The body border is the palette line scaled by CSTOCK_LINE_WIDTH_FACTOR,
		/// and the wick is a copy recoloured to the start colour. Hatched palettes fill both bodies
		/// with the hatch and swapped fore/back colours. Otherwise upswing bodies get a gradient or
		/// solid start colour and downswing bodies the end colour, which defaults to white.
		/// </summary>
		private static SeriesStyleBase GetCandleStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry)
		{
			SeriesStyleCandle sc = new SeriesStyleCandle();
			// Empty or hatched palette entries fall back to black for the start colour.
			System.Drawing.Color defaultColor = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? System.Drawing.Color.Black : ToColor(paletteEntry.Color);
			System.Drawing.Color defaultColorEnd = System.Drawing.Color.White;

			System.Drawing.Color backColorStart = LayoutUtils.ColorFromString(style.BackgroundColor, defaultColor);
			System.Drawing.Color backColorEnd = LayoutUtils.ColorFromString(style.BackgroundGradientEndColor, defaultColorEnd);
			if (RenderUtil.IsDefaultLineColor(backColorStart))
				backColorStart = defaultColor;
			if (RenderUtil.IsDefaultLineColor(backColorEnd))
				backColorEnd = defaultColorEnd;

			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line l = GetSeriesLine(style, paletteEntry, true);
			l.Weight *= CSTOCK_LINE_WIDTH_FACTOR;
			// The wick starts from the body border with the same scaled weight; only its colour is
			// changed after.
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line l2 = l.Clone() as GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

			l2.Color = backColorStart;

			sc.BodyBorder = l;
			sc.WickLine = l2;

			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType gt = RenderUtil.GetGradientType(style);
			if (paletteEntry.IsHatch)
			{
				sc.BodyUpswingBk = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop((System.Drawing.Drawing2D.HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_FORECOLOR, Constants.CPALETTE_BACKCOLOR));
				sc.BodyDownswingBk = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop((System.Drawing.Drawing2D.HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_BACKCOLOR, Constants.CPALETTE_FORECOLOR));
			}
			else
			{
				sc.BodyUpswingBk = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop(gt != GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType.None ? new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(gt, backColorStart, backColorEnd) : new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorStart));
				sc.BodyDownswingBk = new GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorEnd));
			}
			return sc;
		}
		private static SeriesStyleBase GetHlocStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry)
		{
			// One scaled palette line object is assigned to the high-low, open and close lines
			// alike.
			SeriesStyleHLOC ss = new SeriesStyleHLOC();
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line l = GetSeriesLine(style, paletteEntry, true);
			l.Weight *= CSTOCK_LINE_WIDTH_FACTOR;
			{
				ss.HiloLine = l;
				ss.OpenLine = l;
				ss.CloseLine = l;
			}
			return ss;
		}
		/// <summary>
		/// Funnel/pyramid style. Every call sets fill and border, but only the series-level call
		/// (null member) sets label placement, the numeric defaults and the overrides read from
		/// StyleProperties.
		/// </summary>
		private SeriesStyleBase GetFunnelPyramidStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStyleFunnelPyramid ss = new SeriesStyleFunnelPyramid();
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			ss.Backdrop = GetSeriesBackdrop(style, paletteEntry);
			ss.BorderLine = GetSeriesLine(style);

			if (categoryMember == null)
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position labelsPosition = dataPoint.DataLabel.Position;
				bool outsideLabels = true;
				LabelsPlacement placement = LabelsPlacement.Right;

				// Left-side positions put labels outside on the left and right-side ones outside
				// on the right. Any other position, Auto and Center included, keeps them inside
				// with placement left at Right.
				switch (labelsPosition)
				{
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Left:
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.BottomLeft:
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.TopLeft:
						placement = LabelsPlacement.Left;
						break;
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Right:
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.BottomRight:
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.TopRight:
						break;
					default:
						outsideLabels = false;
						break;
				}

				ss.OutsideLabels = outsideLabels;
				ss.OutsideLabelsPlacement = placement;
				// defaults
				ss.MinPointHeight = 5;
				ss.PointGapPct = 5;
				// Pyramids default to a proportional base and funnels to an equal one.
				ss.BaseStyle = ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pyramid ? BaseStyle.Proportional : BaseStyle.Equal;
				ss.CalloutLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(System.Drawing.Color.Black, Constants.CLINE_WEIGHT.ToTwips());
				ss.NeckWidth = 5;
				ss.NeckHeight = 5;
				ss.FunnelStyle = FunnelStyle.YIsHeight;

				// Percent keys must parse to a value in [0, 100]; enum keys go through Enum.Parse.
				// A bad value throws before assignment, is logged, and leaves that setting at its
				// default; the loop goes on with the next key. For example NeckWidth "150" is
				// rejected and NeckWidth stays 5.
				foreach (KeyValuePair<string, string> kvp in dataPoint.StyleProperties)
				{
					string value = kvp.Value;
					try
					{
						switch (kvp.Key)
						{
							case "MinPointHeight":
								ss.MinPointHeight = ConvertPercentValue(value);
								break;
							case "PointGap":
								ss.PointGapPct = ConvertPercentValue(value);
								break;
							case "BaseStyle":
								ss.BaseStyle = (BaseStyle)Enum.Parse(typeof(BaseStyle), value);
								break;
							case "NeckWidth":
								ss.NeckWidth = ConvertPercentValue(value);
								break;
							case "NeckHeight":
								ss.NeckHeight = ConvertPercentValue(value);
								break;
							case "FunnelStyle":
								ss.FunnelStyle = (FunnelStyle)Enum.Parse(typeof(FunnelStyle), value);
								break;
							default:
								DiagContext.Layout.TraceWarning("SeriesPointStyleProvider.GetFunnelPyramidStyle: unexpected property name '{0}'", kvp.Key);
								break;
						}
					}
					catch (FormatException ex)
					{
						DiagContext.Layout.TraceWarning(
							"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
							kvp.Key, value, ex.Message
						);
					}
					catch (OverflowException ex)
					{
						DiagContext.Layout.TraceWarning(
							"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
							kvp.Key, value, ex.Message
						);
					}
					catch (ArgumentOutOfRangeException ex)
					{
						DiagContext.Layout.TraceWarning(
							"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
							kvp.Key, value, ex.Message
						);
					}
					catch (ArgumentException ex)
					{
						DiagContext.Layout.TraceWarning(
							"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
							kvp.Key, value, ex.Message
						);
					}
				}
			}
			return ss;
		}
		/// <summary>
		/// Three-line-break style: fills default to white for upswing and black for downswing, with
		/// a gradient upswing when the style asks for one. The line is forced to solid.
		/// NewLineBreak defaults to 3 and accepts integers 1 to 8 from StyleProperties; "9" is
		/// logged and ignored.
		/// </summary>
		private static SeriesStyleBase Get3LineBreakStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStyleThreeLineBreak ss = new SeriesStyleThreeLineBreak();
			System.Drawing.Color defaultColor = System.Drawing.Color.White;
			System.Drawing.Color defaultColorEnd = System.Drawing.Color.Black;

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			System.Drawing.Color backColorStart = LayoutUtils.ColorFromString(style.BackgroundColor, defaultColor);
			System.Drawing.Color backColorEnd = LayoutUtils.ColorFromString(style.BackgroundGradientEndColor, defaultColorEnd);
			if (RenderUtil.IsDefaultLineColor(backColorStart))
				backColorStart = defaultColor;
			if (RenderUtil.IsDefaultLineColor(backColorEnd))
				backColorEnd = defaultColorEnd;

			ss.Line = GetSeriesLine(style);
			if (ss.Line.Style == LineStyle.None)
				ss.Line.Style = LineStyle.Solid;

			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType gt = RenderUtil.GetGradientType(style);
			ss.BoxUpswingBackdrop = new Items.Backdrop(gt != GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType.None ? new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(gt, backColorStart, backColorEnd) : new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorStart));
			ss.BoxDownswingBackdrop = new Items.Backdrop(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorEnd));

			// defaults
			ss.NewLineBreak = 3;
			foreach (KeyValuePair<string, string> kvp in dataPoint.StyleProperties)
			{
				string value = kvp.Value;
				try
				{
					switch (kvp.Key)
					{
						case "NewLineBreak":
							ss.NewLineBreak = ConvertIntWithRangeChecking(value, 1, 8);
							break;
						default:
							DiagContext.Layout.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: unexpected property name '{0}'", kvp.Key);
							break;
					}
				}
				catch (FormatException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (OverflowException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (ArgumentOutOfRangeException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
			}
			return ss;
		}
		/// <summary>
		/// Kagi style. Default colours are coral/red, or black/white for empty or hatched palette
		/// entries, and are overridden by the style's background colours. Line weight is the border
		/// width in twips × CSTOCK_LINE_WIDTH_FACTOR. Reversal defaults to 4 percent.
		/// </summary>
		private SeriesStyleBase GetKagiStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStyleKagi3D ss = new SeriesStyleKagi3D();
			System.Drawing.Color defaultColor = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? System.Drawing.Color.Black : System.Drawing.Color.Coral;
			System.Drawing.Color defaultColorEnd = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? System.Drawing.Color.White : System.Drawing.Color.Red;
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			System.Drawing.Color backColorStart = LayoutUtils.ColorFromString(style.BackgroundColor, defaultColor);
			System.Drawing.Color backColorEnd = LayoutUtils.ColorFromString(style.BackgroundGradientEndColor, defaultColorEnd);
			if (RenderUtil.IsDefaultLineColor(backColorStart))
				backColorStart = defaultColor;
			if (RenderUtil.IsDefaultLineColor(backColorEnd))
				backColorEnd = defaultColorEnd;

			float lineWeight = style.DefaultBorderWidth.ToTwips() * CSTOCK_LINE_WIDTH_FACTOR;
			{
				ss.UpswingLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(backColorStart, lineWeight);
				ss.DownswingLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(backColorEnd, lineWeight);
				ss.BoxUpswingBackdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorStart);
				ss.BoxDownswingBackdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorEnd);
			}

			ss.Width = 100000;
			// defaults
			ss.ReversalType = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleKagi.ReversalAmountType.Percentage;
			ss.ReversalAmount = 4.0f;

			foreach (KeyValuePair<string, string> kvp in dataPoint.StyleProperties)
			{
				string value = kvp.Value.Trim();
				try
				{
					switch (kvp.Key)
					{
						case "ReversalAmount":
							// A trailing "%" selects a percentage reversal, so "5%" gives 5
							// percent; a bare number such as "2.5" gives a fixed amount.
							if (value.EndsWith("%"))
							{
								ss.ReversalType = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleKagi.ReversalAmountType.Percentage;
								ss.ReversalAmount = Convert.ToSingle(value.TrimEnd('%'));
							}
							else
							{
								ss.ReversalType = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleKagi.ReversalAmountType.Fixed;
								ss.ReversalAmount = Convert.ToSingle(value);
							}

							// Zero or negative amounts raise InvalidOperationException, which the
							// catch below logs as a warning.
							if (ss.ReversalAmount < float.Epsilon)
							{
								throw new InvalidOperationException("invalid ReversalAmount value");
							}
							break;
						default:
							DiagContext.Layout.TraceWarning("SeriesPointStyleProvider.GetKagiStyle: unexpected property name '{0}'", kvp.Key);
							break;
					}
				}
				catch (FormatException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (OverflowException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (ArgumentOutOfRangeException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch(InvalidOperationException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
			}
			return ss;
		}
		/// <summary>
		/// Renko style: upswing and downswing boxes default to coral and red whatever the palette
		/// entry, with a black-default border line. BoxSize defaults to 1, and StyleProperties
		/// values must be above float.Epsilon.
		/// </summary>
		private static SeriesStyleBase GetRenkoStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStyleRenko ss = new SeriesStyleRenko();
			System.Drawing.Color defaultColor = System.Drawing.Color.Coral;
			System.Drawing.Color defaultColorEnd = System.Drawing.Color.Red;

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			System.Drawing.Color backColorStart = LayoutUtils.ColorFromString(style.BackgroundColor, defaultColor);
			System.Drawing.Color backColorEnd = LayoutUtils.ColorFromString(style.BackgroundGradientEndColor, defaultColorEnd);
			if (RenderUtil.IsDefaultLineColor(backColorStart))
				backColorStart = defaultColor;
			if (RenderUtil.IsDefaultLineColor(backColorEnd))
				backColorEnd = defaultColorEnd;

			ss.Line = GetSeriesLine(style);
			ss.BoxUpswingBackdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorStart);
			ss.BoxDownswingBackdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(backColorEnd);
			ss.BoxSize = 1;

			foreach (KeyValuePair<string, string> kvp in dataPoint.StyleProperties)
			{
				string value = kvp.Value.Trim();
				try
				{
					switch (kvp.Key)
					{
						case "BoxSize":
							ss.BoxSize = Convert.ToSingle(value);

							if (ss.BoxSize < float.Epsilon)
							{
								throw new InvalidOperationException("invalid BoxSize value");
							}
							break;
						default:
							DiagContext.Layout.TraceWarning("SeriesPointStyleProvider.GetRenkoStyle: unexpected property name '{0}'", kvp.Key);
							break;
					}
				}
				catch (FormatException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (OverflowException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (ArgumentOutOfRangeException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (InvalidOperationException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
			}
			return ss;
		}
		/// <summary>
		/// Point-and-figure style: uptrend/downtrend line colours default to blue/red, or black for
		/// both with an empty or hatched palette entry. Width comes straight from the border,
		/// unscaled. BoxSize defaults to 1 and must exceed float.Epsilon; ReversalAmount defaults
		/// to 3 and accepts integers 1 to 100.
		/// </summary>
		private static SeriesStyleBase GetPointAndFigureStyle(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartDataPoint dataPoint, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember categoryMember)
		{
			SeriesStylePointAndFigure ss = new SeriesStylePointAndFigure();
			System.Drawing.Color defaultColor = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? System.Drawing.Color.Black : System.Drawing.Color.Blue;
			System.Drawing.Color defaultColorEnd = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? System.Drawing.Color.Black : System.Drawing.Color.Red;

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = dataPoint.Style;
			System.Drawing.Color backColorStart = LayoutUtils.ColorFromString(style.BackgroundColor, defaultColor);
			System.Drawing.Color backColorEnd = LayoutUtils.ColorFromString(style.BackgroundGradientEndColor, defaultColorEnd);
			float lineWeight = style.DefaultBorderWidth.ToTwips();
			LineStyle lineStyle = RenderUtil.GetBorderStyle(style);
			// Checked before the defaults are substituted: when neither colour is set and the
			// border style is None, the lines are forced solid so they remain visible.
			if (RenderUtil.IsDefaultLineColor(backColorStart) && RenderUtil.IsDefaultLineColor(backColorEnd) && lineStyle == LineStyle.None)
				lineStyle = LineStyle.Solid;
			if (RenderUtil.IsDefaultLineColor(backColorStart))
				backColorStart = defaultColor;
			if (RenderUtil.IsDefaultLineColor(backColorEnd))
				backColorEnd = defaultColorEnd;

			{
				ss.UptrendLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(backColorStart, lineWeight, lineStyle);
				ss.DowntrendLine = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(backColorEnd, lineWeight, lineStyle);
			}

			ss.BoxSize = 1;
			ss.ReversalAmount = 3;

			foreach (KeyValuePair<string, string> kvp in dataPoint.StyleProperties)
			{
				string value = kvp.Value.Trim();
				try
				{
					switch (kvp.Key)
					{
						case "BoxSize":
							ss.BoxSize = Convert.ToSingle(value);
							if (ss.BoxSize < float.Epsilon)
							{
								throw new InvalidOperationException("invalid BoxSize value");
							}
							break;
						case "ReversalAmount":
							ss.ReversalAmount = ConvertIntWithRangeChecking(value, 1, 100);
							break;
						default:
							DiagContext.Layout.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: unexpected property name '{0}'", kvp.Key);
							break;
					}
				}
				catch (FormatException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (OverflowException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (ArgumentOutOfRangeException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
				catch (InvalidOperationException ex)
				{
					DiagContext.Layout.TraceWarning(
						"SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kvp.Key, value, ex.Message
					);
				}
			}
			return ss;
		}
		/// <summary>
		/// False for Line, Plot and non-candlestick Stock types; FillMarkerStyle then derives the
		/// marker from the palette line instead of the style's fill.
		/// </summary>
		private bool IsSolid
		{
			get
			{
				return !(
						ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line ||
						ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot ||
						(ChartType == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Stock && ChartSubType != GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Candlestick)
					);
			}
		}
		/// <summary>
		/// Copies alpha, red, green and blue into a System.Drawing.Color.
		/// </summary>
		private static System.Drawing.Color ToColor(GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx value)
		{
			return System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
		}
		/// <summary>
		/// Uses the backdrop built from the style unless it is null or transparent. In that case it
		/// builds one from the palette entry: a hatch in the constant palette fore/back colours, or
		/// a solid palette colour.
		/// </summary>
		private Items.Backdrop GetSeriesBackdrop(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry paletteEntry)
		{
			Items.Backdrop result = _chartBuilder.CreateBackdrop(style);
			if (result == null || result.GraphicsBackdrop.IsTransparent)
			{
				GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop graphicsBackdrop;
				if (paletteEntry.IsHatch)
				{
					graphicsBackdrop = new Rendering.Components.Chart.Graphics.Backdrop((System.Drawing.Drawing2D.HatchStyle)paletteEntry.HatchStyle, Constants.CPALETTE_FORECOLOR, Constants.CPALETTE_BACKCOLOR);
				}
				else
				{
					graphicsBackdrop = new Rendering.Components.Chart.Graphics.Backdrop(ToColor(paletteEntry.Color));
				}
				result = new Rendering.Components.Chart.Items.Backdrop(graphicsBackdrop);
			}
			return result;
		}

		/// <summary>
		/// Series line with a black default colour and the style's own line pattern, including
		/// None.
		/// </summary>
		static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line GetSeriesLine(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
		{
			return CreateLineForSeries(style, System.Drawing.Color.Black);
		}
		/// <summary>
		/// The default colour is the palette colour, or black for empty or hatched entries. With
		/// lineStyleOverride, a style of None becomes Solid so the series line is drawn even when
		/// the style sets no border.
		/// </summary>
		static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line GetSeriesLine(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.PaletteEntry colorStyle, bool lineStyleOverride)
		{
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line line = CreateLineForSeries(style, colorStyle.IsEmpty() || colorStyle.IsHatch ? System.Drawing.Color.Black : ToColor(colorStyle.Color));
			if (lineStyleOverride && line.Style == GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.None)
			{
				line.Style = Rendering.Components.Chart.Graphics.LineStyle.Solid;
			}
			return line;
		}

		/// <summary>
		/// The border colour comes from the style; an unset or default-line colour is replaced by
		/// defaultColor, and RenderUtil takes the remaining line settings from the style.
		/// </summary>
		static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line CreateLineForSeries(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style, System.Drawing.Color defaultColor)
		{
			System.Drawing.Color color = LayoutUtils.ColorFromString(style.DefaultBorderColor, defaultColor);
			if (RenderUtil.IsDefaultLineColor(color))
			{
				color = defaultColor;
			}
			return RenderUtil.CreateGraphicsLineWithColorOverride(style, color);
		}

		/// <summary>
		/// Appends one row; called only from CreateRenderMap while it holds SyncRoot.
		/// </summary>
		private static void CreateRendererMapEntry(ThreeDeeCases is3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType chartType, int chartSubtype, Type rendererType)
		{
			rendererMap.Add(new RendererMapEntry(is3D, chartType, chartSubtype, rendererType));
		}

		/// <summary>
		/// Returns a new renderer from the first table row that matches type, subtype (or -1) and
		/// 3D mode, so row order decides. Column + Stacked in 3D skips the three J2D rows and
		/// reaches StackedBar3D. Column + Plain in 2D passes the stacked rows and matches the -1
		/// row, Bar2D. Bar-kind renderers get the validated point width; with no match an error is
		/// traced and Bar2D is returned.
		/// </summary>
		public static Renderer CreateDataRenderer(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType chartType,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype chartSubtype,
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart chart)
		{
			CreateRenderMap();

			GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IThreeDProperties t3d = chart.ThreeDProperties;
			bool is3D = t3d.Enabled;

			Renderer dataRenderer = null;

			// Iterate the renderer map looking for chart Type and subtype then instantiate the Renderer.
			lock (SyncRoot)
			{
				foreach (RendererMapEntry mapRenderer in rendererMap)
				{
					if (mapRenderer.ChartType == chartType)
					{
						if (mapRenderer.ChartSubtype == -1 || mapRenderer.ChartSubtype == (int)chartSubtype)
						{
							if (mapRenderer.Is3D == ThreeDeeCases.Any)
							{
								// Each mapped type needs a parameterless constructor; without one
								// GetConstructor yields null and the Invoke call throws.
								System.Reflection.ConstructorInfo rendererConstructor = mapRenderer.RendererType.GetConstructor(new Type[] { });
								dataRenderer = (GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renderer)rendererConstructor.Invoke(new object[] { });
								break;
							}
							else if ((mapRenderer.Is3D == ThreeDeeCases.J3D && is3D == true) ||
									 (mapRenderer.Is3D == ThreeDeeCases.J2D && is3D == false))
							{
								System.Reflection.ConstructorInfo rendererConstructor = mapRenderer.RendererType.GetConstructor(new Type[] { });
								dataRenderer = (GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Renderer)rendererConstructor.Invoke(new object[] { });
								break;
							}
						}
					}
				}
			}

			if (dataRenderer is GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.IBarKind)
			{
				GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.IBarKind bk = (GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.IBarKind)dataRenderer;
				bk.PointWidth = CoreChartBuilderBase.GetValidatedPointWidth(chart);
			}

			if (dataRenderer == null)
			{
				DiagContext.ReportObjectModel.TraceError("Unknown chart Type and Subtype combination: {0}, {1}", chartType.ToString(), chartSubtype.ToString());
				dataRenderer = new Bar2D();
			}

			return dataRenderer;
		}

		/// <summary>
		/// Double-checked creation: the outer check avoids locking once the table exists, and the
		/// inner one stops a second thread from building it again.
		/// </summary>
		private static void CreateRenderMap()
		{
			if (rendererMap == null)
			{
				lock (SyncRoot)
				{
					if (rendererMap == null)
					{
						// The list is published before it is filled. Readers that pass the outer
						// null check still block on SyncRoot in CreateDataRenderer until filling
						// ends.
						rendererMap = new List<RendererMapEntry>();

						// Inserting map entries. 
						// Note the specific ordering 2D/3D/any when chart type and subtype are the same.

						// Column
						// Stacked
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedBar));

						// Stacked 100
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedBar100));

						// Regular Column
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column, -1, typeof(Bar2D));

						// 3D
						// Stacked Column 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedBar3D));

						// Stacked Column 100 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedBar3D100Pct));

						// Regular Column 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Column, -1, typeof(Bar3D));

						// Bar
						// Stacked Bar
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedBar));

						// Stacked Bar 100 
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedBar100));

						// Dot plot
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot,
							-1, typeof(DotPlot));

						// 3D dot plots reuse the same DotPlot renderer as 2D ones.
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.DotPlot,
							-1, typeof(DotPlot));

						// Regular Bar
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar, -1, typeof(Bar2D));

						// Stacked Bar 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedBar3D));

						// Stacked Bar 100 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedBar3D100Pct));

						// Regular Bar 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bar, -1, typeof(Bar3D));

						// Area 
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedArea));

						// Stacked Area 100
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedArea100Pct));

						// Regular Area
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area, -1, typeof(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.Area));

						// 3D
						// Stacked Area 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Stacked, typeof(StackedArea3D));

						// Stacked Area 100 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.PercentStacked, typeof(StackedArea3D100Pct));

						// Regular Area 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Area, -1, typeof(Area3D));

						// Line
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Smooth, typeof(BezierLine));
						// The Smooth row must stay ahead of this -1 row; every other Line subtype
						// in 2D resolves to PlotLine.
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line, -1, typeof(PlotLine));

						// 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Smooth, typeof(Bezier3D));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Line, -1, typeof(Line3D));

						// XY Line / Plot
						// 2D
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot, 5, typeof(LineXY));
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot, 6, typeof(BezierXY));

						// 3D
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot, 5, typeof(LineXY3D));
						// These subtype-specific Plot rows precede the Any catch-all below, so
						// they win; every other Plot subtype, in either mode, reaches PlotXY.
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot, 6, typeof(BezierXY3D));

						// Any
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Plot, -1, typeof(PlotXY));

						// Doughnut
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pie, -1, typeof(Doughnut));
						// Pie and Doughnut share a renderer in each mode; the hole comes from the
						// HoleSize set in CreateSeriesStyle2D.
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Doughnut, -1, typeof(Doughnut));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pie, -1, typeof(Doughnut3D));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Doughnut, -1, typeof(Doughnut3D));

						// Funnels
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Funnel, -1, typeof(Funnel));
						// Funnel and Pyramid each map to their own renderer in 2D and in 3D.
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pyramid, -1, typeof(Pyramid));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Funnel, -1, typeof(Funnel3D));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Pyramid, -1, typeof(Pyramid3D));

						// Bubbles
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Bubble, -1, typeof(BubbleXY));

						// Stocks
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Stock,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.Candlestick, typeof(Candle));
						// Stock rows are subtype-specific with no -1 row, so any other stock
						// subtype ends in the Bar2D fallback.
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Stock,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.OpenHighLowClose, typeof(HiLoOpenClose));
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Stock,
							(int)GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype.HighLowClose, typeof(HiLoClose));

						// Three Line Breaks
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak, -1, typeof(ThreeLineBreak));
						// Three-line-break, Kagi, Renko and Gantt each have separate 2D and 3D
						// renderers; point-and-figure has one row for both modes.
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.ThreeLineBreak, -1, typeof(ThreeLineBreak3D));

						// Kagi
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Kagi, -1, typeof(Kagi));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Kagi, -1, typeof(Kagi3D));

						// P&F
						CreateRendererMapEntry(ThreeDeeCases.Any, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.PointAndFigure, -1, typeof(PointAndFigure));

						//Renko
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Renko, -1, typeof(Renko));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Renko, -1, typeof(Renko3D));

						//Gantt
						CreateRendererMapEntry(ThreeDeeCases.J2D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Gantt, -1, typeof(Gantt));
						CreateRendererMapEntry(ThreeDeeCases.J3D, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType.Gantt, -1, typeof(Gantt3D));
					}
				}
			}
		}
		/// <summary>
		/// Parses with Convert.ToSingle and accepts the inclusive range [min, max]. Format and
		/// overflow exceptions pass through, and out-of-range values throw
		/// ArgumentOutOfRangeException; the callers' loops catch all three. With [0, 100], "100"
		/// passes and "100.5" throws.
		/// </summary>
		private static float ConvertFloatWithRangeChecking(string value, float min, float max)
		{
			float ret = Convert.ToSingle(value);

			if (ret < min || ret > max)
			{
				throw new ArgumentOutOfRangeException("value", string.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
			}

			return ret;
		}
		/// <summary>
		/// Integer version: ("9", 1, 8) throws ArgumentOutOfRangeException, and a non-integer
		/// string such as "2.5" throws FormatException from Convert.ToInt32.
		/// </summary>
		private static int ConvertIntWithRangeChecking(string value, int min, int max)
		{
			int ret = Convert.ToInt32(value);

			if (ret < min || ret > max)
			{
				throw new ArgumentOutOfRangeException("value", string.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
			}

			return ret;
		}
		/// <summary>
		/// Accepts 0 to 100 inclusive and returns the number unchanged, so "5" yields 5, not 0.05.
		/// </summary>
		private static float ConvertPercentValue(string value)
		{
			return ConvertFloatWithRangeChecking(value, 0.0f, 100.0f);
		}

		/// <summary>
		/// Walks from the member up through Parent, prepending each non-empty label with " - "
		/// between them, so the result reads root first. For a leaf "B" whose parent has an empty
		/// label and whose root is "A", the result is "A - B"; a null member gives an empty string.
		/// </summary>
		protected static string GetFullMemberLabel(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChartMember member)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			while (member != null)
			{
				string memberLabel = member.Label;
				if (!string.IsNullOrEmpty(memberLabel))
				{
					if (sb.Length > 0)
						sb.Insert(0, " - ");
					sb.Insert(0, member.Label);
				}
				member = member.Parent;
			}
			return sb.ToString();
		}
	}
}
