/*
 * Models a chart series: it holds the chart type, axes, area and legend links, style properties,
 * and either hand-entered points or data-source bindings, and turns them into the core objects the
 * renderer draws. Data reaches the renderer through CachedData, a PointData array rebuilt on
 * demand from the data source or from the Points collection. Which source wins is decided by
 * comparing bind, points and cache generation counters, all drawn from one per-series sequence.
 * GetCoreSeries and createCoreLayer read that cache through private provider classes, build a
 * style object from the custom properties and palette, and attach per-point style overrides.
 * Setters validate through CheckPropertiesValidity and roll back on ArgumentException; nested
 * converters feed the designer's property grid, and the mouse handlers drive tooltips from the
 * core series built last.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// A series is what draws the marks. It contains the geometry, its styles and the data that is plotted.
	/// A series is always associated with a ChartArea.
	///
	/// </summary>"Series_Class_Desc"/>
	[Serializable]
	[DesignerSerializer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[System.ComponentModel.TypeConverter(typeof(SeriesTypeConverter))]
	public sealed class Series : MouseEnabledComponent, StandardProperties
	{
		/// <summary>
		/// Set the visual type of the series. This determines if the series is represented as a bar, line, point etc.
		/// </summary>"Series_Type"/>
		private ChartType _type;
		/// <summary>
		/// Controls the detailed look of the series.
		/// </summary>"Series_Properties"/>
		private CustomProperties _properties = new CustomProperties();
		/// <summary>
		/// Whether or not this series shows up in the legend.
		/// </summary>"Series_DisplayInLegend"/>
		private bool _displayInLegend = true;
		/// <summary>
		/// Used to set custom text for legend. If LegendText is not empty, legend will consist of 
		///	LegendText if 'DisplayInLegend' set to true.
		/// </summary>"Series_LegendText"/>
		private string _legendText = string.Empty;

		/// <summary>
		/// Holds DataProvider objects; DependsOnSeries scans it for references to other series,
		/// including references nested one level inside formula providers.
		/// </summary>
		private System.Collections.ArrayList _dataProviders = new System.Collections.ArrayList();

		/// <summary>
		/// X axis the series is plotted against; the AxisX setter detaches the previous axis from
		/// this series only after the change notification has succeeded.
		/// </summary>
		private AxisBase _axisX;

		private AxisBase _axisY;

		/// <summary>
		/// Area the series belongs to; assigning it through ChartArea can also replace or clear
		/// both axes.
		/// </summary>
		private ChartArea _chartArea;

		private Legend _legend;

		private DataPointsCollection _points;

		/// <summary>
		/// Data-source column used for X values; null, empty or whitespace-only means X is not
		/// bound.
		/// </summary>
		private string _valueMemberX;

		/// <summary>
		/// Y column names; a non-blank value makes IsBound true, which lets
		/// IncreaseBindDataGeneration advance the bind generation without being forced.
		/// </summary>
		private string _valueMembersY;

		private GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection _annotations;

		/// <summary>
		/// Palette chosen for this series; None makes ApplyPaletteSettings fall back to the palette
		/// of the root property holder.
		/// </summary>
		private ColorPalette _colorPalette;

		private LegendMode _legendItemsMode;

		/// <summary>
		/// Set to true by the ChartArea setter, even when null is assigned.
		/// </summary>
		internal bool chartAreaSetExplicitly;

		/// <summary>
		/// Set to true by the Legend setter, whatever value is assigned.
		/// </summary>
		internal bool legendSetExplicitly;

		/// <summary>
		/// Core view built by GetCoreSeries and reused until the series is dirty or a different
		/// nonzero generation is requested; the mouse handlers read its layer to show tooltips. It
		/// is excluded from serialization.
		/// </summary>
		[NonSerialized]
		private GrapeCity.QuaveRen.Chart.Core.Objects.SeriesView _coreSeries;


		/// <summary>
		///Determines how the "legend item" look is built for this serie. Usually the graph
		/// implementation decides how to create legend items. The user can override this behavior,
		/// and force the legend items to be created by series or by points. This mostly matters in
		/// pie charts like graphs.
		/// The default is 'Auto', which leaves the decision to the control implementation.
		/// </summary>"Series_LegendItemsMode"/>
		/// <summary>
		/// Controls the z-order of the series. Usually series are drawn in the order they were added to
		/// the control. Using this property the user can draw some series below or over others. When no values are
		/// set all the z-order values are equal to Nan and the series are drawn in the order they were added.
		/// </summary>"Series_ZOrder"/>
		private float _zOrder = float.NaN;

		/// <summary>
		/// Visibility flag; the setter marks the series dirty on every assignment, even when the
		/// value does not change.
		/// </summary>
		private bool _visible = true;

		/// <summary>
		/// Looks up the configuration for the current chart type on every read, so it follows Type
		/// changes without any caching here.
		/// </summary>
		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartTypeConfig ChartConfig
		{
			get
			{
				return ChartConfigData.GetConfig(_type);
			}
		}

		/// <summary>
		/// Once a parent is attached, the root property holder may now be reachable, so the palette
		/// is reapplied; with ColorPalette None this lets the series pick up the chart-wide
		/// palette.
		/// </summary>
		internal override void AttachParent(IGraphItem parent)
		{
			base.AttachParent(parent);
			ApplyPaletteSettings(_colorPalette, _properties, ChartConfig, false);
		}

		/// <summary>
		/// Creates the points, properties and annotations, each attached to this series, before the
		/// type is set, because the Type setter reconfigures custom properties on both the series
		/// and its points.
		/// </summary>
		public Series()
		{
			initPointsCollection(new DataPointsCollection(), false);
			((IGraphItem)_properties).AttachParent(this);
			_annotations = new GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection();
			((IGraphItem)_annotations).AttachParent(this);
			Type = ChartType.Bar2D;
		}

		public Series(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Runs the default constructor first so every collection exists, then loads the XML into
		/// it. A caller-supplied context is used as is; without one, a from-XML context over the
		/// same document is created.
		/// </summary>
		public Series(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			// A null XmlResolver keeps XmlDocument from resolving external entities or DTDs while
			// the string is parsed.
			doc.XmlResolver = null;
			doc.Load(new System.IO.StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		[GraphXmlNonSerializable]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Xml
		{
			// Reads the series from an XML string the same way as the XML constructor, but always
			// with a fresh from-XML context.
			set
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(new System.IO.StringReader(value));
				FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
			}
			// Writes the series under an element named after its full type name and returns the
			// document's markup. The name list passed to ToXml holds the links to other chart
			// objects (legend, area, both axes) and Name.
			get
			{
				XmlDocument doc = new XmlDocument();

				XmlNode me = ToXml(this.GetType().Namespace + "." + this.GetType().Name,
					new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false),
					new string[] { "Legend", "ChartArea", "AxisX", "AxisY", "Name" });
				doc.AppendChild(me);
				return doc.InnerXml;
			}
		}


		/// <summary>
		/// Replaces the points collection and subscribes to its Change event, so later edits
		/// advance the points generation. With forcePointsChanged true the change is signalled at
		/// once, which Clone relies on so that the copied points reach CachedData.
		/// </summary>
		internal void initPointsCollection(DataPointsCollection newPoints, bool forcePointsChanged)
		{
			_points = newPoints;
			((IGraphItem)_points).AttachParent(this);
			_points.Change += new System.EventHandler(points_changed);
			if (forcePointsChanged)
			{
				points_changed(this, null);
			}
		}


		/// <summary>
		/// Any edit to the points takes a new number from the per-series sequence as the points
		/// generation, then lets the owning collection update bind generations.
		/// </summary>
		private void points_changed(object sender, System.EventArgs e)
		{
			_pointsGeneration = _dataGenerationSequence.Next;
			NotifyParentToIncreaseBindDataGeneration();
		}

		/// <summary>
		/// Advances the bind generation only when the series is bound (non-blank ValueMembersY) or
		/// the caller forces it; otherwise an unbound series keeps its hand-entered points as the
		/// source for CachedData.
		/// </summary>
		internal void IncreaseBindDataGeneration(bool forceIncrease)
		{
			if (IsBound | forceIncrease)
			{
				_bindDataGeneration = _dataGenerationSequence.Next;
			}
		}

		private bool IsBound
		{
			get { return !IsValueMemberEmpty(_valueMembersY); }
		}

		/// <summary>
		/// Null, empty and whitespace-only names all count as empty; for example "  " is empty.
		/// </summary>
		private bool IsValueMemberEmpty(string value)
		{
			return value == null || value.Trim().Length == 0;
		}

		/// <summary>
		/// The parent is cast to SeriesCollection; a series with no parent skips the notification.
		/// </summary>
		private void NotifyParentToIncreaseBindDataGeneration()
		{
			SeriesCollection coll = (SeriesCollection)Parent;
			if (coll != null)
			{
				coll.IncreaseBindDataGenerationOnChildren(this);
			}
		}

		/// <summary>
		/// Returns the data the renderer sees and refreshes it lazily. Binding wins whenever its
		/// generation is newer than the cache, even if the points changed more recently; otherwise
		/// a newer points generation rebuilds from Points. Example: the points are edited (points
		/// generation 1), then ValueMembersY is set (bind generation 2); the next read binds, and
		/// the cache generation becomes 2.
		/// </summary>
		internal PointData[] CachedData
		{
			get
			{
				if (_bindDataGeneration > _cachedDataGeneration)
				{
					transferBinding2Cache();
				}
				else if (_pointsGeneration > _cachedDataGeneration)
				{
					transferPoints2Cache();
				}

				// Walks to the top of the parent chain to find the chart-level property holder,
				// which knows whether the control is in design mode.
				IGraphItem graphItem = this;
				while (graphItem.Parent != null)
				{
					graphItem = graphItem.Parent;
				}

				SharpGraphPropertyHolder holder = graphItem as SharpGraphPropertyHolder;
				// In design mode an empty cache is answered with generated sample data so the
				// chart is not blank on the design surface; the cache itself stays empty.
				if (holder != null && holder.IsDesignMode)
				{
					if (cachedData == null || cachedData.Length == 0)
					{
						return DummyData;
					}
				}

				return cachedData;
			}
		}

		/// <summary>
		/// Chart types for which DummyData generates price-like sample points instead of the
		/// generic sample values.
		/// </summary>
		private bool IsFinancialChart(ChartType type)
		{
			return type == ChartType.Candle || type == ChartType.HiLo ||
				type == ChartType.HiLoOpenClose || type == ChartType.Kagi ||
				type == ChartType.Kagi3D || type == ChartType.PointAndFigure ||
				type == ChartType.Renko || type == ChartType.Renko3D ||
				type == ChartType.ThreeLineBreak || type == ChartType.ThreeLineBreak3D;
		}

		/// <summary>
		/// Generic sample data has ten points with four Y values each, from 10 upwards; the
		/// financial minimum is the base of the values made by CreateFinancialDummyData.
		/// </summary>
		private const int DummyDataCount = 10;
		private const int DummySeriesCount = 4;
		private const double DummyValueMin = 10;
		private const double DummyValueMax = 100;
		private const double FinancialDummyValueMin = 50;
		private const double FinancialDummyValueMax = 70;

		/// <summary>
		/// Fixed seed shared by all series, so generic sample values follow one repeatable sequence
		/// per process; which series gets which values depends on the order in which they are
		/// generated.
		/// </summary>
		private static Random random = new Random(32784748);
		[NonSerialized]
		private int _currentGeneration = -1;

		/// <summary>
		/// Generated once and kept until Type changes, which clears it. Financial types get
		/// CreateFinancialDummyData. Other types get ten points with four values each from
		/// GetNextDummyValue, with an X value only when the chart type is not categorical;
		/// categorical types get a null X.
		/// </summary>
		private PointData[] DummyData
		{
			get
			{
				if (dummyData == null && IsFinancialChart(_type))
				{
					dummyData = CreateFinancialDummyData(ChartConfig);
				}
				if (dummyData == null)
				{
					dummyData = new PointData[DummyDataCount];
					for (int j = 0; j < DummyDataCount; ++j)
					{
						object[] yValues = new object[DummySeriesCount];
						for (int i = 0; i < DummySeriesCount; ++i)
						{
							yValues[i] = GetNextDummyValue();
						}
						object xValue = null;
						if (!ChartConfig.IsCategorical)
						{
							xValue = GetNextDummyValue();
						}
						dummyData[j] = new PointData(xValue, yValues);
					}
				}
				return dummyData;
			}
		}

		/// <summary>
		/// Builds fifteen points whose X is the point index. Each point gets four whole numbers
		/// from 50 to 69, sorted, and in 49 of 100 cases the middle two are swapped. baseMap then
		/// orders them lowest, highest, then the two middle values, and only the first
		/// RequiredSeriesCount of those are kept. Example: 62, 55, 68, 57 sort to 55, 57, 62, 68
		/// and yield 55, 68, 57, 62 without a swap.
		/// </summary>
		private PointData[] CreateFinancialDummyData(ChartTypeConfig config)
		{
			// A local generator with a fixed seed makes the financial sample identical on every
			// call.
			var rng = new Random(1735);

			PointData[] dataArray = new PointData[15];
			for (int i = 0; i < dataArray.Length; ++i)
			{
				var yValues = new double[4];
				for (int j = 0; j < yValues.Length; ++j)
				{
					yValues[j] = FinancialDummyValueMin + (int)(20 * rng.NextDouble());
				}
				Array.Sort(yValues);
				if (rng.Next(100) > 50)
				{
					double t = yValues[1];
					yValues[1] = yValues[2];
					yValues[2] = t;
				}
				var baseMap = new[] {0,3,1,2};
				var yvs = new object[config.RequiredSeriesCount];
				for (int j = 0; j < yvs.Length; j++)
				{
					yvs[j] = yValues[baseMap[j]];
				}
				dataArray[i] = new PointData(i, yvs);
			}
			return dataArray;
		}


		/// <summary>
		/// Starts empty rather than null so Length can be read before the first refresh; Clone sets
		/// it to null but also forces a new points generation, so it is rebuilt before use.
		/// </summary>
		private PointData[] cachedData = new PointData[0];
		/// <summary>
		/// Null means the sample data has not been generated yet.
		/// </summary>
		private PointData[] dummyData = null;
		/// <summary>
		/// Index of the point whose text is in the system tooltip; -1 means none is shown.
		/// </summary>
		private int systemTooltipItem = -1;
		/// <summary>
		/// Returns a whole number from 10 to 99: 10 plus the truncated product of 90 and a value in
		/// [0, 1). For example, 0.5 gives 10 + 45 = 55.
		/// </summary>
		private static double GetNextDummyValue()
		{
			return DummyValueMin + (int)((DummyValueMax - DummyValueMin) * random.NextDouble());
		}

		/// <summary>
		/// Reads the data source from the root control, lets BindingUtil compute the points, and
		/// replaces a null result with an empty array. Setting the cache generation to the bind
		/// generation stops CachedData from binding again until that generation advances.
		/// </summary>
		private void transferBinding2Cache()
		{
			IGraphItem graphItem = this;
			while (graphItem != null && graphItem.Parent != null)
			{
				graphItem = graphItem.Parent;
			}

			SharpGraphPropertyHolder holder = graphItem as SharpGraphPropertyHolder;
			object dataSource = holder != null ? holder.control.DataSource : null;
			cachedData = BindingUtil.CalculateSeriesData(this, dataSource);
			if (cachedData == null)
			{
				cachedData = new PointData[0];
			}
			_cachedDataGeneration = _bindDataGeneration;
		}

		/// <summary>
		/// All three counters start at 0 and take values from one sequence whose first Next is 1,
		/// so any change makes its counter exceed the cache generation.
		/// </summary>
		private int _bindDataGeneration = 0;
		private int _pointsGeneration = 0;
		private int _cachedDataGeneration = 0;

		/// <summary>
		/// Pre-increments, so successive calls yield 1, 2, 3; one instance per series keeps the
		/// bind and points generations comparable.
		/// </summary>
		[Serializable]
		private class DataGenerationSequence
		{
			private int curGeneration;
			public int Next { get { return ++curGeneration; } }
		}

		private DataGenerationSequence _dataGenerationSequence = new DataGenerationSequence();

		/// <summary>
		/// Copies each DataPoint into a PointData. Y values flagged as dates are held as OLE
		/// Automation doubles and are turned back into DateTime; the others stay doubles. The empty
		/// flag is carried over, and the cache generation becomes the points generation.
		/// </summary>
		private void transferPoints2Cache()
		{
			int count = _points.Count;
			cachedData = new PointData[count];
			for (int i = 0; i < count; i++)
			{
				DataPoint point = _points[i];
				var yValue = new object[point.YValues.innerData.Length];
				for (int j = 0; j < point.YValues.innerData.Length; j++)
				{
					if (point.YValues.IsDateTime(j))
						yValue[j] = DateTime.FromOADate(point.YValues.innerData[j]);
					else
						yValue[j] = point.YValues.innerData[j];
				}
				cachedData[i] = new PointData(point.XValue, yValue);
				cachedData[i].IsEmpty = point.IsEmpty;
			}
			_cachedDataGeneration = _pointsGeneration;
		}

		/// <summary>
		/// Converts PointData back into DataPoints: each Y value goes through TryToGetDouble and is
		/// flagged as a date when its runtime type is DateTime. A null Y value sets badPoint and
		/// stops the loop, so later entries keep 0; badPoint is passed to the DataPoint constructor
		/// with the X value.
		/// </summary>
		internal static DataPointsCollection getPointsCollectionFromArray(PointData[] pointsArray)
		{
			DataPointsCollection points = new DataPointsCollection();
			for (int i = 0; i < pointsArray.Length; i++)
			{
				PointData pointData = pointsArray[i];
				int count = pointData.YValues.Length;
				double[] array = new double[count];
				bool[] datet = new bool[count];
				bool badPoint = false;
				for (int j = 0; j < count; j++)
				{
					var val = pointData.YValues[j];
					if (val != null)
					{
						array[j] = TryToGetDouble(val);

						// For a by-ref type the element type is tested, otherwise the value's own
						// type; a DateTime value gets true, and its number comes from
						// TryToGetDouble's date parsing.
						datet[j] = typeof(System.DateTime).IsAssignableFrom(pointData.YValues[j].GetType().IsByRef ? pointData.YValues[j].GetType().GetElementType() : pointData.YValues[j].GetType());
						continue;
					}

					badPoint = true;
					break;
				}
				DataPoint point = new DataPoint(pointData.XValue, new DoubleArray(array, datet), badPoint);
				points.Add(point);
			}
			return points;
		}

		/// <summary>
		/// Turns a value into a double. Strings are tried first as an invariant-culture number,
		/// then as an invariant-culture date read as local time and stored as an OA date. Any value
		/// is then tried through ToString in the current culture, first as a number, then as a
		/// date. Null and unparsable input give 0. Example: "1.5" gives 1.5 in every culture, "abc"
		/// gives 0.
		/// </summary>
		internal static double TryToGetDouble(object arg)
		{
			if (arg == null)
			{
				return 0;
			}
			string srt = arg.ToString();
			double result;
			DateTime dateTime;
			if (arg is string && double.TryParse(srt, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
				return result;
			if (arg is string && DateTime.TryParse(srt, System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.AssumeLocal, out dateTime))
				return dateTime.ToOADate();
			// Non-string values such as boxed numbers or DateTime reach these current-culture
			// parses through ToString, which uses the same culture, so the text and the parse
			// agree on separators.
			if (double.TryParse(srt, out result))
				return result;
			if (DateTime.TryParse(srt, out dateTime))
				return dateTime.ToOADate();
			return 0;
		}

		/// <summary>
		/// The point name handed to the core is the cached X value, read live through
		/// DataPointNameProvider.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Core.Objects.IDataPointNameProvider GetCoreDataPointNameProvider()
		{
			return new DataPointNameProvider(this);
		}

		/// <summary>
		/// Returns an X provider at index 0 followed by one provider per Y column, sized by the
		/// widest point. Example: points with 1 and 4 Y values give five providers, X then Y0 to
		/// Y3; narrower points report null for the columns they lack.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[] GetCoreSeriesDataProviders()
		{
			int columnCount = 0;
			foreach (PointData data in CachedData)
			{
				int length = data.YValues.Length;
				if (length > columnCount)
				{
					columnCount = length;
				}
			}
			GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[] list = new GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[columnCount + 1];
			list[0] = new XSeriesDataProvider(this);
			for (int i = 0; i < columnCount; i++)
			{
				list[i + 1] = new YSeriesDataProvider(this, i);
			}
			return list;
		}
		#region MouseEnabledComponent overridden members

		/// <summary>
		/// Always opts in, so GetCoreSeries registers the series as the core series' mouse handler.
		/// </summary>
		protected override bool NeedMouseHandling()
		{
			return true;
		}

		/// <summary>
		/// Used when the control does not use custom tooltips, showing the layer's label text as
		/// the system tooltip. The index is PointIndex or, when that is negative, the truncated
		/// UserX. Text is set only when the index differs from the one shown, so moving over the
		/// same point does not reset the tooltip.
		/// </summary>
		public override void OnMouseMove(GraphMouseEventArgs e)
		{
			SharpGraph graphControl = e.Control as SharpGraph;
			if (graphControl != null && (graphControl.UIOptions & UIOptions.UseCustomTooltips) == 0)
			{
				GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer layer = _coreSeries.Layer;
				int index = e.PointIndex < 0 ? (int)e.UserX : e.PointIndex;
				if (layer != null && index >= 0)
				{
					if (systemTooltipItem != index)
					{
						var li = getLabelInfo(index);
						if (li != null)
						{
							// The bound InternalFormat, with DataBindN placeholders, is preferred;
							// the plain Format is used when no binding has been processed.
							string txt = layer.GetLabelText(_coreSeries, index,
																	   li.InternalFormat ?? li.Format);
							graphControl.SetTooltipText(txt);
							systemTooltipItem = index;
						}
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Starts from the series tooltip and lets a point's own tooltip replace it when the point
		/// exists and defines one; null when neither is set, which suppresses the tooltip in both
		/// mouse handlers.
		/// </summary>
		private LabelInfo getLabelInfo(int itemNo)
		{
			var info = (LabelInfo)Properties[pn(CustomPropertyType.Tooltip)];
			if (Points.Count > itemNo)
			{
				LabelInfo pli = (LabelInfo)Points[itemNo].Properties[pn(CustomPropertyType.Tooltip)];
				if (pli != null)
					info = pli;
			}
			return info;
		}

		/// <summary>
		/// Used with custom tooltips: the index, mouse position, series view and converted label
		/// are stored on the layer, and the control is invalidated so the next paint draws the
		/// tooltip.
		/// </summary>
		public override void OnMouseHover(GraphMouseEventArgs e)
		{
			SharpGraph graphControl = e.Control as SharpGraph;
			if (graphControl != null && (graphControl.UIOptions & UIOptions.UseCustomTooltips) > 0)
			{
				int index = e.PointIndex < 0 ? (int)e.UserX : e.PointIndex;
				if (index >= 0)
				{
					var li = getLabelInfo(index);
					if (li != null)
					{
						_coreSeries.Layer._tooltipItemCount = index;
						_coreSeries.Layer._tooltipPosition = new PointF(e.X, e.Y);
						_coreSeries.Layer._tooltipSeriesview = _coreSeries;
						_coreSeries.Layer._tooltipLabel = (GrapeCity.QuaveRen.Chart.Core.Objects.Label)li.ToCoreObject(_currentGeneration);
						graphControl.Invalidate();
					}
				}
			}
			base.OnMouseHover(e);
		}

		/// <summary>
		/// Clears both tooltip kinds: the layer's custom tooltip with a repaint when one is
		/// pending, and the system tooltip text when one was shown, resetting systemTooltipItem so
		/// the next move sets text again.
		/// </summary>
		public override void OnMouseLeave(GraphMouseEventArgs e)
		{
			if (_coreSeries != null && _coreSeries.Layer != null && _coreSeries.Layer._tooltipSeriesview != null)
			{
				SharpGraph graphControl = e.Control as SharpGraph;
				_coreSeries.Layer._tooltipSeriesview = null;
				graphControl.Invalidate();
			}
			if (systemTooltipItem >= 0)
			{
				SharpGraph graphControl = e.Control as SharpGraph;
				if (graphControl != null)
				{
					graphControl.SetTooltipText(null);
				}
				systemTooltipItem = -1;
			}
			base.OnMouseLeave(e);
		}
		#endregion

		#region StandardProperties
		/// <summary>
		/// Sets the X value member for this particular series (getter / setter).
		/// In other words the name of the column in the data source, that contains the X-values.
		/// </summary>"Series_ValueMemberX"/>
		[TypeConverter(typeof(ValueMemberXConverter))]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("Series_ValueMemberX")]
		public string ValueMemberX
		{
			get { return _valueMemberX; }
			// Assigns first, then validates. On ArgumentException the old value is restored and
			// validated again: if the old value passes, the error is rethrown; if it fails too,
			// the new value is kept and the normal notifications run, since reverting would not
			// give a valid state either. Regeneration is forced whenever the old or the new name
			// is non-blank; for example, null to "Date" forces a new bind generation even with Y
			// unbound.
			set
			{
				if (_valueMemberX != value)
				{
					string valueMemberXOld = _valueMemberX;
					try
					{
						_valueMemberX = value;
						CheckPropertiesValidity();
						NotifyOnAnyPropertyChange(value);
						IncreaseBindDataGeneration(!IsValueMemberEmpty(valueMemberXOld) || !IsValueMemberEmpty(_valueMemberX));
						NotifyParentToIncreaseBindDataGeneration();
						RaiseOnValueChangedEvent("ValueMemberX", valueMemberXOld, _valueMemberX);
					}
					catch (ArgumentException e)
					{
						_valueMemberX = valueMemberXOld;
						try
						{
							CheckPropertiesValidity();
						}
						catch (ArgumentException)
						{
							_valueMemberX = value;
							NotifyOnAnyPropertyChange(value);
							IncreaseBindDataGeneration(!IsValueMemberEmpty(valueMemberXOld) || !IsValueMemberEmpty(_valueMemberX));
							NotifyParentToIncreaseBindDataGeneration();
							RaiseOnValueChangedEvent("ValueMemberX", valueMemberXOld, _valueMemberX);
							return;
						}
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Sets the Y value members for this particular series (getter / setter).
		/// In other words the names of the columns in the data source, that contains the Y-values.
		/// </summary>"Series_ValueMembersY"/>
		[TypeConverter(typeof(ValueMemberYConverter))]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("Series_ValueMembersY")]
		public string ValueMembersY
		{
			get { return _valueMembersY; }
			// Same rollback rules as ValueMemberX. Because IsBound reads this field, clearing it
			// still forces one last bind generation when the old value was non-blank, so the cache
			// is rebuilt without the old binding.
			set
			{
				if (_valueMembersY != value)
				{
					string valueMembersYOld = _valueMembersY;
					try
					{
						_valueMembersY = value;
						CheckPropertiesValidity();
						NotifyOnAnyPropertyChange(value);
						IncreaseBindDataGeneration(!IsValueMemberEmpty(valueMembersYOld) || !IsValueMemberEmpty(_valueMembersY));
						NotifyParentToIncreaseBindDataGeneration();
						RaiseOnValueChangedEvent("ValueMembersY", valueMembersYOld, _valueMembersY);
					}
					catch (ArgumentException e)
					{
						_valueMembersY = valueMembersYOld;
						try
						{
							CheckPropertiesValidity();
						}
						catch (ArgumentException)
						{
							_valueMembersY = value;
							NotifyOnAnyPropertyChange(value);
							IncreaseBindDataGeneration(!IsValueMemberEmpty(valueMembersYOld) || !IsValueMemberEmpty(_valueMembersY));
							NotifyParentToIncreaseBindDataGeneration();
							RaiseOnValueChangedEvent("ValueMembersY", valueMembersYOld, _valueMembersY);
							return;
						}
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// X is cleared through the field, with no notification or validation; only the Y
		/// assignment goes through its setter, which validates and regenerates with both members
		/// already empty.
		/// </summary>
		internal void ClearValueMembers()
		{
			_valueMemberX = null;
			ValueMembersY = null;
		}

		/// <summary>
		/// Raises ValueChangedEvent with the property name and both strings; with no subscribers
		/// nothing happens.
		/// </summary>
		private void RaiseOnValueChangedEvent(string propName, string oldValue, string newValue)
		{
			if (ValueChangedEvent != null)
			{
				ValueChangedEvent(this, new XYVAlueChangedEventArgs(propName, oldValue, newValue));
			}
		}

		internal event XYValueChangedEventHandler ValueChangedEvent;

		[TypeConverter(typeof(FilteredTypeConverter))]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("Series_Type")]
		public ChartType Type
		{
			get
			{
				return _type;
			}
			// Notifies before validating, then restores the old type and rethrows if validation
			// fails; the notification is not repeated for the rollback. On success the custom
			// properties are rebuilt for the new type and the sample data is dropped, because its
			// shape depends on the type.
			set
			{
				if (_type != value)
				{
					ChartType oldType = _type;
					_type = value;
					this.NotifyOnAnyPropertyChange(value);
					try
					{
						CheckPropertiesValidity();
					}
					catch (ArgumentException e)
					{
						_type = oldType;
						throw e;
					}
					ReconfigureCustomProperties();
					dummyData = null;
				}
			}
		}

		[TypeConverter(typeof(FilteredXAxisConverter))]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DefaultValue(null)]
		[SRDescription("Series_AxisX")]
		public AxisBase AxisX
		{
			get
			{
				return _axisX;
			}
			// Assigning the same reference does nothing. The previous axis is detached only after
			// the notification accepts the change; if that throws ArgumentException the old axis
			// is restored and stays attached.
			set
			{
				if (ReferenceEquals(_axisX, value))
				{
					return;
				}
				AxisBase backup = _axisX;
				_axisX = value;
				try
				{
					NotifyOnAnyPropertyChange(value);
				}
				catch (ArgumentException e)
				{
					_axisX = backup;
					throw e;
				}
				if (backup != null)
				{
					backup.DetachParent(this);
				}
			}
		}

		[TypeConverter(typeof(FilteredYAxisConverter))]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DefaultValue(null)]
		[SRDescription("Series_AxisY")]
		public AxisBase AxisY
		{
			get
			{
				return _axisY;
			}
			// Follows the same rules as AxisX, for the Y axis.
			set
			{
				if (ReferenceEquals(_axisY, value))
				{
					return;
				}
				AxisBase backup = _axisY;
				_axisY = value;
				try
				{
					NotifyOnAnyPropertyChange(value);
				}
				catch (ArgumentException e)
				{
					_axisY = backup;
					throw e;
				}
				if (backup != null)
				{
					backup.DetachParent(this);
				}
			}
		}

		[TypeConverter(typeof(FloatConverterWithAuto))]
		[DefaultValue(float.NaN)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("Series_ZOrder")]
		public float ZOrder
		{
			get { return _zOrder; }
			// Non-NaN values are clamped to 0..1: 1.7 becomes 1 and -3 becomes 0, while NaN means
			// automatic order. The equality test runs before clamping, and NaN never equals
			// itself, so assigning NaN always marks the series dirty.
			set
			{
				if (_zOrder != value)
				{
					if (!float.IsNaN(value))
					{
						value = Math.Min(Math.Max(0f, value), 1f);
					}
					_zOrder = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		[SRDescription("Series_Visible")]
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				this._visible = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Binds Series to ChartArea(getter / setter)
		/// </summary>"Series_ChartArea"/>
		[SRDescription("Series_ChartArea")]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public ChartArea ChartArea
		{
			get
			{
				return _chartArea;
			}
			// Records the area as explicitly set. When the area has more than four axes, axes
			// already in it are kept, and missing or foreign ones are replaced by Axes[0] for X
			// and Axes[2] for Y. A null area, or one with four or fewer axes, clears both axes.
			// The area change is notified last, after the axis setters sent their own
			// notifications.
			set
			{
				_chartArea = value;
				chartAreaSetExplicitly = true;
				if (_chartArea != null && _chartArea.Axes.Count > 4)
				{
					if (AxisX == null || !axisBelongsToArea(AxisX, _chartArea))
					{
						AxisX = _chartArea.Axes[0];
					}
					if (AxisY == null || !axisBelongsToArea(AxisY, _chartArea))
					{
						AxisY = _chartArea.Axes[2];
					}
				}
				else
				{
					AxisX = null;
					AxisY = null;
				}
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Binds Series to Legend(getter / setter)
		/// </summary>"Series_Legend"/>
		[SRDescription("Series_Legend")]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public Legend Legend
		{
			get { return _legend; }
			// Any assignment, null included, counts as explicit.
			set { _legend = value; legendSetExplicitly = true; NotifyOnAnyPropertyChange(value); }
		}

		[SRDescription("Series_Properties")]
		[DefaultValue(typeof(CustomProperties), "")]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CustomProperties Properties
		{
			get
			{
				return _properties;
			}
			// Rebuilds the property set for the current type and palette before notifying, so
			// listeners see the final set.
			set
			{
				if (!ReferenceEquals(_properties, value))
				{
					_properties = value;
					ReconfigureCustomProperties();
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		[SRDescription("Series_Points")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public DataPointsCollection Points
		{
			// When the bind generation is ahead of the points generation, the points are rebuilt
			// from the bound data so callers see bound values as DataPoints. With design-time
			// sample data an empty collection is used instead, so sample values never become real
			// points. Setting the points generation equal to the bind generation stops CachedData
			// from rebuilding from these points.
			get
			{
				if (_bindDataGeneration > _pointsGeneration)
				{
					if (CachedData == DummyData) {
						initPointsCollection(getPointsCollectionFromArray(new PointData[0]), false);
					} else {
						initPointsCollection(getPointsCollectionFromArray(CachedData), false);
					}
					_pointsGeneration = _bindDataGeneration;
				}
				return _points;
			}
		}

		/// <summary>
		/// Points are serialized only when neither X nor Y is bound; for a bound series the Points
		/// getter rebuilds them from the data source.
		/// </summary>
		public bool ShouldSerializePoints()
		{
			return ((_valueMembersY == null || _valueMembersY.Trim().Length == 0) & (_valueMemberX == null || _valueMemberX.Trim().Length == 0));
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("Series_Annotations")]
		public GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection Annotations
		{
			get { return _annotations; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		[SRDescription("Series_ColorPalette")]
		[DefaultValue(ColorPalette.None)]
		public ColorPalette ColorPalette
		{
			get
			{
				return _colorPalette;
			}
			// Reapplies the configuration to the series and every point; unlike most setters here
			// it raises no change notification.
			set
			{
				if (_colorPalette != value)
				{
					_colorPalette = value;
					ReconfigureCustomProperties();
				}
			}
		}

		[SRDescription("Series_LegendItemsMode")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(LegendMode.Auto)]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public LegendMode LegendItemsMode
		{
			get
			{
				return _legendItemsMode;
			}
			set
			{
				if (_legendItemsMode != value)
				{
					_legendItemsMode = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Whether or not this serie is shown in the legend.
		/// </summary>"Series_DisplayInLegend"/>
		[SRDescription("Series_DisplayInLegend")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public bool DisplayInLegend
		{
			get
			{
				return _displayInLegend;
			}
			set
			{
				if (_displayInLegend != value)
				{
					_displayInLegend = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Used to set custom text for legend. If LegendText is not empty, legend will consist of 
		///	LegendText if 'DisplayInLegend' set to true.
		/// </summary>"Series_LegendText"/>
		[SRDescription("Series_LegendText")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		[Localizable(true)]
		[System.ComponentModel.RefreshProperties(RefreshProperties.All)]
		public string LegendText
		{
			get
			{
				return _legendText;
			}
			// Non-empty text turns DisplayInLegend on; clearing the text leaves that flag as it
			// is.
			set
			{
				if (_legendText != value)
				{
					_legendText = value;
					if (!String.IsNullOrEmpty(_legendText)) DisplayInLegend = true;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		#endregion

		#region Custom Properties redirection

		/// <summary>
		/// These style shortcuts read and write entries of Properties under the names pn returns;
		/// they are kept out of XML and the property grid because the values already live inside
		/// Properties.
		/// </summary>
		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Backdrop Backdrop
		{
			get { return (Backdrop)Properties[pn(CustomPropertyType.Backdrop)]; }
			set { Properties[pn(CustomPropertyType.Backdrop)] = value; }
		}

		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Line BorderLine
		{
			get { return (Line)Properties[pn(CustomPropertyType.BorderLine)]; }
			set { Properties[pn(CustomPropertyType.BorderLine)] = value; }
		}

		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Line Line
		{
			get { return (Line)Properties[pn(CustomPropertyType.Line)]; }
			set { Properties[pn(CustomPropertyType.Line)] = value; }
		}

		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Marker Marker
		{
			get { return (Marker)Properties[pn(CustomPropertyType.Marker)]; }
			set { Properties[pn(CustomPropertyType.Marker)] = value; }
		}

		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LabelInfo Tooltip
		{
			get { return (LabelInfo)Properties[pn(CustomPropertyType.Tooltip)]; }
			set { Properties[pn(CustomPropertyType.Tooltip)] = value; }
		}

		#endregion

		/// <summary>
		/// The name of the series.
		/// </summary>"Series_Name"/>
		[SRDescription("Series_Name")]
		[DefaultValue(null)]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			// Assigns first so the parent collections validate the new name in place; any
			// ArgumentException, including one for a null or blank name, restores the old name and
			// is rethrown before any notification.
			set
			{
				String oldName = base.Name;
				try
				{
					base.Name = value;
					if (base.Name == null || base.Name.Trim().Length == 0)
					{
						throw new ArgumentException(SR.GetString("Exception_Argument_NotNullString", "Name"), "Name");
					}
					if (Parent != null)
					{
						// Every SeriesCollection found in Parents checks its validity with the new
						// name.
						foreach (IGraphItem item in Parents)
						{
							SeriesCollection c = item as SeriesCollection;
							if (c != null)
							{
								c.CheckValidity();
							}
						}
					}
				}
				catch (ArgumentException e)
				{
					base.Name = oldName;
					throw e;
				}
				NotifyOnAnyPropertyChange(value);
			}
		}

		#region Internal definitions

		internal System.Collections.ArrayList DataProviders
		{
			get { return _dataProviders; }
		}

		/// <summary>
		/// Builds a new list on each read of the series referenced by DataProviders, either
		/// directly or one level inside a formula provider; a series referenced twice appears
		/// twice.
		/// </summary>
		internal System.Collections.ArrayList DependsOnSeries
		{
			get
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				foreach (DataProvider provider in DataProviders)
				{
					SeriesReferenceDataProvider dp = provider as SeriesReferenceDataProvider;
					if (dp != null)
					{
						list.Add(dp.ReferencedSeries);
						continue;
					}

					FormulaDataProvider frm = provider as FormulaDataProvider;
					if (frm != null)
					{
						foreach (DataProvider idp in frm.InternalDataProviders)
						{
							SeriesReferenceDataProvider refDP = idp as SeriesReferenceDataProvider;
							if (refDP != null)
							{
								list.Add(refDP.ReferencedSeries);
							}
						}
					}
				}
				return list;
			}
		}

		/// <summary>
		/// An X axis must be categorical exactly when the chart type is categorical; with no X axis
		/// the check is skipped. The binding is checked afterwards at depth 0.
		/// </summary>
		protected override void CheckPropertiesValidityImpl(SharpGraph control)
		{
			if (AxisX != null)
			{
				if (ChartConfig.IsCategorical)
				{
					if (AxisX.AxisType != AxisType.Categorical)
					{
						throw new ArgumentException(SR.GetString("Exception_Requires_Axis_Category", Type, AxisX.AxisType));
					}
				}
				else
				{
					if (AxisX.AxisType == AxisType.Categorical)
					{
						throw new ArgumentException(SR.GetString("Exception_Requires_Axis_Numerical", Type, AxisX.AxisType));
					}
				}
			}
			checkDataBinding(control, 0);
		}

		/// <summary>
		/// Parses the X and Y members against the control's data source, prepares formula
		/// providers, and checks each provider for recursive references to other series.
		/// </summary>
		internal void checkDataBinding(SharpGraph control, int currentDepth)
		{
			object dataSource = control.DataSource;
			ArrayList aList;
			ArrayList dataProviderList = new ArrayList();
			SeriesCollection scCollection = (SeriesCollection) Parent;
			try
			{
				BindingUtil.ParseDataProviders(_valueMemberX, dataSource,
											   scCollection, _valueMembersY, dataSource, out aList,
											   dataProviderList);
				CalcEngine calcengine = BindingUtil.InitFormulaDataProviders(dataProviderList);
				foreach (DataProvider dataProvider in dataProviderList)
				{
					// The recursion check receives the collection size and the current depth, and
					// is skipped for an empty collection.
					if (scCollection.Count > 0)
					{
						BindingUtil.CheckFormulaProviderRecursion(control, dataProvider, scCollection.Count, currentDepth);
					}
					// At the top level the first value of each provider is read and discarded, so
					// a provider that fails on access fails here, inside the try.
					if (currentDepth == 0)
					{
						if (dataProvider.Count > 0)
						{
							object o = dataProvider[0];
						}
					}
				}
				if (calcengine != null)
				{
					calcengine.Unprepare();
				}
			}
			catch (Exception e)
			{
				// In design mode every error is swallowed. At run time ArgumentExceptions pass
				// through and any other error is wrapped in an invalid-value-member
				// ArgumentException, which is the exception type the setters roll back on.
				if (!control.IsDesignMode)
				{
					if (e is ArgumentException)
					{
						throw e;
					}
					else
					{
						throw new ArgumentException(SR.GetString("Exception_Invalid_ValueMember"), e);
					}
				}
			}
		}

		/// <summary>
		/// Applies the type's property set and palette to the series, then to each point with only
		/// the point-overridable properties. Reading Points can rebind data; any exception there is
		/// swallowed and only the series properties are updated.
		/// </summary>
		internal void ReconfigureCustomProperties()
		{
			ApplyCustomPropertiesConfiguration(_type, _colorPalette,
											   _properties, false);
			DataPointsCollection list = null;
			try
			{
				list = this.Points;
			}
			catch
			{
			}
			if (list != null)
			{
				foreach (DataPoint point in list)
				{
					ApplyCustomPropertiesConfiguration(_type, _colorPalette, point.Properties, true);
				}
			}
		}

		/// <summary>
		/// False when the area, the axis or the area's axes collection is missing; otherwise
		/// whether the collection contains the axis.
		/// </summary>
		private bool axisBelongsToArea(AxisBase axis, ChartArea chartArea)
		{
			if (chartArea == null || axis == null || chartArea.Axes == null)
				return false;
			return chartArea.Axes.Contains(axis);
		}

		/// <summary>
		/// Maps a property type to the key under which its value is stored in CustomProperties.
		/// </summary>
		internal static string pn(CustomPropertyType pt)
		{
			return ChartConfigData.GetPropertyName(pt);
		}

		/// <summary>
		/// Drops Points from the serialized properties whenever the context excludes data, in
		/// either direction; any other direction throws.
		/// </summary>
		internal override PropertyInfo[] GetPropertiesForXmlSerialization(GraphXmlSerializationContext context)
		{
			PropertyInfo[] list = base.GetPropertiesForXmlSerialization(context);
			switch (context.Direction)
			{
				case GraphXmlSerializationContext.DirectionType.ToXml:
					if (!context.IncludeData)
						return Util.excludeProperties(list, new string[] { "Points" });
					break;
				case GraphXmlSerializationContext.DirectionType.FromXml:
					if (!context.IncludeData)
						return Util.excludeProperties(list, new string[] { "Points" });
					break;
				default:
					throw new ArgumentOutOfRangeException("context.Direction");
			}
			return list;
		}

		/// <summary>
		/// Clears null entries, then registers every property the chart type defines, with its type
		/// and validator; for data points only the ones marked point-overridable. The palette is
		/// applied last so it acts on the final set.
		/// </summary>
		internal static void ApplyCustomPropertiesConfiguration(ChartType type, ColorPalette palette, CustomProperties customProperties, bool isDataPoint)
		{
			customProperties.ClearNullProperties();
			ChartTypeConfig ctc = ChartConfigData.GetConfig(type);
			foreach (KeyValuePair val in ctc.PropertiesTypes)
			{
				if (!isDataPoint || val.IsPointOverridable)
				{
					customProperties.AddProperty(val.Key, (Type)val.Value, val.Validator);
				}
			}

			ApplyPaletteSettings(palette, customProperties, ctc, isDataPoint);
		}

		/// <summary>
		/// A series with no palette of its own uses the root property holder's palette; without
		/// such a root the current settings are left unchanged. A resulting None clears colorer and
		/// handler; otherwise the colorer comes from PaletteManager and the handler from the chart
		/// type. Data points never fall back, so None on a point clears its palette settings.
		/// </summary>
		private static void ApplyPaletteSettings(ColorPalette colorPalette, CustomProperties customProperties, ChartTypeConfig chartTypeConfig, bool isDataPoint)
		{
			if (colorPalette == ColorPalette.None && !isDataPoint)
			{
				IGraphItem graphItem = customProperties;
				while (graphItem.Parent != null)
				{
					graphItem = graphItem.Parent;
				}

				var holder = graphItem as SharpGraphPropertyHolder;
				if (holder != null)
				{
					colorPalette = holder.ColorPalette;
				}
				else
				{
					return;
				}
			}
			if (colorPalette == ColorPalette.None)
			{
				customProperties.PaletteColorer = null;
				customProperties.ColorPaletteHandler = null;
				return;
			}

			customProperties.PaletteColorer = PaletteManager.GetColorer(colorPalette);
			customProperties.ColorPaletteHandler = chartTypeConfig.ColorPaletteHandler;
		}

		/// <summary>
		/// A series maps to a layer and a series view rather than to one core object, which
		/// createCoreLayer and GetCoreSeries build, so this always throws.
		/// </summary>
		internal override GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject ToCoreObject(int generation)
		{
			throw new InvalidOperationException("call is not valid for this object type");
		}

		/// <summary>
		/// Builds the layer for this series from both axes' core objects, the z-order and a label
		/// formatter over the root holder. The renderer is created by reflection from the type's
		/// renderer class, which must have a constructor taking the layer; a missing config or
		/// renderer type throws NotImplementedException.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer createCoreLayer(SharpGraph control, int generation, Line seriesLine)
		{
			ChartTypeConfig config = ChartConfigData.GetConfig(_type);
			if (config == null)
			{
				throw new NotImplementedException("chart type:" + _type);
			}
			// The XOR is true when exactly one of "axis is categorical" and "type is categorical"
			// holds, that is, on a mismatch.
			if (AxisX.AxisType == AxisType.Categorical ^
											config.IsCategorical)
			{
				throw new InvalidOperationException("Wrong type of axis. Axis X should be " + (config.IsCategorical ? AxisType.Categorical : AxisType.Numerical));
			}
			var z = ZOrder;
			GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer chartLayer =
				new GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer(
					((GrapeCity.QuaveRen.Chart.Core.Objects.Axis)(AxisX.GetCoreObject(generation))),
					((GrapeCity.QuaveRen.Chart.Core.Objects.Axis)(AxisY.GetCoreObject(generation))),
					z, new GrapeCity.QuaveRen.Chart.Core.CoreUtil.LabelFormatter(Root as SharpGraphPropertyHolder), seriesLine);
			if (config.CoreRendererType != null)
			{
				System.Reflection.ConstructorInfo ctor = config.CoreRendererType.GetConstructor(new Type[] { typeof(GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer) });
				chartLayer.Renderer = (GrapeCity.QuaveRen.Chart.Core.Draw.Renderer)ctor.Invoke(new object[] { chartLayer });
			}
			else
			{
				chartLayer.Renderer = null;
				throw new NotImplementedException("chart type:" + _type);
			}
			// Bar-like renderers take their gap ratio from the Gap property when one is defined.
			if (chartLayer.Renderer is GrapeCity.QuaveRen.Chart.Core.Draw.IBarKind &&
				isPropertyDefined(Properties, CustomPropertyType.Gap))
			{
				(chartLayer.Renderer as GrapeCity.QuaveRen.Chart.Core.Draw.IBarKind).BarGapRatio = Convert.ToSingle(Properties[pn(CustomPropertyType.Gap)]);
			}
			return chartLayer;
		}

		/// <summary>
		/// Rebuilds the core series when the series is dirty, or when a nonzero generation differs
		/// from the one last built; generation 0 reuses the previous view unless the series is
		/// dirty. Afterwards the series is clean and the generation is remembered.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Core.Objects.SeriesView GetCoreSeries(int generation, int colorIndex, GrapeCity.QuaveRen.Chart.Core.Objects.ChartLayer layer)
		{
			if (((IGraphItem)this).IsDirty || (generation != 0 && generation != _currentGeneration))
			{
				ChartTypeConfig config = ChartConfigData.GetConfig(_type);

				if (config == null)
				{
					throw new InvalidOperationException("ChartType " + _type + " is not supported.");
				}

				_coreSeries = new GrapeCity.QuaveRen.Chart.Core.Objects.SeriesView();

				// Rewrites InternalFormat on the marker label and the tooltip, and sets the label
				// data providers, before the style and marker are converted.
				fillInDataForLabelsBinding(_coreSeries);

				CustomProperties styleProps;
				_coreSeries.Style = createSeriesStyle(Type, Properties, colorIndex, out styleProps);
				_coreSeries.Name = Name;
				_coreSeries.LegendText = LegendText;
				_coreSeries.DisplayInLegend = _displayInLegend;
				LegendMode mode = LegendItemsMode;
				// Series and Points force the series-level legend choice; Auto depends on
				// SharpGraph.IsOneFigureChart for the type.
				switch (mode)
				{
					case LegendMode.Series:
						_coreSeries.LegendPerPoints = false;
						break;
					case LegendMode.Points:
						_coreSeries.LegendPerPoints = true;
						break;
					case LegendMode.Auto:
					default:
						bool val = SharpGraph.IsOneFigureChart(Type);
						_coreSeries.LegendPerPoints = val;
						break;
				}
				if (isPropertyDefined(styleProps, CustomPropertyType.Marker))
				{
					Marker m = styleProps[pn(CustomPropertyType.Marker)] as Marker;
					_coreSeries.Marker = (GrapeCity.QuaveRen.Chart.Core.Objects.Marker)m.ToCoreObject(generation);
				}

				// Per-point overrides start from the series style and marker built above.
				_coreSeries.Point.PerPointStyleOverrides = new PointStyleProviderProxy(this, _coreSeries.Style, _coreSeries.Marker);

                _coreSeries.PointNameProvider = GetCoreDataPointNameProvider();

				GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[] data =
					GetCoreSeriesDataProviders();

				// XY types take the X provider as their first data series; other types start at
				// the first Y column. At most RequiredSeriesCount providers are taken, and any
				// shortfall is padded with null providers. Example: a non-XY type needing four
				// values with two Y columns gets Y0, Y1 and two null providers.
				int col = config.IsXY ? 0 : 1;
				int i = 0;
				while (col < data.Length)
				{
					_coreSeries.SeriesSet.Add(new GrapeCity.QuaveRen.Chart.Core.SeriesDataProxy(data[col++]));
					if (++i >= config.RequiredSeriesCount)
					{
						break;
					}
				}
				while (i++ < config.RequiredSeriesCount)
				{
					_coreSeries.SeriesSet.Add(new GrapeCity.QuaveRen.Chart.Core.SeriesDataProxy(GrapeCity.QuaveRen.Chart.Core.NullDataProvider.Instance));
				}
				// Price-change types then replace this set with data computed from its first
				// entry.
				AdjustSeriesSet(_coreSeries, config);
				((IGraphItem)this).IsDirty = false;
				_currentGeneration = generation;
				if (NeedMouseHandling())
					_coreSeries.ControlMouseHandler = this;
			}
			return _coreSeries;
		}

		/// <summary>
		/// For Kagi, three-line-break, Renko and point-and-figure types, the raw series are
		/// replaced by an adapter's output: the adapted SeriesData, then its
		/// SourceDataIndexProvider, with point and figure putting a high series first.
		/// Three-line-break falls back to a break count of 3 when the style is not the expected
		/// type.
		/// </summary>
		private void AdjustSeriesSet(GrapeCity.QuaveRen.Chart.Core.Objects.SeriesView seriesView, ChartTypeConfig ctc)
		{
			if (_type != ChartType.Kagi && _type != ChartType.Kagi3D &&
				_type != ChartType.ThreeLineBreak && _type != ChartType.ThreeLineBreak3D &&
				_type != ChartType.Renko && _type != ChartType.Renko3D &&
				_type != ChartType.PointAndFigure)
			{
				return;
			}

			GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider yData = seriesView.SeriesSet[0];
			GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider highData = null;
			GrapeCity.QuaveRen.Chart.Core.PriceChangeChartDataAdapter priceChartAdapter;

			switch (_type)
			{
				case ChartType.ThreeLineBreak:
				case ChartType.ThreeLineBreak3D:
					{
						GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleThreeLineBreak threeLineBreakStyle = seriesView.Style as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleThreeLineBreak;
						priceChartAdapter = new GrapeCity.QuaveRen.Chart.Core.ThreeLineBreakDataAdapter(threeLineBreakStyle == null ? 3 : threeLineBreakStyle.NewLineBreak, seriesView.PointNameProvider, yData);
						break;
					}
				case ChartType.Kagi:
				case ChartType.Kagi3D:
					priceChartAdapter = new GrapeCity.QuaveRen.Chart.Core.KagiDataAdapter(seriesView.Style as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi, seriesView.PointNameProvider, yData);
					break;
				case ChartType.Renko:
				case ChartType.Renko3D:
					priceChartAdapter = new GrapeCity.QuaveRen.Chart.Core.RenkoDataAdapter(seriesView.Style as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleRenko, seriesView.PointNameProvider, yData);
					break;
				case ChartType.PointAndFigure:
					// Point and figure also reads the second entry of the set and exposes a
					// separate high series.
					priceChartAdapter = new GrapeCity.QuaveRen.Chart.Core.PointAndFigureDataAdapter(seriesView.Style as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStylePointAndFigure, seriesView.PointNameProvider, seriesView.SeriesSet[1], yData);
					highData = (priceChartAdapter as GrapeCity.QuaveRen.Chart.Core.PointAndFigureDataAdapter).HighSeriesData;
					break;
				default:
					priceChartAdapter = null;
					break;
			}

			seriesView.SeriesSet.Clear();
			// Point names come from the adapter's label data unless the name provider is already
			// an adapter.
			if (!(seriesView.PointNameProvider is GrapeCity.QuaveRen.Chart.Core.PriceChangeChartDataAdapter)) {
				seriesView.PointNameProvider = priceChartAdapter.LabelData;
			}
			if (highData != null) {
				seriesView.SeriesSet.Add(new GrapeCity.QuaveRen.Chart.Core.SeriesDataProxy(highData));
			}
			seriesView.SeriesSet.Add(new GrapeCity.QuaveRen.Chart.Core.SeriesDataProxy(priceChartAdapter.SeriesData));
			seriesView.SeriesSet.Add(new GrapeCity.QuaveRen.Chart.Core.SeriesDataProxy(priceChartAdapter.SourceDataIndexProvider));
		}

		/// <summary>
		/// The data source is taken from the control that owns the parent collection. One binder
		/// serves both formats, so a column named in both the label and the tooltip is read once
		/// and shares its DataBind index.
		/// </summary>
		private void fillInDataForLabelsBinding(GrapeCity.QuaveRen.Chart.Core.Objects.SeriesView coreSeriesView)
		{
			LabelsBindingProcessor binder = new LabelsBindingProcessor();

			SeriesCollection scCollection = Parent as SeriesCollection;
			object dataSource = (((SharpGraphPropertyHolder) ((IGraphItem)scCollection).Parent).control).DataSource;

			// the series binds labels
			Marker m = Properties[pn(CustomPropertyType.Marker)] as Marker;
			if (m != null && m.Label != null)
			{
				if (m.Label.Format != null && m.Label.Format.Length > 0)
				{
					// InternalFormat receives the format with each bound name replaced by
					// DataBindN; an empty format clears it.
					m.Label.InternalFormat = binder.processLabelFormat(m.Label.Format, dataSource, scCollection);
				}
				else
				{
					m.Label.InternalFormat = null;
				}
			}

			// the series binds tooltips
			LabelInfo tt = Properties[pn(CustomPropertyType.Tooltip)] as LabelInfo;
			if (tt != null)
			{
				if (tt.Format != null && tt.Format.Length > 0)
				{
					tt.InternalFormat = binder.processLabelFormat(tt.Format, dataSource, scCollection);
				}
				else
				{
					tt.InternalFormat = null;
				}
			}

			// The providers are handed over in index order, matching the N in DataBindN.
			coreSeriesView.LabelsDataProviders = binder.GetResult();
		}

		private static bool isPropertyDefined(CustomProperties styleProps, CustomPropertyType property)
		{
			return isPropertyDefined(styleProps, ChartConfigData.GetPropertyName(property));
		}

		/// <summary>
		/// Defined means present, not null and not the text "(null)".
		/// </summary>
		private static bool isPropertyDefined(CustomProperties styleProps, string propertyName)
		{
			if (!styleProps.Contains(propertyName))
			{
				return false;
			}
			object value = styleProps[propertyName];
			if (value is string)
			{
				return (string)value != "(null)";
			}
			return value != null;
		}

		/// <summary>
		/// The style class comes from the chart type's config and needs a parameterless
		/// constructor; when none is configured, a plain SeriesStyle is used.
		/// </summary>
		private static GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase createSeriesStyle(ChartType type, CustomProperties styleProps, int colorIndex, out CustomProperties palettedProps)
		{
			ChartTypeConfig config = ChartConfigData.GetConfig(type);
			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase style;
			if (config.CoreStyleType == null)
			{
				style = new GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyle();
			}
			else
			{
				ConstructorInfo ctor = config.CoreStyleType.GetConstructor(new Type[0]);
				style = (GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase)ctor.Invoke(new object[0]);
			}
			return createSeriesStyle(type, style, styleProps, colorIndex, out palettedProps);
		}

		/// <summary>
		/// Works on a clone of the properties so palette coloring leaves the originals unchanged;
		/// the clone is returned as styleProps for later marker lookups.
		/// </summary>
		private static GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase createSeriesStyle(ChartType type, GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase styleBase, CustomProperties originalProps, int colorIndex, out CustomProperties styleProps)
		{
			styleProps = (CustomProperties)originalProps.Clone();

			// A palette handler, if set, writes the palette color for colorIndex into the cloned
			// properties; without a colorer the color is Transparent.
			if (styleProps.ColorPaletteHandler != null)
			{
				System.Drawing.Color paletteColor = styleProps.PaletteColorer != null
					? styleProps.PaletteColorer.GetNextColor(colorIndex)
					: System.Drawing.Color.Transparent;
				styleProps.ColorPaletteHandler.ApplyColor(styleProps, paletteColor);
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyle seriesStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyle;
			// Generic styles take backdrop, line join and a line, preferring Line over BorderLine;
			// Area3D styles are left to their own block below.
			if (seriesStyle != null && !(styleBase is GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleArea3D))
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.Backdrop))
					seriesStyle.Backdrop = new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(styleProps[pn(CustomPropertyType.Backdrop)] as Backdrop);
				if (isPropertyDefined(styleProps, CustomPropertyType.LineJoin))
					seriesStyle.LineJoin = (GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin)styleProps[pn(CustomPropertyType.LineJoin)];
				if (isPropertyDefined(styleProps, CustomPropertyType.Line))
					seriesStyle.Line = styleProps[pn(CustomPropertyType.Line)] as Line;
				else if (isPropertyDefined(styleProps, CustomPropertyType.BorderLine))
					seriesStyle.Line = styleProps[pn(CustomPropertyType.BorderLine)] as Line;
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleArea3D area3DStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleArea3D;
			if (area3DStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.Backdrop))
					area3DStyle.Backdrop = new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(styleProps[pn(CustomPropertyType.Backdrop)] as Backdrop);
				if (isPropertyDefined(styleProps, CustomPropertyType.LineBackdrop))
					area3DStyle.LineBackdrop = new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(styleProps[pn(CustomPropertyType.LineBackdrop)] as Backdrop);
				if (isPropertyDefined(styleProps, CustomPropertyType.BorderLine))
					area3DStyle.Line = styleProps[pn(CustomPropertyType.BorderLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.Thickness))
					area3DStyle.Thickness = (float)styleProps[pn(CustomPropertyType.Thickness)];
				if (isPropertyDefined(styleProps, CustomPropertyType.Width))
					area3DStyle.Width = (float)styleProps[pn(CustomPropertyType.Width)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBar3D bar3DStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBar3D;
			if (bar3DStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.PointBarDepth))
					bar3DStyle.DepthPct = (float)styleProps[pn(CustomPropertyType.PointBarDepth)];
				if (isPropertyDefined(styleProps, CustomPropertyType.BarType))
					bar3DStyle.BarType = (GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle)(int)styleProps[pn(CustomPropertyType.BarType)];
				// Stored as a float and truncated to an int: 33.7 becomes 33.
				if (isPropertyDefined(styleProps, CustomPropertyType.BarTopPercent))
					bar3DStyle.BarTopPer = (int)(float)styleProps[pn(CustomPropertyType.BarTopPercent)];
				if (isPropertyDefined(styleProps, CustomPropertyType.VertexNumber))
					bar3DStyle.VertexNumber = (int)styleProps[pn(CustomPropertyType.VertexNumber)];
				if (isPropertyDefined(styleProps, CustomPropertyType.RotationAngle))
					bar3DStyle.RotationAngle = (float)styleProps[pn(CustomPropertyType.RotationAngle)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleCandle candleStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleCandle;
			if (candleStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyDownswingBackdrop))
					candleStyle.BodyDownswingBk = new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(styleProps[pn(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop);
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyUpswingBackdrop))
					candleStyle.BodyUpswingBk = new GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop(styleProps[pn(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop);
				if (isPropertyDefined(styleProps, CustomPropertyType.WickLine))
					candleStyle.WickLine = styleProps[pn(CustomPropertyType.WickLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.BorderLine))
					candleStyle.BodyBorder = styleProps[pn(CustomPropertyType.BorderLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyWidth))
					candleStyle.BodyWidth = (float)styleProps[pn(CustomPropertyType.BodyWidth)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleHLOC hlocStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleHLOC;
			if (hlocStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.CloseLine))
					hlocStyle.CloseLine = styleProps[pn(CustomPropertyType.CloseLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.OpenLine))
					hlocStyle.OpenLine = styleProps[pn(CustomPropertyType.OpenLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.HiLoLine))
					hlocStyle.HiloLine = styleProps[pn(CustomPropertyType.HiLoLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.TickLen))
					hlocStyle.TickLen = (float)styleProps[pn(CustomPropertyType.TickLen)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi kagiStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi;
			if (kagiStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.UpswingLine))
					kagiStyle.UpswingLine = styleProps[pn(CustomPropertyType.UpswingLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.DownswingLine))
					kagiStyle.DownswingLine = styleProps[pn(CustomPropertyType.DownswingLine)] as Line;
				// A trailing percent sign selects a relative reversal: "5%" gives Percentage 5,
				// while "2.5" gives Fixed 2.5. Convert.ToSingle parses with the current culture.
				if (isPropertyDefined(styleProps, CustomPropertyType.ReversalAmount))
				{
					string reversal = styleProps[pn(CustomPropertyType.ReversalAmount)].ToString().Trim();
					if (reversal.EndsWith("%"))
					{
						kagiStyle.ReversalType = GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi.ReversalAmountType.Percentage;
						kagiStyle.ReversalAmount = Convert.ToSingle(reversal.TrimEnd('%'));
					}
					else
					{
						kagiStyle.ReversalType = GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi.ReversalAmountType.Fixed;
						kagiStyle.ReversalAmount = Convert.ToSingle(reversal);
					}
				}
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi3D kagi3DStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleKagi3D;
			if (kagi3DStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.Width))
					kagi3DStyle.Width = (float)styleProps[pn(CustomPropertyType.Width)];
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyUpswingBackdrop))
					kagi3DStyle.BoxUpswingBackdrop = styleProps[pn(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyDownswingBackdrop))
					kagi3DStyle.BoxDownswingBackdrop = styleProps[pn(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleRenko renkoStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleRenko;
			if (renkoStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.BoxSize))
					renkoStyle.BoxSize = Convert.ToSingle(styleProps[pn(CustomPropertyType.BoxSize)]);
				if (isPropertyDefined(styleProps, CustomPropertyType.Line))
					renkoStyle.Line = styleProps[pn(CustomPropertyType.Line)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyUpswingBackdrop))
					renkoStyle.BoxUpswingBackdrop = styleProps[pn(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				if (isPropertyDefined(styleProps, CustomPropertyType.BodyDownswingBackdrop))
					renkoStyle.BoxDownswingBackdrop = styleProps[pn(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStylePointAndFigure pointAndFigureStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStylePointAndFigure;
			if (pointAndFigureStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.BoxSize))
					pointAndFigureStyle.BoxSize = Convert.ToSingle(styleProps[pn(CustomPropertyType.BoxSize)]);
				if (isPropertyDefined(styleProps, CustomPropertyType.ReversalAmount))
					pointAndFigureStyle.ReversalAmount = Convert.ToInt32(styleProps[pn(CustomPropertyType.ReversalAmount)]);
				if (isPropertyDefined(styleProps, CustomPropertyType.UpswingLine))
					pointAndFigureStyle.UptrendLine = styleProps[pn(CustomPropertyType.UpswingLine)] as Line;
				if (isPropertyDefined(styleProps, CustomPropertyType.DownswingLine))
					pointAndFigureStyle.DowntrendLine = styleProps[pn(CustomPropertyType.DownswingLine)] as Line;
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleThreeLineBreak threeLineBreakStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleThreeLineBreak;
			if (threeLineBreakStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.NewLineBreak))
					threeLineBreakStyle.NewLineBreak = Convert.ToInt32(styleProps[pn(CustomPropertyType.NewLineBreak)]);
				if (isPropertyDefined(styleProps, CustomPropertyType.Line))
					threeLineBreakStyle.Line = styleProps[pn(CustomPropertyType.Line)] as Line;
				// Unlike the other styles, missing up and down box backdrops get fixed default
				// colors instead of staying unset.
				threeLineBreakStyle.BoxUpswingBackdrop = isPropertyDefined(styleProps, CustomPropertyType.BodyUpswingBackdrop)
					? styleProps[pn(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop
					: new Backdrop(System.Drawing.Color.RoyalBlue);
				threeLineBreakStyle.BoxDownswingBackdrop = isPropertyDefined(styleProps, CustomPropertyType.BodyDownswingBackdrop)
					? styleProps[pn(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop
					: new Backdrop(System.Drawing.Color.LightCoral);
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleDoughnut doughnutStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleDoughnut;
			if (doughnutStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.ExplodeFactor))
					doughnutStyle.ExplodeFactor = (float)styleProps[pn(CustomPropertyType.ExplodeFactor)];
				if (isPropertyDefined(styleProps, CustomPropertyType.Clockwise))
					doughnutStyle.Clockwise = Convert.ToBoolean(styleProps[pn(CustomPropertyType.Clockwise)]);
				if (isPropertyDefined(styleProps, CustomPropertyType.OutsideLabels))
					doughnutStyle.OutsideLabels = (bool)styleProps[pn(CustomPropertyType.OutsideLabels)];
				if (isPropertyDefined(styleProps, CustomPropertyType.HoleSize))
					doughnutStyle.HoleSize = (float)styleProps[pn(CustomPropertyType.HoleSize)];
				// The start angle is given in degrees and stored in radians: 90 becomes about
				// 1.5708.
				if (isPropertyDefined(styleProps, CustomPropertyType.StartAngle))
					doughnutStyle.StartAngle = (float)(Math.PI * (float)styleProps[pn(CustomPropertyType.StartAngle)] / 180d);
				if (isPropertyDefined(styleProps, CustomPropertyType.Radius))
					doughnutStyle.Radius = (float)styleProps[pn(CustomPropertyType.Radius)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBubble bubbleStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBubble;
			if (bubbleStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.Shape))
					bubbleStyle.BubbleShape = (GrapeCity.QuaveRen.Chart.Core.Objects.Marker.MarkerType)(MarkerStyle)styleProps[pn(CustomPropertyType.Shape)];
				if (isPropertyDefined(styleProps, CustomPropertyType.MaxSizeFactor))
					bubbleStyle.MaxBubbleSizeFactor = (float)styleProps[pn(CustomPropertyType.MaxSizeFactor)];
				if (isPropertyDefined(styleProps, CustomPropertyType.MinValue))
					bubbleStyle.MinValue = (double)styleProps[pn(CustomPropertyType.MinValue)];
				if (isPropertyDefined(styleProps, CustomPropertyType.MaxValue))
					bubbleStyle.MaxValue = (double)styleProps[pn(CustomPropertyType.MaxValue)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleFunnelPyramid funnelStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleFunnelPyramid;
			if (funnelStyle != null)
			{
				if (isPropertyDefined(styleProps, CustomPropertyType.OutsideLabels))
					funnelStyle.OutsideLabels = (bool)styleProps[pn(CustomPropertyType.OutsideLabels)];
				if (isPropertyDefined(styleProps, CustomPropertyType.MinPointHeight))
					funnelStyle.MinPointHeight = (float)styleProps[pn(CustomPropertyType.MinPointHeight)];
				if (isPropertyDefined(styleProps, CustomPropertyType.PointGapPct))
					funnelStyle.PointGapPct = (float)styleProps[pn(CustomPropertyType.PointGapPct)];
				if (isPropertyDefined(styleProps, CustomPropertyType.BaseStyle))
					funnelStyle.BaseStyle = (GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle)(int)styleProps[pn(CustomPropertyType.BaseStyle)];
				if (isPropertyDefined(styleProps, CustomPropertyType.OutsideLabelsPlacement))
					funnelStyle.OutsideLabelsPlacement = (GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement)(int)styleProps[pn(CustomPropertyType.OutsideLabelsPlacement)];
				if (isPropertyDefined(styleProps, CustomPropertyType.FunnelStyle))
					funnelStyle.FunnelStyle = (GrapeCity.QuaveRen.Chart.Core.Objects.FunnelStyle)(int)styleProps[pn(CustomPropertyType.FunnelStyle)];
				if (isPropertyDefined(styleProps, CustomPropertyType.NeckHeight))
					funnelStyle.NeckHeight = (float)styleProps[pn(CustomPropertyType.NeckHeight)];
				if (isPropertyDefined(styleProps, CustomPropertyType.NeckWidth))
					funnelStyle.NeckWidth = (float)styleProps[pn(CustomPropertyType.NeckWidth)];
				// The funnel rotation is converted to radians the same way, while the 3D bar
				// rotation above is copied unchanged.
				if (isPropertyDefined(styleProps, CustomPropertyType.RotationAngle))
					funnelStyle.RotationAngle = (float)(Math.PI * (float)styleProps[pn(CustomPropertyType.RotationAngle)] / 180d);
				if (isPropertyDefined(styleProps, CustomPropertyType.CalloutLine))
					funnelStyle.CalloutLine = styleProps[pn(CustomPropertyType.CalloutLine)] as Line;
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBezier bezierStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBezier;
			if (bezierStyle != null && isPropertyDefined(styleProps, CustomPropertyType.Tension))
			{
				bezierStyle.Tension = (float)styleProps[pn(CustomPropertyType.Tension)];
			}

			GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBezier3D bezier3DStyle = styleBase as GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBezier3D;
			if (bezier3DStyle != null && isPropertyDefined(styleProps, CustomPropertyType.Tension))
			{
				bezier3DStyle.Tension = (float)styleProps[pn(CustomPropertyType.Tension)];
			}

			// Clears the dirty flags on the original values that were present and on the original
			// property set, marking them as taken into the style.
			foreach (PropertyDescriptor descriptor in originalProps.PropertyDescriptions)
			{
				if (styleProps.Contains(descriptor.Name))
				{
					IGraphItem item = originalProps[descriptor.Name] as IGraphItem;
					if (item != null)
					{
						item.IsDirty = false;
					}
				}
			}
			((IGraphItem)originalProps).IsDirty = false;
			return styleBase;
		}

		#region Innter classes
		/// <summary>
		/// Item shown in the member drop-down; names containing a space are wrapped in braces, so
		/// "Unit Price" becomes "{Unit Price}" while "Price" stays as is.
		/// </summary>
		internal sealed class DataMemberName
		{
			private string name;
			public DataMemberName(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				if (name.IndexOf(' ') < 0)
					return name;
				return "{" + name + "}";
			}
		}

		/// <summary>
		/// Lists data members for the X or Y value member fields in the designer; the list is not
		/// exclusive, so typed text is accepted as well.
		/// </summary>
		[Browsable(false)]
		internal abstract class ValueMemberConverter : TypeConverter
		{
			private ValueMemberConverter() { }
			public ValueMemberConverter(bool forYValue)
			{
				this.forYValue = forYValue;
			}
			private bool forYValue;

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// Walks from the edited series up to the root holder to read the control's data
				// source; forYValue selects which members are offered.
				IGraphItem root = (IGraphItem)context.Instance;

				while (root.Parent != null)
					root = root.Parent;

				ArrayList l = BindingUtil.GetDataMembers(((SharpGraphPropertyHolder)root).control.DataSource, forYValue);
				ArrayList rList = new ArrayList();
				foreach (string s in l)
					rList.Add(new DataMemberName(s));
				return new StandardValuesCollection(rList);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string) || sourceType == typeof(DataMemberName))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
					return value;
				if (value is DataMemberName)
					return value.ToString();
				return base.ConvertFrom(context, culture, value);
			}
		}

		[Browsable(false)]
		internal sealed class ValueMemberXConverter : ValueMemberConverter
		{
			public ValueMemberXConverter()
				: base(false) { }
		}


		[Browsable(false)]
		internal sealed class ValueMemberYConverter : ValueMemberConverter
		{
			public ValueMemberYConverter()
				: base(true) { }
		}


		/// <summary>
		/// Offers only the chart types that fit the current X axis; with several series selected, a
		/// type must fit each of them.
		/// </summary>
		internal sealed class FilteredTypeConverter : EnumConverter
		{
			public FilteredTypeConverter(Type type)
				: base(type)
			{ }

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return Util.filterStandardValuesByValidity(context, this, base.GetStandardValues(context));
			}

			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				if (!(base.IsValid(context, value)))
					return false;

				ChartType chartType = (ChartType)value;
				object instance = context.Instance;
				if (instance is Series)
				{
					return IsValidTypeForSeries((Series)instance, chartType);
				}
				else if (instance is Array)
				{
					foreach (object series in ((Array)instance))
					{
						if (!IsValidTypeForSeries((Series)series, chartType))
							return false;
					}
				}
				return true;
			}

			/// <summary>
			/// With no X axis any type is valid; otherwise the type's categorical flag must match
			/// the axis.
			/// </summary>
			private static bool IsValidTypeForSeries(Series series, ChartType suggestedChartType)
			{
				if (series.AxisX == null)
					return true;
				ChartTypeConfig config = ChartConfigData.GetConfig(suggestedChartType);
				if (series.AxisX.AxisType == AxisType.Categorical)
				{
					return config.IsCategorical;
				}
				else
				{
					return !config.IsCategorical;
				}
			}
		}


		/// <summary>
		/// Offers the axes of the series' chart area whose direction equals Direction; with no area
		/// the list is empty.
		/// </summary>
		[Browsable(false)]
		internal abstract class FilteredAxisConverter : GraphReferenceConverter
		{
			protected abstract int Direction
			{
				get;
			}

			protected override GrapeCity.QuaveRen.Chart.INamedComponent[] findAvailableComponents(IGraphItem startSearchItem)
			{
				IGraphItem g = startSearchItem;
				while (!(g is Series) && g != null)
					g = g.Parent;
				if (((Series)g).ChartArea == null)
					return new GrapeCity.QuaveRen.Chart.INamedComponent[] { };
				AxesCollection list = ((Series)g).ChartArea.Axes;
				AxesCollection filteredTmpList = new AxesCollection(false);
				foreach (AxisBase axis in list)
				{
					if ((int)(axis.Direction) == Direction)
					{
						filteredTmpList.Add(axis);
					}
				}

				INamedComponent[] filteredList = new INamedComponent[filteredTmpList.Count];
				int ix = 0;
				foreach (AxisBase axis in filteredTmpList)
				{
					filteredList[ix++] = axis;
				}
				return filteredList;
			}
		}

		[Browsable(false)]
		internal sealed class FilteredXAxisConverter : FilteredAxisConverter
		{
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return Util.filterStandardValuesByValidity(context, this, base.GetStandardValues(context));
			}

			protected override int Direction
			{
				get
				{
					return (int)AxisDirection.X;
				}
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType.IsSubclassOf(typeof(AxisBase)))
					return true;

				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value == null || value is AxisBase)
				{
					return value;
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Null is always valid; otherwise the axis must be categorical exactly when the
			/// series' chart type is, checked for every selected series.
			/// </summary>
			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				if (value == null)
					return true;
				if (!(base.IsValid(context, value)))
					return false;

				AxisBase axisBase = (AxisBase)value;
				if (context.Instance is Series)
				{
					return IsValidAxisForSeries((Series)(context.Instance), axisBase);
				}
				else if (context.Instance is Array)
				{
					foreach (object series in ((Array)context.Instance))
					{
						if (!IsValidAxisForSeries((Series)series, axisBase))
							return false;
					}
				}
				return true;
			}

			private static bool IsValidAxisForSeries(Series series, AxisBase suggestedAxisBase)
			{
				if (series.ChartConfig.IsCategorical)
				{
					return suggestedAxisBase.AxisType == AxisType.Categorical;
				}
				else
				{
					return suggestedAxisBase.AxisType != AxisType.Categorical;
				}
			}
		}


		[Browsable(false)]
		internal sealed class FilteredYAxisConverter : FilteredAxisConverter
		{
			protected override int Direction
			{
				get
				{
					return (int)AxisDirection.Y;
				}
			}
		}

		/// <summary>
		/// Rewrites label format strings so that placeholders naming data columns become DataBindN,
		/// and collects a provider for each such column. Standard names and names starting with
		/// Value are left for the core formatter.
		/// </summary>
		internal sealed class LabelsBindingProcessor
		{
			private static readonly Hashtable StdLabelNames;

			static LabelsBindingProcessor()
			{
				StdLabelNames = new Hashtable();
				Object o = new Object();
				StdLabelNames.Add("Index", o);
				StdLabelNames.Add("Name", o);
				StdLabelNames.Add("XValue", o);
				StdLabelNames.Add("YValue", o);
				StdLabelNames.Add("PTotal", o);
				StdLabelNames.Add("PPct", o);
				StdLabelNames.Add("Total", o);
				StdLabelNames.Add("Pct", o);
			}

			/// <summary>
			/// The regex takes the text between an opening brace and the first colon, bar or
			/// closing brace. The replacement keeps the brace and the terminator, and shift tracks
			/// how far later matches have moved. Example: "Cost {Price:C}" with Price at index 0
			/// becomes "Cost {DataBind0:C}", and shift grows by 9 - 5 = 4.
			/// </summary>
			public string processLabelFormat(string formatString, object dataSource, SeriesCollection series)
			{
				string s = formatString;
				int shift = 0;
				foreach (Match match in regex.Matches(formatString))
				{
					string fstr = match.Groups[1].Value;
					if (StdLabelNames.Contains(fstr) || fstr.StartsWith("Value"))
						continue;

					int index;
					if (resultIndex.Contains(fstr))
					{
						index = (int)resultIndex[fstr];
					}
					else
					{
						// A new name must resolve to an AdoDataProvider; all its values are copied
						// at once into a LabelsDataProvider.
						DataProvider dp = BindingUtil.SingleFormula2DataProvider(fstr, dataSource, series);
						if (!(dp is AdoDataProvider))
							throw new ArgumentException("'" + fstr + "' can't be recognised as data binding");
						int length = dp.Count;
						object[] vals = new object[length];
						for (int i = 0; i < length; ++i)
						{
							vals[i] = dp[i];
						}
						LabelsDataProvider ldp = new LabelsDataProvider(vals);
						index = result.Add(ldp);
						resultIndex.Add(fstr, index);
					}
					string bindName = "DataBind" + index;
					s = s.Substring(0, match.Index + shift + 1) + bindName + s.Substring(match.Length + match.Index + shift - 1);
					shift += bindName.Length - (match.Length - 2);
				}
				return s;
			}

			/// <summary>
			/// Checks a format without keeping providers: bound names must resolve and their first
			/// value is read. Each placeholder name is then replaced by its position, last first so
			/// earlier indexes stay valid, and string.Format runs with 0..n-1 as arguments, so
			/// "{Price:C} {Index}" becomes "{0:C} {1}". Any failure becomes an invalid-format
			/// ArgumentException.
			/// </summary>
			public static void CheckLabelFormat(string formatString, object dataSource)
			{
				try
				{
					MatchCollection matches = regex.Matches(formatString);
					foreach (Match match in matches)
					{
						string fstr = match.Groups[1].Value;
						if (StdLabelNames.Contains(fstr) || fstr.StartsWith("Value"))
							continue;
						DataProvider dp = null;
						// Without a data source dp stays null, so any bound name fails the type
						// test below.
						if (dataSource != null)
						{
							dp = BindingUtil.SingleFormula2DataProvider(fstr, dataSource, new SeriesCollection());
						}
						if (!(dp is AdoDataProvider))
							throw new ArgumentException("'" + fstr + "' can't be recognised as data binding");

						object o = dp[0];
					}
					int count = matches.Count;
					object[] args = new object[count];
					for (int i = 0; i < count; i++)
					{
						args[i] = (object)i;
					}
					for (int j = matches.Count - 1; j >= 0; j--)
					{
						formatString = formatString.Substring(0, matches[j].Index + 1) +
							j.ToString(CultureInfo.InvariantCulture) +
							formatString.Substring(matches[j].Length + matches[j].Index - 1);
					}
					string check = string.Format(formatString, args);
				}
				catch (Exception e)
				{
					throw new ArgumentException(SR.GetString("Exception_Invalid_Format"), e);
				}
			}

			private static readonly System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\{(.+?)[:|\}]");
			/// <summary>
			/// Maps each bound name to its provider index within this processor, so repeated names
			/// reuse one provider.
			/// </summary>
			private Hashtable resultIndex = new Hashtable();
			private ArrayList result = new ArrayList();

			public GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[] GetResult()
			{
				return (GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider[])
					result.ToArray(typeof(GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider));
			}

			/// <summary>
			/// Holds copied column values. Each instance takes the next number from a static
			/// counter as its generation, so every new provider counts as new data. Values are
			/// never empty or null to the core; doubles come from TryToGetDouble and the date flag
			/// from the first value's type.
			/// </summary>
			private class LabelsDataProvider : GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider
			{
				private static int genCounter;
				private int generation;

				private LabelsDataProvider()
				{
				}

				public LabelsDataProvider(object[] data)
				{
					this.data = data;
					this.generation = genCounter++;
				}

				#region ISeriesDataProvider Members

				public int DataGeneration
				{
					get
					{
						return generation;
					}
				}

				[Browsable(false)]
				public int Count
				{
					get { return data.Length; }
				}

				public double this[int index]
				{
					get { return Series.TryToGetDouble(data[index]); }
				}

				public bool IsEmpty(int index)
				{
					return false;
				}

				public bool IsNull(int index)
				{
					return false;
				}

				public bool IsDateTime
				{
					get
					{
						return typeof(DateTime).IsAssignableFrom(data[0].GetType());
					}
				}
				#endregion

				private object[] data;
			}
		}
		#endregion

		#region Innter classes
		/// <summary>
		/// Exposes the X values of the parent's cache to the core as doubles.
		/// </summary>
		private class XSeriesDataProvider : GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider
		{
			private XSeriesDataProvider()
			{
			}

			public XSeriesDataProvider(Series parent)
			{
				this.parent = parent;
			}

			#region ISeriesDataProvider Members

			/// <summary>
			/// Count is read first so CachedData refreshes and updates _cachedDataGeneration before
			/// that value is returned.
			/// </summary>
			public int DataGeneration
			{
				get
				{
					int cnt = Count;
					return parent._cachedDataGeneration;
				}
			}

			public int Count
			{
				get { return parent.CachedData.Length; }
			}

			public double this[int index]
			{
				get { return Series.TryToGetDouble(parent.CachedData[index].XValue); }
			}

			/// <summary>
			/// Out-of-range indexes are empty, and so is a point whose X value makes TryToGetDouble
			/// throw or that is flagged empty.
			/// </summary>
			public bool IsEmpty(int index)
			{
				bool converts = true;
				if (0 <= index && index < parent.CachedData.Length)
				{
					try
					{
						Series.TryToGetDouble(parent.CachedData[index].XValue);
					}
					catch
					{
						converts = false;
					}
					return !converts || parent.CachedData[index].IsEmpty;
				}
				return true;
			}

			public bool IsNull(int index)
			{
				// Null also covers a point whose X value is missing.
				return IsEmpty(index) || parent.CachedData[index].XValue == null;
			}

			/// <summary>
			/// Whether X holds dates is judged from the first point alone.
			/// </summary>
			public bool IsDateTime
			{
				get
				{
					return parent.CachedData != null && parent.CachedData.Length > 0 &&
						parent.CachedData[0].XValue != null &&
						typeof(DateTime).IsAssignableFrom(parent.CachedData[0].XValue.GetType());
				}
			}
			#endregion

			private Series parent;
		}

		/// <summary>
		/// Supplies the cached X value as the point name; an index out of range gives null.
		/// </summary>
		private class DataPointNameProvider : GrapeCity.QuaveRen.Chart.Core.Objects.IDataPointNameProvider
		{
			private DataPointNameProvider()
			{
			}

			public DataPointNameProvider(Series parent)
			{
				this.parent = parent;
			}
			#region IDataPointNameProvider Members

			public object GetPointName(int pointNo)
			{
				if (0 <= pointNo && pointNo < parent.CachedData.Length)
					return parent.CachedData[pointNo].XValue;
				return null;
			}

			#endregion

			private Series parent;
		}

		/// <summary>
		/// Exposes one Y column of the parent's cache to the core, with the same generation and
		/// emptiness rules as the X provider.
		/// </summary>
		private class YSeriesDataProvider : GrapeCity.QuaveRen.Chart.Core.ISeriesDataProvider
		{
			private YSeriesDataProvider()
			{ }

			public YSeriesDataProvider(Series parent, int yIndex)
			{
				this.parent = parent;
				this.yIndex = yIndex;
			}

			#region ISeriesDataProvider Members

			public int DataGeneration
			{
				get
				{
					int cnt = Count;
					return parent._cachedDataGeneration;
				}
			}

			public int Count
			{
				get { return parent.CachedData.Length; }
			}

			public double this[int index]
			{
				get { return Series.TryToGetDouble(parent.CachedData[index].YValues[yIndex]); }
			}

			public bool IsEmpty(int index)
			{
				if (0 <= index && index < parent.CachedData.Length)
				{
					return parent.CachedData[index].IsEmpty;
				}
				return true;
			}

			/// <summary>
			/// A point with too few Y values counts as null for this column: with two values, index
			/// 3 is null.
			/// </summary>
			public bool IsNull(int index)
			{
				return IsEmpty(index) || (parent.CachedData[index].YValues.Length <= yIndex)
					|| parent.CachedData[index].YValues[yIndex] == null;
			}

			public bool IsDateTime
			{
				get
				{
					return parent.CachedData != null && parent.CachedData.Length > 0 &&
						parent.CachedData[0].YValues.Length > yIndex &&
						parent.CachedData[0].YValues[yIndex] != null &&
						typeof(DateTime).IsAssignableFrom(parent.CachedData[0].YValues[yIndex].GetType());
				}
			}
			#endregion

			private Series parent;
			private int yIndex;
		}

		/// <summary>
		/// Builds and caches per-point style overrides for one core series view. A point gets a
		/// style only when it defines a property of its chart type, a legend flag or a palette
		/// handler; otherwise null leaves the point on the series style.
		/// </summary>
		private class PointStyleProviderProxy : GrapeCity.QuaveRen.Chart.Core.Objects.IPerPointStyleOverrides
		{
			/// <summary>
			/// Static, and incremented after each built point style; passed as the generation when
			/// converting point markers.
			/// </summary>
			private static int _generation = 1;

			private Series _thisSeries;
			private GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase _baseStyle;
			private GrapeCity.QuaveRen.Chart.Core.Objects.Marker _baseMarker;
			private Hashtable _pointStyleCache;

			public PointStyleProviderProxy(Series series, GrapeCity.QuaveRen.Chart.Core.Objects.SeriesStyleBase baseStyle, GrapeCity.QuaveRen.Chart.Core.Objects.Marker baseMarker)
			{
				_thisSeries = series;
				_baseStyle = baseStyle;
				_baseMarker = baseMarker;
				_pointStyleCache = new Hashtable();
			}

			public GrapeCity.QuaveRen.Chart.Core.Objects.DataPointStyle GetPointStyle(int i)
			{
				// Indexes past the cached data have no style.
				if (_thisSeries.CachedData.Length < i + 1)
				{
					return null;
				}
				if (_pointStyleCache.Contains(i))
				{
					return _pointStyleCache[i] as GrapeCity.QuaveRen.Chart.Core.Objects.DataPointStyle;
				}

				ChartTypeConfig config = ChartConfigData.GetConfig(_thisSeries.Type);
				bool hasStyleOverrides = false;
				bool hasMarkerOverride = false;
				DataPoint point;
				// Indexes beyond the Points collection get a blank point; when the type colors
				// each point, the series palette is copied onto it so it still gets its own color.
				if (_thisSeries.Points.Count < i + 1)
				{
					point = new DataPoint();
					if (config.ApplyColorPaletteOnDataPoint)
					{
						point.Properties.ColorPaletteHandler = _thisSeries.Properties.ColorPaletteHandler;
						point.Properties.PaletteColorer = _thisSeries.Properties.PaletteColorer;
					}
				}
				else
				{
					point = _thisSeries.Points[i];
				}

				foreach (KeyValuePair property in config.PropertiesTypes)
				{
					if (isPropertyDefined(point.Properties, property.Key))
					{
						if (pn(CustomPropertyType.Marker) == property.Key)
							hasMarkerOverride = true;
						else
							hasStyleOverrides = true;
					}
				}
				if (point.DisplayInLegend.HasValue)
				{
					hasStyleOverrides = true;
				}
				if (point.Properties.ColorPaletteHandler != null)
				{
					hasStyleOverrides = true;
				}
				if (!(hasStyleOverrides || hasMarkerOverride))
				{
					((IGraphItem)point).IsDirty = false;
					return null;
				}

				GrapeCity.QuaveRen.Chart.Core.Objects.DataPointStyle pointStyle = new GrapeCity.QuaveRen.Chart.Core.Objects.DataPointStyle();
				CustomProperties palettedProps = null;
				// Style overrides build a style from a clone of the series style with the point's
				// properties and the point index as palette index; a marker-only override reuses a
				// plain clone.
				if (hasStyleOverrides || point.Properties.ColorPaletteHandler != null)
				{
					pointStyle.SeriesStyle = createSeriesStyle(_thisSeries.Type, _baseStyle.Clone(), point.Properties, i, out palettedProps);
				}
				else
				{
					pointStyle.SeriesStyle = _baseStyle.Clone();
				}

				// The point's own legend flag wins; otherwise the flag follows the same
				// legend-mode rules as the series in GetCoreSeries.
				if (point.DisplayInLegend.HasValue)
				{
					pointStyle.SeriesStyle.DisplayInLegend = point.DisplayInLegend.Value;
				}
				else
				{
					bool displayInLegend;
					switch (_thisSeries.LegendItemsMode)
					{
						case LegendMode.Series:
							displayInLegend = false;
							break;
						case LegendMode.Points:
							displayInLegend = true;
							break;
						case LegendMode.Auto:
						default:
							displayInLegend = SharpGraph.IsOneFigureChart(_thisSeries.Type);
							break;
					}
					pointStyle.SeriesStyle.DisplayInLegend = displayInLegend;
				}
				pointStyle.SeriesStyle.LegendText = point.LegendText;

				if (hasMarkerOverride)
				{
					// When a style was built, the marker is taken from the palette-colored copy so
					// it carries the point's color.
					object markerValue = palettedProps == null
						? point.Properties[pn(CustomPropertyType.Marker)]
						: palettedProps[pn(CustomPropertyType.Marker)];
					Marker marker = markerValue as Marker;
					pointStyle.Marker = (GrapeCity.QuaveRen.Chart.Core.Objects.Marker)marker.ToCoreObject(_generation);
				}
				else
				{
					pointStyle.Marker = _baseMarker;
				}

				// Cached by index for the life of this proxy; GetCoreSeries creates a new proxy on
				// every rebuild.
				_pointStyleCache[i] = pointStyle;
				_generation++;
				((IGraphItem)point).IsDirty = false;
				return pointStyle;
			}
		}
		#endregion

		#endregion


		/// <summary>
		/// Gives the copy its own properties, points and annotations, each attached to the copy.
		/// Passing true to initPointsCollection advances the copy's points generation, and
		/// resetting the cache generation and array makes the copy rebuild its data on first read.
		/// </summary>
		public override object Clone()
		{
			Series newSeries = (Series)base.Clone();
			newSeries.Properties = (CustomProperties)_properties.Clone();
			newSeries.initPointsCollection(
				(DataPointsCollection)_points.Clone(), true);
			newSeries._annotations = (GrapeCity.QuaveRen.Chart.Annotations.AnnotationsCollection)_annotations.Clone();
			((IGraphItem)newSeries._annotations).AttachParent(newSeries);
			newSeries._cachedDataGeneration = 0;
			newSeries.cachedData = null;
			return newSeries;
		}
	}
}
