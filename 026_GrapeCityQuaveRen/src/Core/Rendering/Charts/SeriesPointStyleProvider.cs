/*
 * Builds the drawing styles (fills, border lines, markers and data labels) for one chart series
 * and its points, and also picks the renderer object for a chart type, subtype and 3D setting. A
 * concrete subclass supplies category members, data points and legend text. DefaultStyle is built
 * once per series. GetPointStyle caches one style per category index and returns DefaultStyle for
 * charts without per-point styles. Create tries a 3D style, then a 2D style for the plot type,
 * then a plain shape with a black outline, and then attaches a marker and label through
 * InitSeriesMarker. Colors come from each point's IStyle first and otherwise from a palette entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using MarkerType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType;
	using Position = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position;
	using ThreeDPropertiesDrawingStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ThreeDPropertiesDrawingStyle;
	using HatchStyle = System.Drawing.Drawing2D.HatchStyle;
	using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
	using ChartSubtype = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype;
	/// <summary>
	/// Abstract base that turns a series' data points into SeriesPointStyle objects; subclasses
	/// decide how category members, data points and legend text are looked up for a given category
	/// and series index.
	/// </summary>
	internal abstract class SeriesPointStyleProvider : ChartRendererBase
	{
		#region Fields

		readonly ChartLayoutBuilder _chartBuilder;
		/// <summary>
		/// Cached from the builder in the constructor, where it is only used to size the per-point
		/// style cache.
		/// </summary>
		readonly ChartDataBase _dataCube;
		/// <summary>
		/// Index of this series among the plain series; it selects the palette entry, the preset
		/// marker shape and the data point passed to GetDataPoint.
		/// </summary>
		readonly int _plainSeriesIndex;
		/// <summary>
		/// Built lazily by DefaultStyle; it stays null until the first access, and Create relies on
		/// that order to avoid re-entering itself.
		/// </summary>
		SeriesPointStyle _defaultStyle = null;

		readonly bool _hasPerPointStyles;
		/// <summary>
		/// Per-category cache filled on demand by GetPointStyle. It is only allocated when
		/// per-point styles are used, so it stays null for price-change charts.
		/// </summary>
		readonly SeriesPointStyle[] _styles;
		readonly ChartType _plotType;
		readonly ChartSubtype _plotSubType;
		/// <summary>
		/// Marker shapes handed out in turn to series whose marker type is Auto, picked as series
		/// index modulo the array length.
		/// </summary>
		static readonly LegendMarker.MarkerType[] _presetsForStandardChart = new LegendMarker.MarkerType[] { LegendMarker.MarkerType.Square, LegendMarker.MarkerType.Circle, LegendMarker.MarkerType.Diamond, LegendMarker.MarkerType.Triangle, LegendMarker.MarkerType.Cross };
		static readonly LegendMarker.MarkerType[] _presetsForLegacy3DChart = new LegendMarker.MarkerType[] { LegendMarker.MarkerType.Circle, LegendMarker.MarkerType.Cross, LegendMarker.MarkerType.Plus, LegendMarker.MarkerType.Triangle, LegendMarker.MarkerType.Square };
		/// <summary>
		/// Either of the two preset arrays above, chosen once in the constructor from the chart
		/// type.
		/// </summary>
		LegendMarker.MarkerType[] _presetMarkerTypes;

		const float ThinLineWeightFactor = 0.66f;

		#region Static Fields

		/// <summary>
		/// Renderer registrations, built once by EnsureFactoryMap. Volatile so the unlocked null
		/// check there reads the current reference.
		/// </summary>
		volatile static List<RendererRegistration> _factoryMap = null;
		/// <summary>
		/// Guards both the one-time filling of the registration list and every scan of it.
		/// </summary>
		static readonly object _mapLock = new object();

		#endregion

		#endregion

		#region Constructors

		public SeriesPointStyleProvider(ChartLayoutBuilder chartBuilder, ChartType plotType, ChartSubtype plotSubType, int plainSeriesIndex)
		{
			_chartBuilder = chartBuilder;
			_dataCube = _chartBuilder.ChartDataSource;
			_plainSeriesIndex = plainSeriesIndex;
			_plotType = plotType;
			_plotSubType = plotSubType;

			// Price-change charts get no per-point styles, so every point of such a series shares
			// DefaultStyle.
			_hasPerPointStyles = !ChartExtensions2.IsPriceChangeChart(chartBuilder.Chart.Type);

			// The cache has one slot per plain category member, so GetPointStyle must be called
			// with an index below PlainCategoryMembersCount.
			if (_hasPerPointStyles)
				_styles = new SeriesPointStyle[_dataCube.PlainCategoryMembersCount];

			// DotPlot charts use the second preset list and all other chart types use the standard
			// list; for example series 7 gets index 7 % 5 = 2, a Diamond in the standard list and
			// a Plus in the DotPlot list.
			_presetMarkerTypes = chartBuilder.Chart.Type != ChartType.DotPlot ? _presetsForStandardChart : _presetsForLegacy3DChart;
		}

		#endregion Constructors

		#region Protected Properties

		protected IChart Chart
		{
			get
			{
				return _chartBuilder.Chart;
			}
		}

		protected ChartDataBase SeriesData
		{
			get
			{
				return _chartBuilder.ChartDataSource;
			}
		}

		#endregion Protected Properties

		#region Public Properties

		/// <summary>
		/// Series-level style, used for the legend entry and as the template that per-point styles
		/// copy their marker and, for Line and Scatter, their series style from.
		/// </summary>
		public SeriesPointStyle DefaultStyle
		{
			get
			{
				if (_defaultStyle == null)
				{
					PaletteEntry paletteEntry;

					// In a one-figure chart the palette is indexed per category, so the
					// series-level style gets an empty palette entry and falls back to colors from
					// the point style or black.
					if (IsThisOneFigureChart)
						paletteEntry = PaletteEntry.Empty;
					else
						paletteEntry = _chartBuilder.Palette[_plainSeriesIndex];

					// Passing a null category member marks this as the series style. That makes
					// Create skip its own DefaultStyle lookup, which would otherwise recurse while
					// _defaultStyle is still null.
					_defaultStyle = this.Create(null, paletteEntry, 0);
					// Create hides every style from the legend by default; the series style turns
					// it back on with the subclass's legend text.
					_defaultStyle.SeriesStyle.DisplayInLegend = true;
					_defaultStyle.SeriesStyle.LegendText = this.GetLegendText(_plainSeriesIndex);
				}

				return _defaultStyle;
			}
		}

		public bool HasPerPointStyles
		{
			get { return _hasPerPointStyles; }
		}

		#endregion Public Properties

		#region Protected Properties and Methods

		/// <summary>
		/// True when the whole chart is one figure (such as a pie) whose categories, not series,
		/// carry the colors and legend entries.
		/// </summary>
		bool IsThisOneFigureChart
		{
			get { return _chartBuilder.IsThisOneFigureChart; }
		}

		ChartType PlotType
		{
			get { return _plotType; }
		}

		ChartSubtype PlotSubtype
		{
			get { return _plotSubType; }
		}

		/// <summary>
		/// Supplies the legend caption for the series at the given plain series index.
		/// </summary>
		protected abstract string GetLegendText(int plainSeriesIndex);

		#endregion

		// public member funcs

		#region Public Methods

		public SeriesPointStyle GetPointStyle(int i)
		{
			// Returns the style for category index i, building it on first request and reusing the
			// cached instance afterwards.
			int categoryMemberIndex;
			PaletteEntry paletteEntry;
			IChartMember categoryMember;

			// Charts without per-point styles never touch the cache, so any index returns the
			// shared series style.
			if (!this.HasPerPointStyles)
				return this.DefaultStyle;

			if (_styles[i] == null)
			{
				//Gets Style for specified index
				categoryMember = this.GetCategoryMember(i);
				// A missing category member makes Create treat the call as a series-level style,
				// and its data point is then read at category 0.
				categoryMemberIndex = (categoryMember == null) ? 0 : i;
				// One-figure charts color each category with its own palette entry; a pie with
				// three categories uses Palette[2] for point 2, while other charts use the series'
				// entry for every point.
				var plainSeriesIndex = IsThisOneFigureChart ? i : _plainSeriesIndex;
				paletteEntry = _chartBuilder.Palette[plainSeriesIndex];
				_styles[i] = this.Create(categoryMember, paletteEntry, categoryMemberIndex);
			}

			return _styles[i];
		}

		#endregion

		// protected member funcs

		#region Protected Methods

		protected abstract IChartMember GetCategoryMember(int categoryIndex);

		/// <summary>
		/// Returns the data point whose style, marker and label settings drive the style for the
		/// given category and series.
		/// </summary>
		protected abstract IChartDataPoint GetDataPoint(int categoryIndex, int plainSeriesIndex);

		/// <summary>
		/// Builds one SeriesPointStyle. A null category member means the series style; otherwise a
		/// style for that category's point.
		/// </summary>
		SeriesPointStyle Create(IChartMember categoryMember, PaletteEntry paletteEntry, int categoryMemberIndex)
		{
			LegendMarker marker;
			IChartDataPoint dataPoint;
			SeriesStyle2 seriesStyle;

			// The data point is read at categoryMemberIndex, which GetPointStyle sets to 0 when
			// the category member is missing.
			dataPoint = this.GetDataPoint(categoryMemberIndex, _plainSeriesIndex);
			seriesStyle = null;

			// The null check on categoryMember must come first. Evaluating DefaultStyle while
			// building the default itself would call Create again before _defaultStyle is
			// assigned.
			if (categoryMember != null && this.DefaultStyle != null)
			{
				// Line and Scatter points reuse a copy of the series style, so all points of a
				// line share its look.
				if (this.PlotType == ChartType.Line || this.PlotType == ChartType.Scatter)
					seriesStyle = this.DefaultStyle.SeriesStyle.Clone();
			}

			if (seriesStyle == null)
			{
				// 3D charts try the 3D mapping first; it returns null for Pie, Bubble, plain
				// Scatter and unlisted types, which then fall through to the 2D mapping.
				if (_chartBuilder.Is3DChart)
					seriesStyle = this.Get3DSeriesStyle(dataPoint, paletteEntry, categoryMember);
			}
			if (seriesStyle == null)
				seriesStyle = this.Get2DSeriesStyle(dataPoint, paletteEntry, categoryMember);

			// Reached when neither mapping knows the type or stock subtype; a shape with a black
			// outline and the point's fill keeps rendering going.
			if (seriesStyle == null)
			{
				seriesStyle = new ShapeSeriesStyle
				{
					Line = new StrokeStyle(System.Drawing.Color.Black),
					Backdrop = GetBackdrop(dataPoint.Style, paletteEntry)
				};
			}

			// Styles stay out of the legend unless a one-figure chart gives each category its own
			// entry, labelled with the full category path.
			seriesStyle.DisplayInLegend = false;
			if (_chartBuilder.IsThisOneFigureChart && categoryMember != null)
			{
				seriesStyle.DisplayInLegend = true;
				seriesStyle.LegendText = BuildCategoryLabel(categoryMember);
			}

			// The series style of a one-figure chart takes its start or rotation angle from the 3D
			// inclination, converted from degrees to radians; an inclination of 30 gives about
			// 0.5236, and no inclination gives 0.
			if (_chartBuilder.IsThisOneFigureChart && categoryMember == null)
			{
				var threeDProperties = _chartBuilder.Chart.ThreeDProperties;
				var angle = (threeDProperties.Inclination ?? 0) * 0.017453292f;
				if (seriesStyle is PieSeriesStyle pieStyle)
					pieStyle.StartAngle = angle;
				if (seriesStyle is FunnelSeriesStyle neddleStyle)
					neddleStyle.RotationAngle = angle;
			}

			IDataLabel dataLabel = dataPoint.DataLabel;
			marker = null;
			// A marker exists when one is set explicitly, when the label is shown (the label hangs
			// off the marker), or for plain scatter and dot plot charts, which draw points as
			// markers.
			if (dataPoint.Marker.Type != MarkerType.Auto || dataLabel.Visible || _chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
			{
				marker = new LegendMarker();
				marker.Visible = true;
			}

			// The marker is never null here, because a visible label is one of the conditions that
			// created it.
			if (dataLabel.Visible)
			{
				IStyle labelStyle = dataLabel.Style;
				ChartLabel label = new ChartLabel();
				label.Backdrop = _chartBuilder.CreateBackdrop(labelStyle);
				label.BorderLine = ChartStyleMapper.CreateGraphicsLine(labelStyle);
				label.Font = _chartBuilder.CreateGraphicsTextStyle(dataLabel.Style);
				if (dataLabel.Rotation.HasValue)
					label.Font.Angle = dataLabel.Rotation.Value;
				// The label text is the point value as is.
				label.Format = "{0}";
				// Bar and DotPlot labels with Auto position are placed to the Right; every other
				// case maps the requested position directly.
				label.Placement = (this.PlotType == ChartType.Bar || this.PlotType == ChartType.DotPlot) && dataLabel.Position == Position.Auto
					? ChartStyleMapper.MapPosition(Position.Right)
					: ChartStyleMapper.MapPosition(dataLabel.Position);
				marker.Label = label;
			}

			if (marker != null)
			{
				// Whether the marker belongs to the series style or to a single point changes how
				// its shape is chosen.
				this.InitSeriesMarker(ref marker, creatingSeriesStyle: (categoryMember == null), dataPoint, paletteEntry);
			}

			return new SeriesPointStyle(seriesStyle, marker)
			{
				ShowBeginEndMarkersOnly = dataPoint.ShowBeginEndMarkersOnly
			};
		}

		/// <summary>
		/// Fills in marker size, shape, fill and outline. The marker is passed by ref because plain
		/// scatter and dot plot points replace it with the series marker instance.
		/// </summary>
		void InitSeriesMarker(ref LegendMarker marker, bool creatingSeriesStyle, IChartDataPoint dataPoint, PaletteEntry paletteEntry)
		{
			// Size and shape start from the point's own marker settings; the branches below may
			// override both.
			marker.Size = (int)dataPoint.Marker.Size.ToTwips();
			marker.Type = ChartStyleMapper.MapMarkerType(dataPoint.Marker.Type);

			marker.Is3D = _chartBuilder.Is3DChart;

			if (creatingSeriesStyle)
			{
				// Auto markers on the series style take a preset shape by series index, so
				// neighbouring series get different shapes.
				if (dataPoint.Marker.Type == MarkerType.Auto)
				{
					marker.Type = this._presetMarkerTypes[this._plainSeriesIndex % _presetMarkerTypes.Length];
				}
				else
				{
					marker.Type = ChartStyleMapper.MapMarkerType(dataPoint.Marker.Type);
				}
			}
			else
			{
				//copy the default shape and size
				if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
				{
					marker = this.DefaultStyle.Marker;
					return;
				}
				else if (this.DefaultStyle.Marker != null)
					marker.Type = this.DefaultStyle.Marker.Type;
			}

			if (_chartBuilder.IsPlainScatterChart || _chartBuilder.IsDotPlotChart)
			{
				IStyle pointStyle = dataPoint.Style;
				// A Default shape means no usable shape was resolved. Scatter falls back to a
				// square of the default size; dot plot takes the series preset and keeps an
				// explicit size when one is given.
				if (marker.Type == LegendMarker.MarkerType.Default)
				{
					if (!_chartBuilder.IsDotPlotChart)
					{
						marker.Type = LegendMarker.MarkerType.Square;
						marker.Size = (int)ChartConstants.CDEF_MARKER_SIZE.ToTwips();
					}
					else
					{
						marker.Type = _presetMarkerTypes[_plainSeriesIndex % _presetMarkerTypes.Length];
						if (!dataPoint.Marker.Size.IsUndefined)
							marker.Size = (int)dataPoint.Marker.Size.ToTwips();
						else
							marker.Size = (int)ChartConstants.CDEF_MARKER_SIZE.ToTwips();
					}
				}

				// The fill comes from the point style, or from the palette when that fill is
				// missing or transparent.
				marker.Backdrop = this.GetBackdrop(pointStyle, paletteEntry).GraphicsBackdrop;
				Color color = Color.Transparent;
				float weight = ChartConstants.CLINE_WEIGHT.ToTwips();
				Color outlineColor;
				if (!_chartBuilder.IsDotPlotChart)
				{
					// Scatter markers are outlined only if the point style names a border color;
					// otherwise the outline stays transparent.
					outlineColor = GetColorOverride(pointStyle.DefaultBorderColor, color);
					if (ChartStyleMapper.IsDefaultLineColor(outlineColor))
						outlineColor = color;
				}
				else
				{
					// Dot plot markers are drawn hollow: the fill color moves to a 1pt outline and
					// the fill becomes transparent.
					outlineColor = marker.Backdrop.Color;
					weight = new Length("1pt").ToTwips();
					marker.Backdrop.Color = System.Drawing.Color.Transparent;
				}
				LineStyle style = LineStyle.Solid;

				marker.Line = new StrokeStyle(outlineColor, weight, style);
			}
			else
			{
				// Bubble charts and one-figure charts draw no point markers, though the marker
				// object still carries the label and colors.
				if (PlotType == ChartType.Bubble || _chartBuilder.IsThisOneFigureChart)
					marker.Type = LegendMarker.MarkerType.None;

				IStyle pointStyle = dataPoint.Style;
				// Line, Scatter and non-candlestick Stock markers are filled with the line color.
				// Other types use a black-default outline and the point or palette fill.
				if (!IsRequireHatch)
				{
					marker.Line = GetLineStyle(pointStyle, paletteEntry, true);
					marker.Backdrop = new Backdrop2(marker.Line.Color);
				}
				else
				{
					marker.Line = GetLineStyle(pointStyle);
					marker.Backdrop = GetBackdrop(pointStyle, paletteEntry).GraphicsBackdrop;
				}
				// Markers always get a thin outline regardless of the series line weight.
				marker.Line.Weight = 1;

				// A marker with no outline style still gets one, drawn in its fill color, so its
				// edge is visible.
				if (marker.Line.Style == LineStyle.None)
				{
					marker.Line.Style = LineStyle.Solid;
					marker.Line.Color = marker.Backdrop.Color;
				}
			}
		}

		/// <summary>
		/// Maps the plot type to a 2D series style, filling it from the point style and palette
		/// entry; unknown types and stock subtypes give null.
		/// </summary>
		SeriesStyle2 Get2DSeriesStyle(IChartDataPoint dataPoint, PaletteEntry paletteEntry, IChartMember categoryMember)
		{
			SeriesStyle2 seriesStyle = null;
			IStyle pointStyle = dataPoint.Style;

			switch (this.PlotType)
			{
				case ChartType.Column:
				case ChartType.Bar:
				case ChartType.Area:
				case ChartType.Gantt:
				case ChartType.DotPlot:
					seriesStyle = new ShapeSeriesStyle
					{
						Backdrop = GetBackdrop(pointStyle, paletteEntry),
						BorderLine = GetLineStyle(pointStyle)
					};
					break;
				case ChartType.Line:
				case ChartType.Scatter:
					ShapeSeriesStyle categoryStyle;

					// Smooth subtypes use the smoothed line style class; all other Line and
					// Scatter subtypes draw straight segments.
					if (PlotSubtype == ChartSubtype.Smooth || PlotSubtype == ChartSubtype.SmoothLine)
						 categoryStyle = new SmoothLineSeriesStyle();
					else
						categoryStyle = new ShapeSeriesStyle();

					//Thses chart types don't need borders
					if( !_chartBuilder.IsPlainScatterChart && _plotType != ChartType.DotPlot )
					{
						categoryStyle.Line = GetLineStyle(pointStyle, paletteEntry, true);
						// A border width of exactly 1pt is replaced by the chart's default line
						// weight; any other width is kept.
						if (dataPoint.Style.DefaultBorderWidth == new Length("1pt"))
						{
							categoryStyle.Line.Weight = ChartConstants.CHART_LINE_DEFAULTWEIGHT.ToTwips();
						}
					}
					seriesStyle = categoryStyle;
					break;

				case ChartType.Bubble:
					{
						BubbleSeriesStyle bubbleStyle = new BubbleSeriesStyle
						{
							Backdrop = GetBackdrop(pointStyle, paletteEntry),
							BorderLine = GetLineStyle(pointStyle)
						};

						MarkerType shape = dataPoint.Marker.Type;
						// Auto bubble shape becomes a circle; any explicit marker type sets the
						// bubble shape.
						bubbleStyle.BubbleShape = shape == MarkerType.Auto ? LegendMarker.MarkerType.Circle : ChartStyleMapper.MapMarkerType(shape);

						seriesStyle = bubbleStyle;
					}
					break;

				case ChartType.Pie:
				case ChartType.Doughnut:
					PieSeriesStyle pieStyle = new PieSeriesStyle
					{
						Backdrop = GetBackdrop(pointStyle, paletteEntry),
						BorderLine = GetLineStyle(pointStyle),
						HoleSize = 0,
						ExplodeFactor = 0
					};
					//define hole size if chart is Doughnut
					if (PlotType == ChartType.Doughnut)
						pieStyle.HoleSize = 0.4f;
					//define explosion for chart with explosion subtype
					if (PlotSubtype == ChartSubtype.Exploded)
						pieStyle.ExplodeFactor = 0.2f;

					// Labels go outside the slices for any position except Auto and Center.
					bool outside = dataPoint.DataLabel.Position != Position.Auto && dataPoint.DataLabel.Position != Position.Center;
					pieStyle.OutsideLabels = outside;
					seriesStyle = pieStyle;
					break;

				case ChartType.Funnel:
				case ChartType.Pyramid:
					seriesStyle = this.GetFunnelPyramidStyle(paletteEntry, dataPoint, categoryMember);
					break;

				case ChartType.ThreeLineBreak:
					seriesStyle = Get3LineBreakStyle(dataPoint, categoryMember);
					break;

				case ChartType.Kagi:
					seriesStyle = this.GetKagiStyle(paletteEntry, dataPoint, categoryMember);
					break;

				case ChartType.Renko:
					seriesStyle = GetRenkoStyle(dataPoint, categoryMember);
					break;

				case ChartType.PointAndFigure:
					seriesStyle = GetPointAndFigureStyle(paletteEntry, dataPoint, categoryMember);

					break;

				case ChartType.Stock:
					// Only the three stock subtypes have styles; any other subtype leaves the
					// style null and Create falls back to a plain shape.
					switch (this.PlotSubtype)
					{
						case ChartSubtype.OpenHighLowClose:
						case ChartSubtype.HighLowClose:
							seriesStyle = GetStockOHLCStyle(pointStyle, paletteEntry);
							break;

						case ChartSubtype.Candlestick:
							seriesStyle = GetStockCandlestickStyle(pointStyle, paletteEntry);
							break;

						default:
							Trace.TraceError("unknown subtype for stock chart");
							break;
					}
					break;

				default:
					Trace.TraceError("unknown chart type");
					break;
			}
			return seriesStyle;
		}

		/// <summary>
		/// Maps the plot type to a 3D series style, or null when the type is drawn with its 2D
		/// style.
		/// </summary>
		SeriesStyle2 Get3DSeriesStyle(IChartDataPoint dataPoint, PaletteEntry paletteEntry, IChartMember categoryMember)
		{
			var props = _chartBuilder.Chart.ThreeDProperties;

			SeriesStyle2 seriesStyle = null;
			IStyle pointStyle = dataPoint.Style;

			switch (this.PlotType)
			{
				case ChartType.Column:
				case ChartType.Bar:
					BarSeriesStyle barStyle = new BarSeriesStyle
					{
						Backdrop = this.GetBackdrop(pointStyle, paletteEntry),
						BorderLine = GetLineStyle(pointStyle),
						BarType = props.DrawingStyle == ThreeDPropertiesDrawingStyle.Cylinder ? BarStyle.Cylinder : BarStyle.Bar
					};
					seriesStyle = barStyle;
					break;

				case ChartType.Line:
				case ChartType.Scatter:
				case ChartType.Area:
				{
					// Plain scatter has no 3D style, so it is handled by the 2D mapping instead.
					if (_plotType == ChartType.Scatter && _plotSubType == ChartSubtype.Plain)
						break;

					ErrorBarStyle catStyle;

					if (_plotSubType == ChartSubtype.Smooth || _plotSubType == ChartSubtype.SmoothLine)
						catStyle = new LineSeriesStyle();
					else
						catStyle = new ErrorBarStyle();

					if (PlotType == ChartType.Line)
					{
						// 3D lines are filled with their own line color, so markers that overlap
						// the line do not show a different color.
						catStyle.BorderLine = GetLineStyle(pointStyle, paletteEntry, true);
						// do not draw markers overlap line with its color
						catStyle.LineBackdrop = catStyle.Backdrop = new BackdropElement(new Backdrop2(catStyle.BorderLine.Color));
					}
					else
					{
						catStyle.Backdrop = this.GetBackdrop(pointStyle, paletteEntry);
						catStyle.LineBackdrop = catStyle.Backdrop;
						catStyle.BorderLine = GetLineStyle(pointStyle);
					}

					// Thickness copies the border weight before the Line and Plain subtypes reset
					// that weight below, so the ribbon keeps the weight the user asked for.
					catStyle.Width = 100000;
					catStyle.Thickness = catStyle.BorderLine.Weight;

					switch (PlotSubtype)
					{
						case ChartSubtype.Line:
						case ChartSubtype.Plain:
							catStyle.BorderLine.Weight = ChartConstants.CLINE_WEIGHT.ToTwips();
							break;
					}

					seriesStyle = catStyle;
				}
				break;

				case ChartType.Pie:
				// Pie and Bubble fall through to the 2D mapping in Create.
				case ChartType.Bubble:
					break;
				case ChartType.Pyramid:
				case ChartType.Funnel:
					{
						BarSeriesStyle ringStyle = new BarSeriesStyle
						{
							Backdrop = GetBackdrop(pointStyle, paletteEntry),
							BorderLine = GetLineStyle(pointStyle),
							BarType = props.DrawingStyle == ThreeDPropertiesDrawingStyle.Cylinder ? BarStyle.Cylinder : BarStyle.Bar
						};
						seriesStyle = ringStyle;
					}
				break;

				default:
					break;
			}

			return seriesStyle;
		}

		/// <summary>
		/// Open-high-low-close and high-low-close bars draw all three strokes with one shared
		/// StrokeStyle, thinned to 0.66 of the point's line weight; a 20-twip line becomes 13.2.
		/// </summary>
		static SeriesStyle2 GetStockOHLCStyle(IStyle style, PaletteEntry paletteEntry)
		{
			// parameters for OHLC chart
			SeriesStyle2 seriesStyle;
			OhlcStyle ohlcStyle = new OhlcStyle();

			StrokeStyle ndHiLoLine = GetLineStyle(style, paletteEntry, true);
			ndHiLoLine.Weight *= 0.66f;

			ohlcStyle.HiloLine = ndHiLoLine;
			ohlcStyle.OpenLine = ndHiLoLine;
			ohlcStyle.CloseLine = ndHiLoLine;
			seriesStyle = ohlcStyle;

			return seriesStyle;
		}

		/// <summary>
		/// Candlesticks fill rising bodies from BackgroundColor and falling bodies from
		/// BackgroundGradientEndColor, falling back to the palette color (black for empty or
		/// hatched entries) and to white.
		/// </summary>
		static SeriesStyle2 GetStockCandlestickStyle(IStyle style, PaletteEntry paletteEntry)
		{
			// parameters for candlestick chart
			CandlestickStyle candlestickStyle = new CandlestickStyle();

			var brush = paletteEntry.IsEmpty() ?
				Color.Black :
				paletteEntry.IsHatch ? Color.Black : GetColor(paletteEntry.Color);
			var downDefaultColor = Color.White;

			var upSwingColor = GetColorOverride(style.BackgroundColor, brush);
			var downSwingColor = GetColorOverride(style.BackgroundGradientEndColor, downDefaultColor);
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor))
				upSwingColor = brush;
			if (ChartStyleMapper.IsDefaultLineColor(downSwingColor))
				downSwingColor = downDefaultColor;

			// The body border is thinned by the same 0.66 factor; the wick is a separate copy
			// recolored to the rising color.
			StrokeStyle bodyBorder = GetLineStyle(style, paletteEntry, true);
			bodyBorder.Weight *= 0.66f;
			var wickLine = bodyBorder.Clone() as StrokeStyle;
			wickLine.Color = upSwingColor;

			candlestickStyle.BodyBorder = bodyBorder;
			candlestickStyle.WickLine = wickLine;

			GradientType gradientType = ChartStyleMapper.GetGradientType(style);
			// Hatched palettes swap fore and back colors between rising and falling bodies so the
			// two stay distinct.
			if (paletteEntry.IsHatch)
			{
				candlestickStyle.BodyUpswingBk = new BackdropElement(new Backdrop2((HatchStyle)paletteEntry.HatchStyle, ChartConstants.CPALETTE_FORECOLOR, ChartConstants.CPALETTE_BACKCOLOR));
				candlestickStyle.BodyDownswingBk = new BackdropElement(new Backdrop2((HatchStyle)paletteEntry.HatchStyle, ChartConstants.CPALETTE_BACKCOLOR, ChartConstants.CPALETTE_FORECOLOR));
			}
			else
			{
				// A gradient on the point style blends rising to falling colors inside rising
				// bodies; falling bodies are always solid.
				candlestickStyle.BodyUpswingBk = new BackdropElement(gradientType != GradientType.None
									? new Backdrop2(gradientType, upSwingColor, downSwingColor)
									: new Backdrop2(upSwingColor));
				candlestickStyle.BodyDownswingBk = new BackdropElement(new Backdrop2(downSwingColor));
			}

			return candlestickStyle;
		}

		/// <summary>
		/// Builds the funnel or pyramid style. Fill and border apply to every point; shape settings
		/// are set only on the series style.
		/// </summary>
		SeriesStyle2 GetFunnelPyramidStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
		{
			// parameters for Funnel and Pyramid points are applied to the data series
			var funnelPyramidStyle = new FunnelSeriesStyle();

			IStyle pointStyle = dataPoint.Style;
			funnelPyramidStyle.Backdrop = GetBackdrop(pointStyle, paletteEntry);
			funnelPyramidStyle.BorderLine = GetLineStyle(pointStyle);

			// parameters for Funnel and Pyramid are applied to each data point once
			if (categoryMember == null)
			{
				LabelsPlacement placement = LabelsPlacement.Right;
				bool outside = true;
				// Left-side positions put labels outside on the left and right-side ones outside
				// on the right; any other position keeps labels inside the shapes.
				switch (dataPoint.DataLabel.Position)
				{
					case Position.Left:
					case Position.BottomLeft:
					case Position.TopLeft:
						placement = LabelsPlacement.Left;
						break;
					case Position.Right:
					case Position.BottomRight:
					case Position.TopRight:
						break;
					default:
						outside = false;
						break;
				}

				funnelPyramidStyle.OutsideLabels = outside;
				funnelPyramidStyle.OutsideLabelsPlacement = placement;

				// Defaults in percent, before user overrides from the point's style properties are
				// applied.
				funnelPyramidStyle.MinPointHeight = 5; //%
				funnelPyramidStyle.PointGapPct = 5; //%
				funnelPyramidStyle.BaseStyle = PlotType == ChartType.Pyramid ? BaseStyle.CircularBase : BaseStyle.SquareBase;
				funnelPyramidStyle.CalloutLine = new StrokeStyle(Color.Black, ChartConstants.CLINE_WEIGHT.ToTwips());
				funnelPyramidStyle.NeckWidth = 5.0f;
				funnelPyramidStyle.NeckHeight = 5.0f;
				funnelPyramidStyle.FunnelStyle = FunnelStyle.YIsHeight;

				// apply parameters stored in DataPoint.StyleParameters
				foreach (KeyValuePair<string, string> kv in dataPoint.StyleProperties)
				{
					string value = kv.Value;
					try
					{
						switch (kv.Key)
						{
							case "MinPointHeight":
								// Percentage keys must parse as numbers within 0 to 100, so "120"
								// throws ArgumentOutOfRangeException and the default of 5 stays.
								funnelPyramidStyle.MinPointHeight = GetPercentageValue(value);
								break;
							case "PointGap":
								funnelPyramidStyle.PointGapPct = GetPercentageValue(value);
								break;
							case "BaseStyle":
								// Enum.Parse throws ArgumentException for a name that is not a
								// member, which the last catch below handles.
								funnelPyramidStyle.BaseStyle = (BaseStyle)Enum.Parse(typeof(BaseStyle), value);
								break;
							case "NeckWidth":
								funnelPyramidStyle.NeckWidth = GetPercentageValue(value);
								break;
							case "NeckHeight":
								funnelPyramidStyle.NeckHeight = GetPercentageValue(value);
								break;
							case "FunnelStyle":
								funnelPyramidStyle.FunnelStyle = (FunnelStyle)Enum.Parse(typeof(FunnelStyle), value);
								break;
							default:
								Trace.TraceWarning("SeriesPointStyleProvider.GetFunnelPyramidStyle: unexpected property name '{0}'", kv.Key);
								break;
						}
					}
					catch (FormatException e)
					{
						Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
					}
					catch (OverflowException e)
					{
						Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
					}
					catch (ArgumentOutOfRangeException e)
					{
						Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
					}
					catch (ArgumentException e)
					{
						Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
					}
				}
			}
			return funnelPyramidStyle;
		}

		/// <summary>
		/// Three-line-break boxes use BackgroundColor for rising boxes and
		/// BackgroundGradientEndColor for falling ones, defaulting to white and black, with
		/// NewLineBreak read from the point's style properties.
		/// </summary>
		static SeriesStyle2 Get3LineBreakStyle(IChartDataPoint dataPoint, IChartMember categoryMember)
		{
			// parameters for 3LineBreak chart are applied to the data series
			ChartStyle threeLineBreakStyle = new ChartStyle();

			Color defaultDownColor = Color.Black;
			Color defaultUpColor = Color.White;

			IStyle pointStyle = dataPoint.Style;
			var upSwingColor = GetColorOverride(pointStyle.BackgroundColor, defaultUpColor);
			var downSwingColor = GetColorOverride(pointStyle.BackgroundGradientEndColor, defaultDownColor);
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor))
				upSwingColor = defaultUpColor;
			if (ChartStyleMapper.IsDefaultLineColor(downSwingColor))
				downSwingColor = defaultDownColor;

			threeLineBreakStyle.Line = GetLineStyle(pointStyle);
			// Box outlines are forced visible even when the style asks for no border.
			if (threeLineBreakStyle.Line.Style == LineStyle.None)
				threeLineBreakStyle.Line.Style = LineStyle.Solid;
			GradientType gradientType = ChartStyleMapper.GetGradientType(pointStyle);
			threeLineBreakStyle.BoxUpswingBackdrop = new BackdropElement(gradientType != GradientType.None ? new Backdrop2(gradientType, upSwingColor, downSwingColor) : new Backdrop2(upSwingColor));
			threeLineBreakStyle.BoxDownswingBackdrop = new BackdropElement(new Backdrop2(downSwingColor));
			// Default count of lines that a reversal has to break, overridable through the
			// NewLineBreak style property.
			threeLineBreakStyle.NewLineBreak = 3;

			// apply parameters stored in DataPoint.StyleParameters
			foreach (KeyValuePair<string, string> kv in dataPoint.StyleProperties)
			{
				string value = kv.Value;
				try
				{
					switch (kv.Key)
					{
						case "NewLineBreak":
							// Must be a whole number from 1 to 8; "2.5" fails as a FormatException
							// and "9" as out of range, and either leaves 3 in place.
							threeLineBreakStyle.NewLineBreak = GetNumberValue(value, 1, 8);
							break;
						default:
							Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: unexpected property name '{0}'", kv.Key);
							break;
					}
				}
				catch (FormatException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (OverflowException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (ArgumentOutOfRangeException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
			}

			return threeLineBreakStyle;
		}

		/// <summary>
		/// Kagi lines take BackgroundColor for upswings and BackgroundGradientEndColor for
		/// downswings; the defaults are Coral and Red, or black and white when the palette entry is
		/// empty or hatched.
		/// </summary>
		SeriesStyle2 GetKagiStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
		{
			// parameters for Kagi chart are applied to the data series
			BoxStyle kagiStyle = new BoxStyle();

			var brush = paletteEntry.IsEmpty() ?
				Color.Black :
				paletteEntry.IsHatch ? Color.Black : Color.Coral;

			var defaultUpColor = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? Color.White : Color.Red;
			IStyle pointStyle = dataPoint.Style;
			var upSwingColor = GetColorOverride(pointStyle.BackgroundColor, brush);
			var downSwingColor = GetColorOverride(pointStyle.BackgroundGradientEndColor, defaultUpColor);
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor))
				upSwingColor = brush;
			if (ChartStyleMapper.IsDefaultLineColor(downSwingColor))
				downSwingColor = defaultUpColor;

			// Line width is the point's border width scaled by 0.66.
			float lineWidth = pointStyle.DefaultBorderWidth.ToTwips() * 0.66f; //same as prewidth value for candlestick chart
			kagiStyle.UpswingLine = new StrokeStyle(upSwingColor, lineWidth);
			kagiStyle.DownswingLine = new StrokeStyle(downSwingColor, lineWidth);
			kagiStyle.BoxUpswingBackdrop = new Backdrop2(upSwingColor);
			kagiStyle.BoxDownswingBackdrop = new Backdrop2(downSwingColor);
			kagiStyle.Width = 100000;
			// Default reversal is 4 percent, replaced only by a valid ReversalAmount property.
			kagiStyle.ReversalType = CandlestickStyle2.ReversalAmountType.Percentage;
			kagiStyle.ReversalAmount = 4;

			// apply parameters stored in DataPoint.StyleProperties
			foreach (KeyValuePair<string, string> kv in dataPoint.StyleProperties)
			{
				string value = kv.Value.Trim();

				try
				{
					switch (kv.Key)
					{
						case "ReversalAmount":
							CandlestickStyle2.ReversalAmountType reversalType;
							float reversalAmount;
							// A trailing percent sign selects a percentage reversal, otherwise a
							// fixed amount: "5%" gives Percentage 5, "2" gives Fixed 2.
							if (value.EndsWith("%"))
							{
								reversalType = CandlestickStyle2.ReversalAmountType.Percentage;
								reversalAmount = Convert.ToSingle(value.TrimEnd('%'));
							}
							else
							{
								reversalType = CandlestickStyle2.ReversalAmountType.Fixed;
								reversalAmount = Convert.ToSingle(value);
							}
							// Zero or negative amounts are rejected through the
							// InvalidOperationException handler, which keeps the default.
							if (reversalAmount < Single.Epsilon)
								throw new InvalidOperationException("invalid ReversalAmount value");
							kagiStyle.ReversalType = reversalType;
							kagiStyle.ReversalAmount = reversalAmount;
							break;
						default:
							Trace.TraceWarning("SeriesPointStyleProvider.GetKagiStyle: unexpected property name '{0}'", kv.Key);
							break;
					}
				}
				catch (FormatException e)
				{
					Trace.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kv.Key, value, e.Message);
				}
				catch (OverflowException e)
				{
					Trace.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kv.Key, value, e.Message);
				}
				catch (ArgumentOutOfRangeException e)
				{
					Trace.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kv.Key, value, e.Message);
				}
				catch (InvalidOperationException e)
				{
					Trace.TraceWarning(
						"SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}",
						kv.Key, value, e.Message);
				}
			}

			return kagiStyle;
		}

		/// <summary>
		/// Renko boxes use BackgroundColor for rising boxes and BackgroundGradientEndColor for
		/// falling ones, defaulting to Coral and Red, with a box size of 1 unless a valid BoxSize
		/// property overrides it.
		/// </summary>
		static SeriesStyle2 GetRenkoStyle(IChartDataPoint dataPoint, IChartMember categoryMember)
		{
			// parameters for Renko chart are applied to the data series
			RenkoSeriesStyle renkoStyle = new RenkoSeriesStyle();

			Color defaultBrush = Color.Coral;
			Color defaultDownBrush = Color.Red;

			IStyle pointStyle = dataPoint.Style;
			var upSwingColor = GetColorOverride(pointStyle.BackgroundColor, defaultBrush);
			var downSwingColor = GetColorOverride(pointStyle.BackgroundGradientEndColor, defaultDownBrush);
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor))
				upSwingColor = defaultBrush;
			if (ChartStyleMapper.IsDefaultLineColor(downSwingColor))
				downSwingColor = defaultDownBrush;

			renkoStyle.Line = GetLineStyle(pointStyle);
			renkoStyle.BoxUpswingBackdrop = new Backdrop2(upSwingColor);
			renkoStyle.BoxDownswingBackdrop = new Backdrop2(downSwingColor);
			renkoStyle.BoxSize = 1;

			// apply parameters stored in DataPoint.StyleParameters
			foreach (KeyValuePair<string, string> kv in dataPoint.StyleProperties)
			{
				string value = kv.Value.Trim();
				try
				{
					switch (kv.Key)
					{
						case "BoxSize":
							float boxSize = Convert.ToSingle(value);
							// A box size below Single.Epsilon, such as "0" or "-1", is logged and
							// the default of 1 is kept.
							if (boxSize < Single.Epsilon)
								throw new InvalidOperationException("invalid BoxSize value");
							renkoStyle.BoxSize = boxSize;
							break;
						default:
							Trace.TraceWarning("SeriesPointStyleProvider.GetRenkoStyle: unexpected property name '{0}'", kv.Key);
							break;
					}
				}
				catch (FormatException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (OverflowException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (ArgumentOutOfRangeException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (InvalidOperationException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.Get3LineBreakStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
			}

			return renkoStyle;
		}

		/// <summary>
		/// Point-and-figure columns draw uptrend and downtrend strokes in BackgroundColor and
		/// BackgroundGradientEndColor, defaulting to Blue and Red, or to black for empty or hatched
		/// palette entries.
		/// </summary>
		static SeriesStyle2 GetPointAndFigureStyle(PaletteEntry paletteEntry, IChartDataPoint dataPoint, IChartMember categoryMember)
		{
			// parameters for PointAndFigure chart are applied to the data series
			IRenkoStyle pointAndFigureStyle = new IRenkoStyle();

			var brush = paletteEntry.IsEmpty() ?
				Color.Black :
				paletteEntry.IsHatch ? Color.Black : Color.Blue;

			var defaultUpColor = paletteEntry.IsEmpty() || paletteEntry.IsHatch ? Color.Black : Color.Red;
			IStyle pointStyle = dataPoint.Style;
			var upSwingColor = GetColorOverride(pointStyle.BackgroundColor, brush);
			var downSwingColor = GetColorOverride(pointStyle.BackgroundGradientEndColor, defaultUpColor);
			float borderWidth = pointStyle.DefaultBorderWidth.ToTwips();
			LineStyle borderStyle = ChartStyleMapper.GetBorderStyle(pointStyle);
			// When neither color is set and the border style is None, the strokes are made solid
			// so the columns are visible. This must run before the defaults below replace the
			// colors.
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor) && ChartStyleMapper.IsDefaultLineColor(downSwingColor) && borderStyle == LineStyle.None)
				borderStyle = LineStyle.Solid;
			if (ChartStyleMapper.IsDefaultLineColor(upSwingColor))
				upSwingColor = brush;
			if (ChartStyleMapper.IsDefaultLineColor(downSwingColor))
				downSwingColor = defaultUpColor;

			pointAndFigureStyle.UptrendLine = new StrokeStyle(upSwingColor, borderWidth, borderStyle);
			pointAndFigureStyle.DowntrendLine = new StrokeStyle(downSwingColor, borderWidth, borderStyle);
			// Defaults are a box size of 1 and a reversal of 3 boxes; the style properties can set
			// a positive box size and a whole-number reversal from 1 to 100.
			pointAndFigureStyle.BoxSize = 1;
			pointAndFigureStyle.ReversalAmount = 3;

			// apply parameters stored in DataPoint.StyleParameters
			foreach (KeyValuePair<string, string> kv in dataPoint.StyleProperties)
			{
				string value = kv.Value.Trim();
				try
				{
					switch (kv.Key)
					{
						case "BoxSize":
							float boxSize = Convert.ToSingle(value);
							if (boxSize < Single.Epsilon)
								throw new InvalidOperationException("invalid BoxSize value");
							pointAndFigureStyle.BoxSize = boxSize;
							break;
						case "ReversalAmount":
							pointAndFigureStyle.ReversalAmount = GetNumberValue(value, 1, 100);
							break;
						default:
							Trace.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: unexpected property name '{0}'", kv.Key);
							break;
					}
				}
				catch (FormatException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (OverflowException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (ArgumentOutOfRangeException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
				catch (InvalidOperationException e)
				{
					Trace.TraceWarning("SeriesPointStyleProvider.GetPointAndFigureStyle: failed to apply '{0}' property value: '{1}'. Exception: {2}", kv.Key, value, e.Message);
				}
			}

			return pointAndFigureStyle;
		}

		/// <summary>
		/// Converts the library color to a System.Drawing color, keeping alpha.
		/// </summary>
		static Color GetColor(GrapeCity.QuaveRen.Extensibility.Drawing.ColorEx value)
		{
			return Color.FromArgb(value.A, value.R, value.G, value.B);
		}

		/// <summary>
		/// Whether markers take the point or palette fill (true) rather than the line color
		/// (false). Line and Scatter never do; Stock does only for candlesticks; every other type
		/// does.
		/// </summary>
		bool IsRequireHatch
		{
			get
			{
				ChartType plotType = this.PlotType;
				if (plotType == ChartType.Scatter || plotType == ChartType.Line)
					return false;
				if (plotType == ChartType.Stock)
					return PlotSubtype == ChartSubtype.Candlestick;
				return true;
			}
		}

		/// <summary>
		/// Returns the style's own fill unless it is missing or fully transparent. In that case the
		/// fill comes from the palette entry: a hatch in the palette fore and back colors, or a
		/// solid palette color.
		/// </summary>
		BackdropElement GetBackdrop(IStyle style, PaletteEntry paletteEntry)
		{
			BackdropElement seriesBackdrop = this._chartBuilder.CreateBackdrop(style);
			if (seriesBackdrop == null || seriesBackdrop.GraphicsBackdrop.IsTransparent )
			{
				Backdrop2 hatchBackdrop;
				if (paletteEntry.IsHatch)
					hatchBackdrop = new Backdrop2((HatchStyle)paletteEntry.HatchStyle, ChartConstants.CPALETTE_FORECOLOR, ChartConstants.CPALETTE_BACKCOLOR);
				else
					hatchBackdrop = new Backdrop2(GetColor(paletteEntry.Color));
				seriesBackdrop = new BackdropElement(hatchBackdrop);
			}
			return seriesBackdrop;
		}

		/// <summary>
		/// Border line from the style with black as the fallback color.
		/// </summary>
		static StrokeStyle GetLineStyle(IStyle style)
		{
			return GetLineStyle(style, System.Drawing.Color.Black);
		}

		static StrokeStyle GetLineStyle(IStyle style, PaletteEntry colorStyle, bool lineStyleOverride)
		{
			// Empty or hatched palette entries fall back to black, since only a solid palette
			// color can tint a line.
			Color defaultColor = colorStyle.IsEmpty() || colorStyle.IsHatch ? System.Drawing.Color.Black : GetColor(colorStyle.Color);
			StrokeStyle lineStyle = GetLineStyle(style, defaultColor);
			// With the override set, a None line style becomes Solid so the series line is always
			// drawn.
			if (lineStyleOverride)
			{
				if (lineStyle.Style == LineStyle.None)
					lineStyle.Style = LineStyle.Solid;
			}
			return lineStyle;
		}

		/// <summary>
		/// The style's DefaultBorderColor wins unless it is absent or maps to the chart's default
		/// line color, in which case defaultColor is used.
		/// </summary>
		static StrokeStyle GetLineStyle(IStyle style, System.Drawing.Color defaultColor)
		{
			var colorOverride = GetColorOverride(style.DefaultBorderColor, defaultColor);
			if (ChartStyleMapper.IsDefaultLineColor(colorOverride))
				colorOverride = defaultColor;
			return ChartStyleMapper.CreateGraphicsLineWithColorOverride(style, colorOverride);
		}

		#region Factory stuff

		/// <summary>
		/// Which 3D setting a renderer registration applies to: either, 3D only, or 2D only.
		/// </summary>
		enum ThreeDeeCases
		{
			Any,
			ThreeD,
			TwoD,
		}

		/// <summary>
		/// One entry in the renderer lookup table; a ChartSubtype of -1 matches any subtype.
		/// </summary>
		struct RendererRegistration
		{
			public readonly ThreeDeeCases Is3D;
			public readonly ChartType ChartType;
			public readonly int ChartSubtype;
			public readonly Type RendererType;

			public RendererRegistration(ThreeDeeCases _is3D, ChartType _chartType, int _chartSubtype, Type _rendererType)
			{
				Is3D = _is3D;
				ChartType = _chartType;
				ChartSubtype = _chartSubtype;
				RendererType = _rendererType;
			}
		}

		/// <summary>
		/// Only called from EnsureFactoryMap while the lock is held and the list has just been
		/// created.
		/// </summary>
		static void AddItem(ThreeDeeCases is3D, ChartType chartType, int chartSubtype, Type rendererType)
		{
			_factoryMap.Add(new RendererRegistration(is3D, chartType, chartSubtype, rendererType));
		}

		/// <summary>
		/// Picks a renderer by scanning the registrations in order and instantiating the first
		/// match through its public parameterless constructor. For example 2D Column subtype 1
		/// gives PercentStackedBarRenderer and subtype 2 gives DefaultChartDataRenderer.
		/// </summary>
		public static ChartSeriesBase2 CreateDataRenderer(ChartType chartType, ChartSubtype chartSubtype, IChart chart)
		{
			EnsureFactoryMap();

			bool is3D = chart.ThreeDProperties.Enabled;

			ChartSeriesBase2 styleProvider = null;

			// The list is published before it is filled, so this lock makes a reader wait until
			// EnsureFactoryMap has finished adding items.
			lock (_mapLock) // ensure map content integrity
			{
				foreach (RendererRegistration item in _factoryMap)
				{
					if (item.ChartType != chartType) continue;
					// Specific subtypes are registered before the -1 wildcard of the same type and
					// dimension; since the first match wins, that order decides which renderer is
					// used.
					if (item.ChartSubtype != -1 && item.ChartSubtype != (int)chartSubtype) continue;

					if (item.Is3D != ThreeDeeCases.Any &&
						(item.Is3D == ThreeDeeCases.TwoD && is3D ||
						item.Is3D == ThreeDeeCases.ThreeD && !is3D))
						continue;

					styleProvider = (ChartSeriesBase2)item.RendererType.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
					break;
				}
			}

			// Bar renderers also need the point width computed from the chart.
			if (styleProvider is BarDataRenderer)
				((BarDataRenderer)styleProvider).PointWidth = ChartLayoutBuilder.CalculatePointWidth(chart);
			// Any unregistered combination, such as a Stock chart with another subtype, gets a
			// default renderer and an error trace.
			if (styleProvider == null)
			{
				Trace.TraceError("Unknown chart Type and Subtype combination: {0}, {1}", chartType.ToString(), chartSubtype.ToString());
				styleProvider = new DefaultChartDataRenderer();
			}
			return styleProvider;
		}

		/// <summary>
		/// Fills the registration list once. The unlocked check skips the lock after setup, and the
		/// second check inside the lock stops two threads from both filling it.
		/// </summary>
		static void EnsureFactoryMap()
		{
			var map = SeriesPointStyleProvider._factoryMap;
			if (map == null) // first checkpoint, no lock
			{
				lock (_mapLock) // initialize once
				{
					if (SeriesPointStyleProvider._factoryMap == null)
					{
						SeriesPointStyleProvider._factoryMap = new List<RendererRegistration>();

						AddItem(ThreeDeeCases.TwoD, ChartType.Column, 0, typeof(BarSeriesRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Column, 1, typeof(PercentStackedBarRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Column, -1, typeof(DefaultChartDataRenderer));

						AddItem(ThreeDeeCases.ThreeD, ChartType.Column, 0, typeof(ShapedBarRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Column, 1, typeof(PercentStackedShapedBarRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Column, -1, typeof(DefaultChart3DDataRenderer));

						AddItem(ThreeDeeCases.TwoD, ChartType.Bar, 0, typeof(BarSeriesRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Bar, 1, typeof(PercentStackedBarRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.DotPlot, -1, typeof(ColumnBarChart));
						AddItem(ThreeDeeCases.ThreeD, ChartType.DotPlot, -1, typeof(ColumnBarChart));
						AddItem(ThreeDeeCases.TwoD, ChartType.Bar, -1, typeof(DefaultChartDataRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Bar, 0, typeof(ShapedBarRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Bar, 1, typeof(PercentStackedShapedBarRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Bar, -1, typeof(DefaultChart3DDataRenderer));

						AddItem(ThreeDeeCases.TwoD, ChartType.Area, 0, typeof(AreaDataRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Area, 1, typeof(StackedAreaDataRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Area, -1, typeof(DefaultAreaDataRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Area, 0, typeof(StackedAreaRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Area, 1, typeof(PercentStackedAreaRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Area, -1, typeof(DefaultArea3DDataRenderer));

						AddItem(ThreeDeeCases.TwoD, ChartType.Line, 3, typeof(LineWithMarkersDataRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Line, -1, typeof(LineSeries2));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Line, 3, typeof(Line3DWithMarkersDataRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Line, -1, typeof(BackdropLineSeries));

						AddItem(ThreeDeeCases.TwoD, ChartType.Scatter, 5, typeof(RangeSeriesBase));
						AddItem(ThreeDeeCases.TwoD, ChartType.Scatter, 6, typeof(ScatterSmoothDataRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Scatter, 5, typeof(RangeAreaSeries));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Scatter, 6, typeof(LineShapeRenderer));
						AddItem(ThreeDeeCases.Any, ChartType.Scatter, -1, typeof(RangeInvisibleSeries));

						AddItem(ThreeDeeCases.TwoD, ChartType.Pie, -1, typeof(PieChart));
						AddItem(ThreeDeeCases.TwoD, ChartType.Doughnut, -1, typeof(PieChart));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Pie, -1, typeof(PieSeriesRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Doughnut, -1, typeof(PieSeriesRenderer));

						AddItem(ThreeDeeCases.TwoD, ChartType.Funnel, -1, typeof(FunnelSeriesRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Pyramid, -1, typeof(StackedBarRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Funnel, -1, typeof(FunnelSeries));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Pyramid, -1, typeof(ShapeBarRenderer));

						AddItem(ThreeDeeCases.Any, ChartType.Bubble, -1, typeof(BubbleChart));

						AddItem(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.Candlestick, typeof(StockChart));
						AddItem(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.HighLowClose, typeof(HiLoSeries));
						AddItem(ThreeDeeCases.Any, ChartType.Stock, (int)ChartSubtype.OpenHighLowClose, typeof(OpenCloseSeries));

						AddItem(ThreeDeeCases.TwoD, ChartType.ThreeLineBreak, -1, typeof(ColumnChartRenderer));
						AddItem(ThreeDeeCases.ThreeD, ChartType.ThreeLineBreak, -1, typeof(Column3DChartRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Kagi, -1, typeof(TrendSeries));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Kagi, -1, typeof(CandlestickSeries));
						AddItem(ThreeDeeCases.Any, ChartType.PointAndFigure, -1, typeof(OpenCloseRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Renko, -1, typeof(ChartRenderer3));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Renko, -1, typeof(Renko3DDataRenderer));
						AddItem(ThreeDeeCases.TwoD, ChartType.Gantt, -1, typeof(ColumnSeries));
						AddItem(ThreeDeeCases.ThreeD, ChartType.Gantt, -1, typeof(ColumnShapeSeries));
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Parses a float and throws ArgumentOutOfRangeException outside [min..max].
		/// Convert.ToSingle reads with the current culture and throws FormatException on
		/// non-numeric text.
		/// </summary>
		static float GetValue(string value, float min, float max)
		{
			float val = Convert.ToSingle(value);
			if (val < min || val > max)
				throw new ArgumentOutOfRangeException("value", String.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
			return val;
		}

		/// <summary>
		/// Integer version of GetValue; non-integer text such as "2.5" throws FormatException.
		/// </summary>
		static int GetNumberValue(string value, int min, int max)
		{
			int val = Convert.ToInt32(value);
			if (val < min || val > max)
				throw new ArgumentOutOfRangeException("value", String.Format(CultureInfo.InvariantCulture, "valid range is [{0}..{1}]", min, max));
			return val;
		}

		static float GetPercentageValue(string value)
		{
			return GetValue(value, 0, 100);
		}

		/// <summary>
		/// Joins the labels from the root down to this member with " - ", so "Apples" under "Fruit"
		/// gives "Fruit - Apples". Empty labels are skipped without an extra separator.
		/// </summary>
		protected static string BuildCategoryLabel(IChartMember member)
		{
			StringBuilder sb = new StringBuilder();

			while (member != null)
			{
				if (!String.IsNullOrEmpty(member.Label))
				{
					if (sb.Length > 0)
						sb.Insert(0, " - ");
					sb.Insert(0, member.Label);
				}

				member = member.Parent;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns the parsed color, or defaultColor when the input gives an empty color.
		/// </summary>
		static Color GetColorOverride(string input, Color defaultColor)
		{
			var newColor = ColorExtension.ToColor(input);
			if (!newColor.IsEmpty)
				return newColor;
			else
				return defaultColor;
		}

		#endregion
	}
}
