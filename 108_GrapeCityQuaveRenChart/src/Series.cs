/*
 * Models one chart series. It holds either hand-entered data points or the names of bound data
 * members, and turns whichever source changed last into a cached PointData array. From that array
 * it builds the styles, value ranges and legend context the renderer reads. Change tracking uses
 * generation numbers from one shared counter: points edits bump _pointsGeneration, binding changes
 * bump _bindDataGeneration, and the Data getter rebuilds whenever either is newer than
 * _cachedDataGeneration. Several setters restore the previous value when validation or
 * notification throws ArgumentException. BuildRenderContext creates the cached legend item that
 * the mouse handlers later read. Nested types supply per-point styles, X and Y value adapters,
 * label-format compilation and designer converters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// A series is a collection of related data points, usually displayed as a single chart element.
	/// Multiple series are combined to form a chart area.
	/// </summary>
	[
	TypeConverter(typeof(SeriesConverter)),
	DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")
	]
	[Serializable]
	public sealed class Series : MouseEnabledComponent, StandardProperties
	{
		/// <summary>
		/// Computed once in the static constructor: every public instance property of Series except
		/// those marked GraphXmlNonSerializable. GetXmlProperties starts from this list, so
		/// reflection is not repeated on each serialization.
		/// </summary>
		private static readonly PropertyInfo[] AllProperties;
		static Series()
		{
			// One generator with a fixed seed, shared by all instances, so placeholder values from
			// CreateDummyValue repeat for the same sequence of calls. Because every series draws
			// from it, the values one series gets depend on how many were drawn before it.
			random = new Random(32784748);
			AllProperties = typeof (Series).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(
				px => Attribute.GetCustomAttribute(px, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();
		}
		#region Fields

		/// <summary>
		/// NaN is the unset state; the ZOrder setter clamps every other value into the range 0 to
		/// 1.
		/// </summary>
		private float _zOrder = float.NaN;
		private bool _visible = true;
		private CustomProperties _properties = new CustomProperties();
		private bool _displayInLegend = true;
		private string _legendText = string.Empty;

		/// <summary>
		/// The legend and render context built by BuildRenderContext. OnMouseMove and OnMouseHover
		/// dereference its Layer without a null check, so it must be built before mouse events
		/// reach this series.
		/// </summary>
		[NonSerialized]
		private LegendItem3 _seriesConfigCache;

		/// <summary>
		/// The area index the cached context was built for, or -1 until the first build. It is also
		/// passed when building tooltip render settings.
		/// </summary>
		[NonSerialized]
		private int _visibleModelRow = -1;

		/// <summary>
		/// The point index whose system tooltip is showing, or -1 for none. OnMouseMove uses it to
		/// skip rebuilding the text while the pointer stays over the same point.
		/// </summary>
		private int systemTooltipItem = -1;

		/// <summary>
		/// Set to true by the ChartArea and Legend setters, even when the assigned value is null;
		/// nothing in this class clears them.
		/// </summary>
		internal bool chartAreaSetExplicitly;
		internal bool legendSetExplicitly;

		/// <summary>
		/// The provider objects that ResolvedDataProviders flattens into series; this class only
		/// reads the list.
		/// </summary>
		private ArrayList _dataProviders = new ArrayList();

		/// <summary>
		/// Monotonic counter shared by both generation fields of one series, so a binding
		/// generation and a points generation can be compared directly: the later change has the
		/// larger number. Next pre-increments, so the first value issued is 1 and never equals the
		/// 0 a fresh cache starts with.
		/// </summary>
		[Serializable]
		private class DataGenerationSequence
		{
			private int curGeneration;
			public int Next
			{
				get { return ++curGeneration; }
			}
		};
		private DataGenerationSequence _dataGenerationSequence = new DataGenerationSequence();
		#endregion

		/// <summary>
		/// Creates new instance of series
		/// </summary>
		public Series()
		{
			// Points, properties and annotations are attached before Type is set, because the Type
			// setter calls ApplyPropertiesStyle, which reads both Points and _properties. Passing
			// false leaves _pointsGeneration at 0, so a new series starts with an empty, current
			// cache.
			AttachPoints(new DataPointsCollection(), false);
			((IGraphItem)_properties).AttachParent(this);
			_annotations = new AnnotationsCollection();
			((IGraphItem)_annotations).AttachParent(this);
			this.Type = ChartType.Bar2D;
		}

		/// <summary>
		/// Creates new instance of series from it's xml representation
		/// </summary>
		/// <param name="xml">series xml representation</param>
		public Series(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Creates new instance of series from it's xml representation
		/// </summary>
		/// <param name="xml">series xml representation</param>
		/// <param name="context">Serialization context</param>
		public Series(string xml, GraphXmlSerializationContext context) : this()
		{
			// The whole string is loaded into a DOM first, so malformed XML fails in
			// XmlDocument.Load before any property of the series changes.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(new StringReader(xml));
			// Only the root element of the document is read. A caller-supplied context replaces the
			// default one, which includes data.
			FromXml(xmlDoc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDoc, true, false));
		}

		#region XML serialization support
		/// <summary>
		/// Gets XML representation of a series
		/// </summary>
		/// <value>The XML.</value>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[GraphXmlNonSerializable]
		public string Xml
		{
			// Serializes into a fresh document using a context that includes data. The root
			// element is named after the type's full name, the listed member names are passed
			// through to ToXml, and the markup of the appended root is returned.
			get
			{
				XmlDocument xmlDoc = new XmlDocument();
				XmlNode root = this.ToXml(GetType().Namespace + "." + this.GetType().Name, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, xmlDoc, true, false),
					"_customProperties", "points", "annotations", "chartArea", "legend");
				xmlDoc.AppendChild(root);
				return xmlDoc.InnerXml;
			}
			set
			{
				// Unlike the constructor, the setter always uses a data-including context and
				// applies the root element onto this existing instance.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(new StringReader(value));
				FromXml(xmlDoc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDoc, true, false));
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Backing values for ValueMemberX and ValueMembersY. Null, empty and whitespace-only text
		/// all mean the member is not bound.
		/// </summary>
		private string _valueMemberX;
		private string _valueMembersY;

		/// <summary>
		/// Backing delegate for the internal XYValueChanged event; OnXYValueChanged invokes it
		/// after either the X or the Y member changes.
		/// </summary>
		private XYValueChangedEventHandler ValueChangedEvent;

		internal event XYValueChangedEventHandler XYValueChanged
		{
			add { ValueChangedEvent += value; }
			remove { ValueChangedEvent -= value; }
		}

		/// <summary>
		/// The current points collection. It is replaced only through AttachPoints, which keeps the
		/// Change subscription that drives regeneration.
		/// </summary>
		private DataPointsCollection _points;
		/// <summary>
		/// Replaces the points collection and subscribes to its Change event, so later edits bump
		/// the points generation. With attachPropertyChanged true the handler runs once at once,
		/// marking the new points newer than the cache; Clone relies on this.
		/// </summary>
		internal void AttachPoints(DataPointsCollection value, bool attachPropertyChanged)
		{
			_points = value;
			((IGraphItem)_points).AttachParent(this);
			_points.Change += new EventHandler(_points_Change);

			if (attachPropertyChanged)
			{
				_points_Change(this, null);
			}
		}
		/// <summary>
		/// Each points edit takes a fresh generation number, which makes the next Data read rebuild
		/// from points unless the binding generation is newer. It also detaches series that
		/// reference this one.
		/// </summary>
		private void _points_Change(object sender, EventArgs e)
		{
			_pointsGeneration = _dataGenerationSequence.Next;
			NotifyOnAnyPropertyChange();
		}

		/// <summary>
		/// Bumps the binding generation only when Y members are bound or the caller forces it.
		/// Example: ValueMemberX goes from empty to a column name while ValueMembersY is blank. The
		/// setter forces the bump because the new value is non-blank, so the next Data read
		/// rebuilds through BindingUtil.GetPointData.
		/// </summary>
		internal void MarkBindDataDirty(bool forceUpdate)
		{
			if (DataBinded || forceUpdate)
			{
				_bindDataGeneration = _dataGenerationSequence.Next;
			}
		}

		/// <summary>
		/// A series counts as bound only through ValueMembersY; an X member on its own does not
		/// make it bound.
		/// </summary>
		private bool DataBinded
		{
			get { return !IsNullOrEmpty(_valueMembersY); }
		}

		/// <summary>
		/// Treats null, empty and whitespace-only text alike, which string.IsNullOrEmpty does not
		/// do for whitespace.
		/// </summary>
		private bool IsNullOrEmpty(string s)
		{
			return (s == null || s.Trim().Length == 0);
		}

		/// <summary>
		/// Casts the parent to SeriesCollection, so any other parent type raises
		/// InvalidCastException. It then asks the collection to detach series that reference this
		/// one; without a parent it does nothing.
		/// </summary>
		private void NotifyOnAnyPropertyChange()
		{
			SeriesCollection seriesCollection = (SeriesCollection)((IGraphItem)this).Parent;
			if (seriesCollection != null)
				seriesCollection.DetachReferencingSeries(this);
		}

		/// <summary>
		/// The first two fields record the last change of each data source, and
		/// _cachedDataGeneration records which of them cachedData reflects. All start at 0, so a
		/// new series begins with an empty cache that counts as current.
		/// </summary>
		private int _bindDataGeneration;
		private int _pointsGeneration;
		private int _cachedDataGeneration;
		private PointData[] cachedData = new PointData[0];
		/// <summary>
		/// Rebuilds lazily and checks the binding first. Example: binding generation 4, points
		/// generation 6, cache 2. The first read rebuilds from the binding and sets the cache to 4.
		/// The next read sees 6 &gt; 4 and rebuilds from points, so both sources are applied in
		/// turn.
		/// </summary>
		internal PointData[] Data
		{
			get
			{
				if (_bindDataGeneration > _cachedDataGeneration)
				{
					UpdateDataFromDataBinding();
				}
				else if (_pointsGeneration > _cachedDataGeneration)
				{
					UpdateDataFromPoints();
				}

				// Walks up to the root item. When the root is a property holder with ProtectNoData
				// set, an empty result is replaced by placeholder data so the chart still draws.
				// The placeholder array is returned but never stored in cachedData.
				IGraphItem item = this;
				while (item.Parent != null)
				{
					item = item.Parent;
				}
				SharpGraphPropertyHolder prop = item as SharpGraphPropertyHolder;
				if (prop != null && prop.ProtectNoData)
				{
					if (cachedData == null || cachedData.Length == 0)
					{
						return ShowDummyData;
					}
				}
				return cachedData;
			}
		}

		/// <summary>
		/// The chart types listed here get their placeholder data from CreateDummyFinancial instead
		/// of plain random values.
		/// </summary>
		private bool IsNoDataSensetiveType(ChartType type)
		{
			switch (type)
			{
				case ChartType.Candle:
				case ChartType.HiLo:
				case ChartType.HiLoOpenClose:
				case ChartType.Kagi:
				case ChartType.Kagi3D:
				case ChartType.PointAndFigure:
				case ChartType.Renko:
				case ChartType.Renko3D:
				case ChartType.ThreeLineBreak:
				case ChartType.ThreeLineBreak3D:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Built once per series and reused until the Type setter clears dummyData. Financial types
		/// get the CreateDummyFinancial set. Every other type gets 10 points of 4 Y values each,
		/// every value an integer from 10 to 99. X values are generated only for non-categorical
		/// chart types, so categorical placeholders carry a null X.
		/// </summary>
		private PointData[] ShowDummyData
		{
			get
			{
				if (dummyData == null && IsNoDataSensetiveType(_type))
				{
					dummyData = CreateDummyFinancial(ChartConfig);
				}
				if (dummyData == null)
				{
					dummyData = new PointData[DummyDataCount];
					for (int i = 0; i < DummyDataCount; i++)
					{
						object[] yValue = new object[DummySeriesCount];
						for (int r = 0; r < DummySeriesCount; r++)
						{
							yValue[r] = CreateDummyValue();
						}
						object xValue = null;
						if (!ChartConfig.IsCategorical)
						{
							xValue = CreateDummyValue();
						}
						dummyData[i] = new PointData(xValue, yValue);
					}
				}
				return dummyData;
			}
		}
		
		private const int DummyDataCount = 10;
		private const int DummySeriesCount = 4;
		private const double DummyValueMin = 10;
		private const double DummyValueMax = 100;
		private const double FinancialDummyValueMin = 50;
		private const double FinancialDummyValueMax = 70;
		private PointData[] dummyData;

		/// <summary>
		/// Generates 15 points whose X is the point index. Each point draws four integers from 50
		/// to 69, sorts them, swaps the middle two when Next(100) returns 51 to 99, and emits them
		/// as smallest, largest, second, third, cut to RequiredSeriesCount. Example: draws 63, 51,
		/// 58, 69 sort to 51, 58, 63, 69 and give 51, 69, 58, 63, or 51, 69, 63, 58 after a swap.
		/// The local fixed seed makes the set identical on every call.
		/// </summary>
		private PointData[] CreateDummyFinancial(ChartTypeConfig config)
		{
			Random r = new Random(1735);
			PointData[] result = new PointData[15];
			for (int c = 0; c < result.Length; c++)
			{
				double[] yValue = new double[DummySeriesCount];
				for(int ss=0;ss<yValue.Length;ss++)
				{
					yValue[ss] = FinancialDummyValueMin + (int)(20*r.NextDouble());
				}
				Array.Sort(yValue);
				//swap close and open sometimes
				if (r.Next(100)>50)
				{
					var t = yValue[1];
					yValue[1] = yValue[2];
					yValue[2] = t;
				}
				int[] actualOrder = new int[] { 0, 3, 1, 2 };
				object[] actualData = new object[config.RequiredSeriesCount];
				for (int yy = 0; yy < actualData.Length; yy++)
				{
					object v = yValue[actualOrder[yy]];
					actualData[yy] = v;
				}
				result[c] = new PointData(c, actualData);
			}
			return result;
		}

		private static Random random;

		/// <summary>
		/// Computes 10 + (int)(90 * r), and since r lies in [0, 1) the result is a whole number
		/// from 10 through 99.
		/// </summary>
		private static double CreateDummyValue()
		{
			return DummyValueMin + (int) (90 * random.NextDouble());
		}

		/// <summary>
		/// Finds the data source through the root graph; it is null when the series is not under a
		/// property holder. BindingUtil then produces the points, and a null result becomes an
		/// empty array so callers can always read Length. Recording _bindDataGeneration marks the
		/// cache as current for the binding.
		/// </summary>
		private void UpdateDataFromDataBinding()
		{
			IGraphItem item = this;
			while (item != null && item.Parent != null)
			{
				item = item.Parent;
			}
			SharpGraphPropertyHolder prop = item as SharpGraphPropertyHolder;
			object source = prop != null ? prop.Graph.DataSource : null;
			cachedData = BindingUtil.GetPointData(this, source);
			if (cachedData == null)
			{
				cachedData = new PointData[0];
			}
			_cachedDataGeneration = _bindDataGeneration;
		}

		/// <summary>
		/// Snapshots the points collection into PointData. Y values stored as doubles are turned
		/// back into DateTime with FromOADate when flagged as dates, so manual and bound data
		/// expose the same value types. Each point's IsEmpty flag is copied across.
		/// </summary>
		private void UpdateDataFromPoints()
		{
			int count = _points.Count;
			cachedData = new PointData[count];
			for (int p = 0; p < count; p++)
			{
				DataPoint point = _points[p];
				object[] ys = new object[point.YValues.innerData.Length];
				for (int vi = 0; vi < point.YValues.innerData.Length; vi++)
				{
					if (point.YValues.IsDateTime(vi))
					{
						ys[vi] = DateTime.FromOADate(point.YValues.innerData[vi]);
					}
					else
					{
						ys[vi] = point.YValues.innerData[vi];
					}
				}
				PointData pointData = new PointData(point.XValue, ys);
				pointData.IsEmpty = point.IsEmpty;
				cachedData[p] = pointData;
			}
			_cachedDataGeneration = _pointsGeneration;
		}

		/// <summary>
		/// The reverse of UpdateDataFromPoints: converts each Y value with ToNumericValue and flags
		/// DateTime values. A null Y stops conversion for that point and marks it invalid, and
		/// values after it stay 0. Example: Y values 5, null, 7 give doubles 5, 0, 0 with the
		/// invalid flag set.
		/// </summary>
		internal static DataPointsCollection CreatePointsCollection(PointData[] dataX)
		{
			DataPointsCollection dataPoints = new DataPointsCollection();

			for (int d = 0; d < dataX.Length; d++)
			{
				PointData point = dataX[d];

				int mlen = point.YValues.Length;
				double[] yValues = new double[mlen];
				bool[] yDt = new bool[mlen];
				bool invalid = false;
				for (int vi = 0; vi < mlen; vi++)
				{
					object yv = point.YValues[vi];
					if (yv == null)
					{
						invalid = true;
						break;
					}
					yValues[vi] = ToNumericValue(yv);
					yDt[vi] = typeof(DateTime).IsAssignableFrom(point.YValues[vi].GetType());
				}

				DataPoint dp = new DataPoint(point.XValue, new DoubleArray(yValues, yDt), invalid);
				dataPoints.Add(dp);
			}

			return dataPoints;
		}

		/// <summary>
		/// Converts any value to a double; null and unparseable values give 0. Strings are first
		/// parsed with the invariant culture, as a number and then as a date returned as an OLE
		/// Automation date. Anything else falls back to parsing ToString() with the current
		/// culture. Example: the string "1.5" gives 1.5 in any culture, a boxed int 7 gives 7, and
		/// a bool gives 0.
		/// </summary>
		internal static double ToNumericValue(object v)
		{
			if (v == null)
			{
				return 0;
			}
			string sv = v.ToString();

			double dv;
			DateTime dt;
			if (v is string)
			{
				if (double.TryParse(sv, NumberStyles.Float, CultureInfo.InvariantCulture, out dv))
				{
					return dv;
				}
				else if (DateTime.TryParse(sv, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt))
				{
					return dt.ToOADate();
				}
			}

			if (double.TryParse(sv, out dv))
			{
				return dv;
			}
			else if (DateTime.TryParse(sv, out dt))
			{
				return dt.ToOADate();
			}

			return (double)0;
		}

		#region Provider

		internal IValueProvider CreateXValueProvider()
		{
			return new XValueProvider(this);
		}

		/// <summary>
		/// Builds the X adapter at index 0 plus one range per Y position, sized by the widest
		/// point. Example: points with 1 and 3 Y values give cnt 3 and four ranges: X, then Y0, Y1
		/// and Y2. Narrower points report the missing positions as invisible through
		/// YValueSeries.IsIndexVisible.
		/// </summary>
		internal ISeriesRange[] CreateValueSeriesArray()
		{
			int cnt = 0;
			foreach (PointData p in Data)
			{
				int mlen = p.YValues.Length;
				if (mlen > cnt)
				{
					cnt = mlen;
				}
			}

			ISeriesRange[] providers = new ISeriesRange[cnt + 1];
			providers[0] = new SeriesXAdapter(this);
			for (int p = 0; p < cnt; p++)
			{
				providers[p + 1] = new YValueSeries(this, p);
			}

			return providers;
		}

		#endregion
		#endregion

		#region Methods

		#region Mouse support

		/// <summary>
		/// Determines whether the mouse handling should be enabled for this series. 
		/// </summary>
		/// <returns><b>True</b> if the mouse handling should be enabled for this series; otherwise - <b>False</b>.</returns>
		protected override bool NeedMouseHandling()
		{
			// Always true, so BuildRenderContext always sets ClosureParent on the cached legend
			// item.
			return true;
		}

		/// <summary>
		/// Handles the mouse move event. Shows system tooltips.
		/// </summary>
		/// <param name="e">The event data.</param>
		public override void OnMouseMove(GraphMouseEventArgs e)
		{
			// System tooltips apply only while custom tooltips are off. A negative PointIndex
			// falls back to the truncated X of the pointer in user coordinates, so 3.7 becomes
			// point 3. The text is rebuilt only when the pointer reaches a point other than the
			// one systemTooltipItem records.
			ISharpGraph graph = e.Graph;
			if ((graph.UIOptions & UIOptions.UseCustomTooltips) == 0) // show system tooltip
			{
				SeriesLayer prov = _seriesConfigCache.Layer;
				int pointIndex = e.PointIndex;
				if (pointIndex < 0)
				{
					pointIndex = (int)e.UserPoint.X;
				}
				if (prov != null && pointIndex >= 0 && this.systemTooltipItem != pointIndex)
				{
					LabelInfo tooltip = GetActualTooltip(pointIndex);
					if (tooltip != null)
					{
						// A format compiled by PrepareLabelFormats takes precedence over the raw
						// Format string.
						string customFormat = (tooltip.CustomFormatFunc != null) ? tooltip.CustomFormatFunc : tooltip.Format;
						string text = prov.FormatLabel(_seriesConfigCache, pointIndex, customFormat);
						graph.SetTooltipText(text);
						this.systemTooltipItem = pointIndex;
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Starts from the series-level tooltip and returns the point's own tooltip instead when
		/// the index lies inside Points and that point sets one.
		/// </summary>
		private LabelInfo GetActualTooltip(int index)
		{
			LabelInfo result = (LabelInfo)this.Properties[Series.GetPropertyKey(CustomPropertyType.Tooltip)];
			if (this.Points.Count > index)
			{
				LabelInfo pointSpecific = (LabelInfo)this.Points[index].Properties[Series.GetPropertyKey(CustomPropertyType.Tooltip)];
				if (pointSpecific != null)
				{
					result = pointSpecific;
				}
			}
			return result;
		}

		/// <summary>
		/// Handles the mouse hover event. Prepares custom tooltips.
		/// </summary>
		/// <param name="e">The event data.</param>
		public override void OnMouseHover(GraphMouseEventArgs e)
		{
			// Custom tooltips are drawn by the layer, not the system. The point index, pointer
			// position, owning context and label settings are stored on the layer, and the graph
			// is invalidated so the next paint draws the label.
			ISharpGraph graph = e.Graph;
			if ((graph.UIOptions & UIOptions.UseCustomTooltips) != 0)
			{
				int pointIndex = e.PointIndex;
				if (pointIndex < 0)
				{
					pointIndex = (int)e.UserPoint.X;
				}
				if (pointIndex >= 0)
				{							
					LabelInfo tooltip = GetActualTooltip(pointIndex);
					if (tooltip != null )
					{
						_seriesConfigCache.Layer.labelIndex = pointIndex;
						_seriesConfigCache.Layer.labelOffset = (PointF)e.SourcePoint;
						_seriesConfigCache.Layer.labelSeries = _seriesConfigCache;
						_seriesConfigCache.Layer.labelWriter = (ILabelSettings)tooltip.BuildRenderSettings(_visibleModelRow);
						graph.Invalidate();
					}
				}
			}
			base.OnMouseHover(e);
		}

		/// <summary>
		/// Handles the mouse leave event. Hides custom tooltips.
		/// </summary>
		/// <param name="e">The event data.</param>
		public override void OnMouseLeave(GraphMouseEventArgs e)
		{
			// Clears both tooltip kinds. A null labelSeries stops the layer drawing the custom
			// label, and resetting systemTooltipItem to -1 lets the next OnMouseMove show text
			// again, even for the same point.
			if (_seriesConfigCache != null && _seriesConfigCache.Layer != null && _seriesConfigCache.Layer.labelSeries != null)
			{
				ISharpGraph graph = e.Graph;
				_seriesConfigCache.Layer.labelSeries = null;
				graph.Invalidate();
			}

			if (this.systemTooltipItem >= 0)
			{
				e.Graph.SetTooltipText(null);
				this.systemTooltipItem = -1;
			}

			base.OnMouseLeave(e);
		}

		#endregion

		#region Helper methods

		[Browsable(false)]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ChartTypeConfig ChartConfig
		{
			// Looked up from the current Type on every access. BuildRenderContext and
			// CreateLayoutItem treat a null result as a chart type with no configuration.
			get
			{
				return ObjectStyle.GetChartConfig(_type);
			}
		}

		/// <summary>
		/// After reparenting, the colorer is attached again so a series with palette None picks up
		/// the palette of its new root.
		/// </summary>
		internal override void AttachParent(IGraphItem parent)
		{
			base.AttachParent(parent);
			AttachColorer(_colorPalette, _properties, ChartConfig, false);
		}

		/// <summary>
		/// Creates a complete copy of the series.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Deep copies the properties, points and annotations, and points their parents at the
			// clone. AttachPoints with true gives the copied points a fresh generation. Clearing
			// the cache generation and data forces the clone's first Data read to rebuild rather
			// than share the original's array.
			Series clone = (Series) base.Clone();

			//Copying the properties.
			clone.Properties = (CustomProperties) _properties.Clone();

			clone.AttachPoints((DataPointsCollection)_points.Clone(), true);
			clone._annotations = (AnnotationsCollection)_annotations.Clone();
			((IGraphItem)clone._annotations).AttachParent(clone);

			clone._cachedDataGeneration = 0;
			clone.cachedData = null;

			return clone;
		}

		#endregion

		#endregion

		#region Property definitions

		#region Axis definition

		#region ValueMemberX property
		/// <summary>
		/// Name of column in the data source that is used to generate x values of points.
		/// </summary>
		/// <value>X value member.</value>
		[
		LocalizedDescription("Description_Series_ValueMemberX"),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.All),
		TypeConverter(typeof(ValueMemberXConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public string ValueMemberX
		{
			get { return _valueMemberX; }
			set
			{
				// Assigns the value tentatively, validates the whole chart, then notifies and
				// marks the binding dirty. The dirty mark is forced when the old or new value is
				// non-blank, so clearing a member also refreshes. On ArgumentException the old
				// value is restored and checked again. If the old value is valid the exception is
				// rethrown. If it fails too, the new value is kept and the remaining steps run, so
				// an already invalid chart does not block edits.
				if (_valueMemberX != value)
				{
					string oldValue = _valueMemberX;

					try
					{
						_valueMemberX = value;
						CheckPropertiesValidity();
						NotifyOnAnyPropertyChange(value);

						MarkBindDataDirty(!IsNullOrEmpty(oldValue) || 
							!IsNullOrEmpty(_valueMemberX));
						NotifyOnAnyPropertyChange();
						
						OnXYValueChanged(Strings.valueMemberX, oldValue, _valueMemberX);
					}
					catch (ArgumentException e)
					{
						_valueMemberX = oldValue;
						try
						{
							//Restore chart state to the valid state.
							CheckPropertiesValidity();
						}
						catch (ArgumentException)
						{
							_valueMemberX = value;
							NotifyOnAnyPropertyChange(value);

							MarkBindDataDirty(!IsNullOrEmpty(oldValue) ||
								!IsNullOrEmpty(_valueMemberX));
							NotifyOnAnyPropertyChange();
							OnXYValueChanged(Strings.valueMemberX, oldValue, _valueMemberX);

							return;
						}
						throw e;
					}
				}
			}
		}

		#endregion

		#region ValueMemberY property
		/// <summary>
		/// Comma delimited list of column names in the data source that are used to generate y values of points in the series.
		/// </summary>
		[
		LocalizedDescription("Description_Series_ValueMembersY"),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.All),
		TypeConverter(typeof(ValueMembersYConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public string ValueMembersY
		{
			get { return _valueMembersY; }
			set
			{
				// Uses the same rollback scheme as ValueMemberX. Because DataBinded depends on
				// this value, setting it non-blank also makes later MarkBindDataDirty(false) calls
				// take effect.
				if (_valueMembersY != value)
				{
					string oldValue = _valueMembersY;
					try
					{
						_valueMembersY = value;
						CheckPropertiesValidity();
						NotifyOnAnyPropertyChange(value);
						MarkBindDataDirty(!IsNullOrEmpty(oldValue) || !IsNullOrEmpty(_valueMembersY));
						NotifyOnAnyPropertyChange();
						OnXYValueChanged(Strings.valueMembersY, oldValue, _valueMembersY);
					}
					catch (ArgumentException e)
					{
						_valueMembersY = oldValue;
						try
						{
							//Restore chart state to the valid state.
							CheckPropertiesValidity();
						}
						catch (ArgumentException)
						{
							_valueMembersY = value;
							this.NotifyOnAnyPropertyChange(value);
							MarkBindDataDirty(!IsNullOrEmpty(oldValue) || !IsNullOrEmpty(_valueMembersY));
							NotifyOnAnyPropertyChange();
							OnXYValueChanged("valueMembersY", oldValue, _valueMembersY);
							return;
						}
						throw e;
					}
				}
			}
		}

		#endregion

		#endregion

		private ChartType _type;

		#region Appearance

		#region Type property
		/// <summary>
		/// Gets or sets the type of the chart.
		/// </summary>
		[
		LocalizedDescription("Description_Series_Type"),
		RefreshProperties(RefreshProperties.All),
		TypeConverter(typeof(ChartTypeConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ChartType Type
		{
			get { return _type; }
			set 
			{
				// Notifies before validating; when validation rejects the type, only _type is
				// restored before the exception is rethrown. A successful change reapplies
				// chart-type properties to the series and its points. It also drops dummyData,
				// because financial and plain placeholder data differ.
				if (_type != value)
				{
					ChartType oldValue = _type;
					_type = value;
					NotifyOnAnyPropertyChange(value);
					try
					{
						CheckPropertiesValidity();
					}
					catch (ArgumentException e)
					{
						_type = oldValue;
						throw e;
					}

					this.ApplyPropertiesStyle();
					this.dummyData = null;
				}
			}
		}
		#endregion

		#region AxisX property
		private AxisBase _axisX;

		/// <summary>
		/// Specifies the x axis of the series.
		/// </summary>
		[
		LocalizedDescription("Description_Series_AxisX"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(null),
		TypeConverter(typeof(AxisXConverter))
		]
		public AxisBase AxisX
		{
			get { return _axisX; }
			set 
			{ 
				// Notification may throw ArgumentException, in which case the previous axis is
				// restored. Only after it succeeds is the old axis told it is no longer linked to
				// this series.
				if (_axisX == value)
					return;
				AxisBase oldValue = _axisX;
				_axisX = value;
				try
				{
					NotifyOnAnyPropertyChange(value);
				}
				catch (ArgumentException e)
				{
					_axisX = oldValue;
					throw e;
				}
				if (oldValue != null)
					oldValue.OnDelinkedFromSeries(this);
			}
		}
		#endregion

		#region AxisY property
		private AxisBase _axisY;

		/// <summary>
		/// Specifies the y axis of the series.
		/// </summary>
		[
		LocalizedDescription("Description_Series_AxisY"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(null),
		TypeConverter(typeof(AxisYConverter))
		]
		public AxisBase AxisY
		{
			get { return _axisY; }
			set
			{
				// Follows the same order as AxisX: assign, notify with rollback on
				// ArgumentException, then unlink the previous axis.
				if (_axisY == value)
					return;
				AxisBase oldValue = _axisY;
				_axisY = value;
				try
				{
					NotifyOnAnyPropertyChange(value);
				}
				catch (ArgumentException e)
				{
					_axisY = oldValue;
					throw e;
				} 
				if (oldValue != null)
					oldValue.OnDelinkedFromSeries(this);
			}
		}
		#endregion

		#region ZOrder property
		/// <summary>
		/// Specifies the depth of the series relative to other series of the same chart area.
		/// </summary>
		[
		LocalizedDescription("Description_Series_ZOrder"),
		DefaultValue(System.Single.NaN),
		TypeConverter(typeof(FloatConverterWithAuto)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public float ZOrder
		{
			get { return _zOrder; }
			set 
			{
				// Values other than NaN are clamped to the range 0 to 1, so 1.5 becomes 1 and -2
				// becomes 0, while NaN passes through. NaN never equals itself, so assigning NaN
				// always marks the series dirty.
				if (_zOrder != value)
				{
					if(!float.IsNaN(value))
						value = Math.Min(Math.Max(0, value), 1);
					_zOrder = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}
		#endregion

		#region Visible property
		/// <summary>
		/// Shows or hides the series.
		/// </summary>
		[
		LocalizedDescription("Description_Series_Visible"),
		DefaultValue(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool Visible
		{
			get { return _visible; }
			set 
			{
				// Marks the series dirty on every assignment, even when the value is unchanged, so
				// the next BuildRenderContext rebuilds.
				_visible = value;
				((IGraphItem)this).IsDirty = true;
			}
		}
		#endregion

		#region ChartArea property
		private ChartArea _chartArea;

		/// <summary>
		/// Specifies the chart area where the series should be marked and paced on layout.
		/// </summary>
		[LocalizedDescription("Description_Series_ChartArea"),
		RefreshProperties(RefreshProperties.All)]
		public ChartArea ChartArea
		{
			get
			{
				return _chartArea;
			}
			set
			{
				// When the area has more than four axes, each current axis is kept only if it
				// belongs to the area. Otherwise Axes[0] replaces the X axis and Axes[2] replaces
				// the Y axis. A null area, or one with four or fewer axes, clears both. The axes
				// go through their own setters, so the previous ones are unlinked.
				this._chartArea = value;
				this.chartAreaSetExplicitly = true;
				if (_chartArea != null && _chartArea.Axes.Count > 4)
				{
					if (AxisX == null || !AxisLinksToChartArea(AxisX, _chartArea))
					{
						AxisX = _chartArea.Axes[0];
					}
					if (AxisY == null || !AxisLinksToChartArea(AxisY, _chartArea))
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
		#endregion
		
		#region Legend property
		private Legend _legend;
		
		/// <summary>
		/// Specifies the legend to use for the series in the chart area.
		/// </summary>
		[LocalizedDescription("Description_Series_Legend"),
		RefreshProperties(RefreshProperties.All)]
		public Legend Legend
		{
			get
			{
				return _legend;
			}
			set
			{
				// Assignment always counts as explicit, including null, and there is no change
				// check before notifying.
				_legend = value;
				legendSetExplicitly = true;
				NotifyOnAnyPropertyChange(value);
			}
		}
		#endregion

		#region Custom properties support

		#region Properties property
		/// <summary>
		/// User-defined properties for control finetuning.
		/// </summary>
		[
		LocalizedDescription("Description_Series_Properties"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(typeof(CustomProperties), ""),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public CustomProperties Properties
		{
			get { return _properties; }
			set
			{
				// Compared by reference, so assigning an equal but distinct collection still
				// reapplies chart-type properties and the palette to it.
				if ((object)_properties != (object)value)
				{
					_properties = value;
					this.ApplyPropertiesStyle();
					NotifyOnAnyPropertyChange(value);
				}
			}
		}
		#endregion

		#region DataPoint property
		/// <summary>
		/// Retrieves the series data as standard collection of DataPoint.
		/// </summary>
		[
		LocalizedDescription("Description_Series_Points"),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DataPointsCollection Points
		{
			get
			{
				// When the binding is newer than the points, the collection is regenerated from
				// Data so that Points mirrors the bound values. Placeholder data gives an empty
				// collection instead; the check compares Data by reference with the cached
				// placeholder array. The new collection is attached without bumping the points
				// generation, and copying the binding generation stops this from repeating until
				// the binding changes again.
				if (this._bindDataGeneration > this._pointsGeneration)
				{
					if (this.Data == ShowDummyData)
					{
						AttachPoints(CreatePointsCollection(new PointData[0]), false);
					}
					else
					{
						AttachPoints(CreatePointsCollection(this.Data), false);
					}
					this._pointsGeneration = this._bindDataGeneration;					
				}
				return _points;
			}
		}
		/// <summary>
		/// Points are serialized only for an unbound series, because bound points are regenerated
		/// from the data source.
		/// </summary>
		public bool ShouldSerializePoints()
		{
			return (IsNullOrEmpty(_valueMembersY) && IsNullOrEmpty(_valueMemberX));
		}
		#endregion

		#region Annotations property
		private AnnotationsCollection _annotations;

		/// <summary>
		/// Collection of custom annotations laid over the chart.
		/// </summary>
		[LocalizedDescription("Description_Series_Annotations"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AnnotationsCollection Annotations
		{
			get
			{
				return _annotations;
			}
		}
		#endregion

		#region ColorPalette property
		private ColorPalette _colorPalette = ColorPalette.None;

		/// <summary>
		/// Color palette to use for the series in the chart area.
		/// </summary>
		[LocalizedDescription("Description_Series_ColorPalette"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(typeof(ColorPalette), "None"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColorPalette ColorPalette
		{
			get
			{
				return _colorPalette;
			}
			set
			{
				// Reapplies styles so the series and point properties get the new colorer; no
				// change notification is sent to the parent collection.
				if (_colorPalette != value)
				{
					_colorPalette = value;
					this.ApplyPropertiesStyle();
				}
			}
		}

		#endregion

		#region LegendItemsMode property
		private LegendMode _legendItemsMode;
		/// <summary>
		/// Determinates a collection of elements that represent the series in the legend. 
		/// </summary>
		/// <remarks>
		/// The default value is <see cref="LegendMode.Auto"/>. Specify <see cref="LegendMode.Series"/> to show the same element
		/// for all points, specify <see cref="LegendMode.Points"/> to show separate element for each poin in the series.
		/// </remarks>
		[
		LocalizedDescription("Description_Series_LegendItemsMode"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(LegendMode.Auto),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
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
		#endregion

		#region DisplayInLegend property
		/// <summary>
		/// Determining whether the series should be represented in the legend.
		/// </summary>
		[
		LocalizedDescription("Description_Series_DisplayInLegend"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool DisplayInLegend
		{
			get { return _displayInLegend; }
			set
			{
				if (_displayInLegend != value)
				{
					_displayInLegend = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}
		#endregion

		#region LegendText property
		/// <summary>
		/// Text to show in the legend. Leave it empty to show the name of a series.
		/// </summary>
		[
		LocalizedDescription("Description_Series_LegendText"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(""),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string LegendText
		{
			get { return _legendText; }
			set
			{
				if (_legendText != value)
				{
					_legendText = value;
					// Non-empty text switches DisplayInLegend on, while clearing the text leaves
					// DisplayInLegend as it was.
					if (!string.IsNullOrEmpty(_legendText))
					{
						DisplayInLegend = true;
					}
					NotifyOnAnyPropertyChange(value);
				}
			}
		}
		#endregion

		#region Special style providers
		/// <summary>
		/// Gets or sets the background brush.
		/// </summary>
		/// <value>The background brush.</value>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Backdrop Backdrop
		{
			// These style properties live in the custom property bag under the key from
			// ObjectStyle.PropName. The getters use direct casts, so a stored value of another
			// type raises InvalidCastException.
			get { return (Backdrop)Properties[GetPropertyKey(CustomPropertyType.Backdrop)]; }
			set { Properties[GetPropertyKey(CustomPropertyType.Backdrop)] = value; }
		}

		/// <summary>
		/// Gets or sets the border line used for drawing borders of filled shapes.
		/// </summary>
		/// <value>The border line.</value>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Line BorderLine
		{
			get { return (Line)Properties[GetPropertyKey(CustomPropertyType.BorderLine)]; }
			set { Properties[GetPropertyKey(CustomPropertyType.BorderLine)] = value; }
		}

		/// <summary>
		/// Gets or sets the line used for drawing shapes.
		/// </summary>
		/// <value>The line.</value>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Line Line
		{
			get { return (Line)Properties[GetPropertyKey(CustomPropertyType.Line)]; }
			set { Properties[GetPropertyKey(CustomPropertyType.Line)] = value; }
		}

		/// <summary>
		/// Gets or sets the marker used for shapes representing individual points in the series.
		/// </summary>
		/// <value>The marker.</value>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Marker Marker
		{
			get { return (Marker)Properties[GetPropertyKey(CustomPropertyType.Marker)]; }
			set { Properties[GetPropertyKey(CustomPropertyType.Marker)] = value; }
		}

		/// <summary>
		/// Gets or sets the tooltip text used to display information for the series.
		/// </summary>
		/// <value>The tooltip.</value>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LabelInfo Tooltip
		{
			get { return (LabelInfo)Properties[GetPropertyKey(CustomPropertyType.Tooltip)]; }
			set { Properties[GetPropertyKey(CustomPropertyType.Tooltip)] = value; }
		}
		#endregion

		#endregion

		#region Misc
		/// <summary>
		/// <para>Retrieves the series name for reference, indexing.</para>
		/// <para>Setting the series name to empty string is considered a design-time error.</para>
		/// </summary>
		[LocalizedDescription("Description_Series_Name")]
		[DefaultValue(null)]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Assigns first so that validation sees the new name, rejects null or blank names,
				// and lets each sibling SeriesCollection check names across the collection. Any
				// ArgumentException restores the previous name and is rethrown. Notification
				// happens only after success.
				var oldValue = base.Name;
				try
				{
					base.Name = value;
					if (base.Name == null || base.Name.Trim().Length == 0)
					{
						throw new ArgumentException(string.Format(strings.LocalizedString333, "Name"), "Name");
					}
					if (this.Parent != null)
					{
						foreach (IGraphItem item in SiblingItems)
						{
							var fc = item as SeriesCollection;
							if (fc != null)
								fc.ValidateSeriesNames();
						}
					}
				}
				catch (ArgumentException)
				{
					base.Name = oldValue;
					throw;
				}
				this.NotifyOnAnyPropertyChange(value);
			}
		}

		internal ArrayList DataProviders
		{
			get { return _dataProviders; }
		}

		internal ArrayList ResolvedDataProviders
		{
			get
			{
				// Flattens providers into the series they refer to. A SeriesProvider contributes
				// its ChartSeries, and an ElementGroup contributes the ChartSeries of each
				// SeriesProvider among its items. Anything else is skipped, although the foreach
				// cast requires every entry to be an IIndexedList.
				ArrayList result = new ArrayList();
				foreach (IIndexedList provider in DataProviders)
				{
					SeriesProvider ysp = provider as SeriesProvider;
					if (ysp != null)
					{
						result.Add(ysp.ChartSeries);
					}
					else
					{
						ElementGroup yd = provider as ElementGroup;
						if (yd != null)
						{
							foreach (object yObj in yd.Items)
							{
								SeriesProvider ysp2 = (IIndexedList)yObj as SeriesProvider;
								if (ysp2 != null)
								{
									result.Add(ysp2.ChartSeries);
								}
							}
						}
					}
				}
				return result;
			}
		}
		#endregion

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Checks the integrity of the property values in the context of the whole control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <exception cref="ArgumentException">Thrown when a value is set to a property that
		/// causes the chart object to lose its integrity.</exception>
		/// <remarks>Normally there is no need to call this method explicitly.</remarks>
		protected override void CheckPropertiesValidityImpl(ISharpGraph control)
		{
			// A categorical chart type needs a categorical X axis, and every other type needs a
			// non-categorical one; without an X axis this check is skipped. Binding is then
			// checked for the first item.
			if (AxisX != null)
			{
				if(ChartConfig.IsCategorical)
				{
					if(AxisX.AxisType != AxisType.Categorical)
					{
						throw new System.ArgumentException(string.Format(strings.LocalizedString342, Type, AxisX.AxisType));
					}
				}
				else
				{
					if(AxisX.AxisType == AxisType.Categorical)
					{
						throw new System.ArgumentException(string.Format(strings.LocalizedString343, Type, AxisX.AxisType));
					}
				}
			}
			BindDataMembers(control, 0);
		}

		/// <summary>
		/// Resolves the X and Y member names against the data source. Graph-level settings are
		/// applied to each X provider only when the collection already holds series. Outside design
		/// mode, failures surface as ArgumentException, with other exception types wrapped; in
		/// design mode every failure is swallowed.
		/// </summary>
		internal void BindDataMembers(ISharpGraph control, int itemIndex)
		{
			object dataSource = control.DataSource;
			ArrayList dataProviders;
			ArrayList xDataProviders = new ArrayList();
			SeriesCollection coll = (SeriesCollection) Parent;
			try
			{
				BindingUtil.ResolveValueSources(_valueMemberX, dataSource, coll, _valueMembersY, dataSource, out dataProviders, xDataProviders);

				SeriesBuffer xsp = BindingUtil.CreateSeriesBuffer(xDataProviders);

				foreach (IIndexedList dataProvider in xDataProviders)
				{
					if (coll.Count > 0)
					{
						BindingUtil.ApplyGraphLevel(control, dataProvider, coll.Count, itemIndex);
					}
					// Reading the first value for item 0 forces the provider to evaluate, so
					// resolution errors are raised here during validation rather than later at
					// render time.
					if (itemIndex == 0 && dataProvider.Count > 0)
					{
						object o = dataProvider[0];
					}
				}

				if (xsp != null)
				{
					xsp.Release();
				}
			}
			catch (Exception ex)
			{
				if (!control.IsDesignMode)
				{
					if (ex is ArgumentException) throw ex;
					throw new ArgumentException(strings.LocalizedString339, ex);
				}
			}
		}

		/// <summary>
		/// Applies chart-type properties to the series bag, then to each point with forPoint set.
		/// Reading Points can rebuild from the binding, so any exception there is swallowed and
		/// point styling is skipped.
		/// </summary>
		internal void ApplyPropertiesStyle()
		{
			ApplyChartTypeStyle(_type, _colorPalette, _properties, false);
			DataPointsCollection localPointsCopy = null;
			try
			{
				localPointsCopy = Points;
			}
			catch
			{
			}
			if (localPointsCopy != null)
			{
				foreach (DataPoint point in localPointsCopy)
				{
					ApplyChartTypeStyle(_type, _colorPalette, point.Properties, true);
				}
			}
		}

		private bool AxisLinksToChartArea(AxisBase axis, ChartArea area)
		{
			if (area == null || axis == null || area.Axes == null)
				return false;
			return area.Axes.Contains(axis);
		}

		/// <summary>
		/// Maps a property enum value to the string key used in CustomProperties and in the chart
		/// configuration.
		/// </summary>
		internal static string GetPropertyKey(CustomPropertyType prop)
		{
			return ObjectStyle.PropName(prop);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Both directions decide the same way: when the context excludes data, ValueMemberX is
		/// dropped from the list. Any other direction value throws ArgumentOutOfRangeException.
		/// </summary>
		internal override PropertyInfo[] GetXmlProperties(GraphXmlSerializationContext context)
		{
			var props = AllProperties;

			bool excludeData;
			switch (context.Direction)
			{
				case GraphXmlSerializationContext.DirectionType.ToXml:
					excludeData = !context.IncludeData;
					break;
				case GraphXmlSerializationContext.DirectionType.FromXml:
					excludeData = !context.IncludeData;
					break;
				default:
					throw new ArgumentOutOfRangeException("context");
			}

			return excludeData ? InstanceDescriptorFactory.ExcludeProperties(props, new string[] { "ValueMemberX" }) : props;
		}

		/// <summary>
		/// Removes null-valued entries, then registers each property type the chart type declares,
		/// with its validator; for points only the point-overridable ones are registered. It ends
		/// by attaching the palette colorer.
		/// </summary>
		internal static void ApplyChartTypeStyle(ChartType chartType, ColorPalette colorPalette, CustomProperties properties, bool forPoint)
		{
			properties.RemoveNullProperties();
			ChartTypeConfig chartConfig = ObjectStyle.GetChartConfig(chartType);
			foreach (KeyValuePair kvp in chartConfig.PropertiesTypes)
			{
				if (!forPoint || kvp.IsPointOverridable)
				{
					properties.AddProperty(kvp.Key, (Type)kvp.Value, kvp.Validator);
				}
			}
			AttachColorer(colorPalette, properties, chartConfig, forPoint);
		}

		/// <summary>
		/// A series with palette None inherits the root property holder's palette; when the bag is
		/// not under such a holder, the existing colorer is left untouched. Points with None never
		/// inherit and are cleared. A resulting None clears both colorer and handler; any other
		/// palette sets its colorer and the chart type's adjuster.
		/// </summary>
		private static void AttachColorer(ColorPalette colorPalette, CustomProperties properties, ChartTypeConfig chartConfig, bool forPoint)
		{
			if (colorPalette == ColorPalette.None && !forPoint)
			{
				IGraphItem item = properties;
				while (item.Parent != null)
				{
					item = item.Parent;
				}
				SharpGraphPropertyHolder holder = item as SharpGraphPropertyHolder;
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
				properties.Colorer = null;
				properties.PaletteHandler = null;
			}
			else
			{
				properties.Colorer = PaletteManager.GetColorer(colorPalette);
				properties.PaletteHandler = chartConfig.Adjuster;
			}
		}
		#endregion

		/// <summary>
		/// A series has no single render marker, so this always throws InvalidOperationException.
		/// </summary>
		internal override ElementBase CreateRenderMarker(int index)
		{
			throw new InvalidOperationException(Strings.valueInvalidHere);
		}

		/// <summary>
		/// Needs AxisX and AxisY to be set. The XOR rejects a categorical axis paired with a
		/// non-categorical chart type, and the reverse. The renderer is created by reflection
		/// through the configured type's constructor that takes a SeriesLayer.
		/// </summary>
		internal SeriesLayer CreateLayoutItem(ISharpGraph control, int row, Line borderLine)
		{
			ChartTypeConfig chartConfig = ObjectStyle.GetChartConfig(_type);

			if (chartConfig == null)
			{
				throw new NotImplementedException(Strings.chartTypeNotSupported + _type.ToString());
			}

			if ((AxisX.AxisType == AxisType.Categorical) ^ chartConfig.IsCategorical)
			{
				throw new InvalidOperationException(Strings.axisTypeMismatch + (chartConfig.IsCategorical ? AxisType.Categorical.ToString() : AxisType.Numerical.ToString()));
			}

			float zOrder = ZOrder;
			SeriesLayer provider = new SeriesLayer((AxisBase2)AxisX.GetMap(row), (AxisBase2)AxisY.GetMap(row), zOrder,
				new ChartUtilities.CultureFormatter(base.Owner as SharpGraphPropertyHolder), borderLine);

			if (chartConfig.CoreRendererType != null)
			{
				System.Reflection.ConstructorInfo rendererCtor = chartConfig.CoreRendererType.GetConstructor(new Type[] {typeof (SeriesLayer)});
				provider.Renderer = (PlotBase) rendererCtor.Invoke(new object[] {provider});
			}
			else
			{
				provider.Renderer = null;
				throw new NotImplementedException(Strings.chartTypeNotSupported + _type.ToString());
			}

			// Only a scalable renderer takes the Gap custom property, which is converted with
			// Convert.ToSingle into its Scale.
			if (provider.Renderer is IScalable && GetPropertyFunc(this.Properties, CustomPropertyType.Gap))
			{
				((IScalable) provider.Renderer).Scale = Convert.ToSingle(this.Properties[GetPropertyKey(CustomPropertyType.Gap)]);
			}

			return provider;
		}

		/// <summary>
		/// Returns the legend and rendering context for the series.
		/// </summary>
		/// <param name="areaIndex">Index of area.</param>
		/// <param name="colorIndex">Index used to pick the palette color.</param>
		/// <param name="layer">Layer the series is rendered in.</param>
		/// <returns></returns>
		internal LegendItem3 BuildRenderContext(int areaIndex, int colorIndex, SeriesLayer layer)
		{
			// Rebuilds when the series is dirty, or when a non-zero area index differs from the
			// last build; area 0 reuses the cache while the series is clean. A rebuild compiles
			// label formats and merges the style with the palette color for colorIndex. It then
			// fills the legend flags, wires point styles and value ranges, and clears the dirty
			// flag.
			if (((IGraphItem)this).IsDirty || (areaIndex != 0 && areaIndex != this._visibleModelRow))
			{
				//build
				ChartTypeConfig config = ObjectStyle.GetChartConfig(_type);
				if (config == null)
				{
					throw new InvalidOperationException("Chart type is not configured: " + _type.ToString() + ". Please configure Series.ChartConfigurator on application startup. For example, from your Page_Load handler QuaveRen.Chart.Series.ChartConfigurator = new QuaveRen.Chart.SampleExtension.ChartConfigurator();");
				}
				_seriesConfigCache = new LegendItem3();
				PrepareLabelFormats(_seriesConfigCache);
				CustomProperties mergedProperties;
				_seriesConfigCache.Style = CreateMergedStyle(this.Type, this.Properties, colorIndex, out mergedProperties);

				//prepare labels/tooltips
				_seriesConfigCache.Name = Name;
				_seriesConfigCache.LegendText = LegendText;
				_seriesConfigCache.ToDisplayInLegend = _displayInLegend;

				// In Auto mode, points appear in the legend only for pie-like chart types.
				switch (LegendItemsMode)
				{
					case LegendMode.Series:
						_seriesConfigCache.ShowPointsInLegend = false;
						break;
					case LegendMode.Points:
						_seriesConfigCache.ShowPointsInLegend = true;
						break;
					default:
						_seriesConfigCache.ShowPointsInLegend = IsPieLike(Type);
						break;
				}

				if (GetPropertyFunc(mergedProperties, CustomPropertyType.Marker))
				{
					Marker m = mergedProperties[GetPropertyKey(CustomPropertyType.Marker)] as Marker;
					_seriesConfigCache.Shape = (DataPointMarker) m.BuildRenderSettings(areaIndex);
				}

				_seriesConfigCache.Presentation.PointStyles = new PointStyleProvider(this, _seriesConfigCache.Style, _seriesConfigCache.Shape);
				_seriesConfigCache.XValues = CreateXValueProvider();

				// XY types start at range 0, so the X adapter counts as a value series; other
				// types skip it. Ranges are taken until RequiredSeriesCount is reached, and any
				// shortfall is padded with EmptyData. Example: a non-XY type that needs 4 values,
				// over data with 2 Y values, gets Y0, Y1 and two empty views.
				ISeriesRange[] ranges = CreateValueSeriesArray();
				int rangeIndex = config.IsXY ? 0 : 1;
				int added = 0;
				while (rangeIndex < ranges.Length)
				{
					_seriesConfigCache.ValueSeries.Add(new SeriesView(ranges[rangeIndex++]));
					if (++added >= config.RequiredSeriesCount)
					{
						break;
					}
				}
				while (added++ < config.RequiredSeriesCount)
				{
					_seriesConfigCache.ValueSeries.Add(new SeriesView(EmptyData.Instance));
				}

				// Runs after the value series are filled, because it reads and then replaces them.
				FillContextStyleForIntrinsicSeries(_seriesConfigCache, config);

				((IGraphItem)this).IsDirty = false;
				this._visibleModelRow = areaIndex;
				if (NeedMouseHandling())
				{
					_seriesConfigCache.ClosureParent = this;
				}
			}
			return _seriesConfigCache;
		}

		private void FillContextStyleForIntrinsicSeries(LegendItem3 result, ChartTypeConfig config)
		{
			// Applies only to the Kagi, three-line-break, Renko and point-and-figure types and
			// their 3D variants. Their first value series goes through a transform, and the value
			// list is replaced by the transform's value and index views. The X values become the
			// transform's formatter unless they already are a transform.
			if (!(_type == ChartType.Kagi || _type == ChartType.Kagi3D || _type == ChartType.ThreeLineBreak || _type == ChartType.ThreeLineBreak3D || _type == ChartType.Renko || _type == ChartType.Renko3D
				|| _type == ChartType.PointAndFigure))
			{
				return;
			}

			ISeriesRange source = result.ValueSeries[0];
			ISeriesRange boxes = null;
			SeriesTransform transform;
			switch (_type)
			{
				case ChartType.ThreeLineBreak:
				case ChartType.ThreeLineBreak3D:
					LineBreakSettings lineBreak = result.Style as LineBreakSettings;
					// When the style is not LineBreakSettings, the filter falls back to 3 as its
					// line count.
					transform = new ZigZagFilter(lineBreak != null ? lineBreak.NewLineBreak : 3, result.XValues, source);
					break;
				case ChartType.Kagi:
				case ChartType.Kagi3D:
					transform = new PercentChangeFilter(result.Style as KagiSettings, result.XValues, source);
					break;
				case ChartType.Renko:
				case ChartType.Renko3D:
					transform = new PointFigureSeries(result.Style as UpDownSeries, result.XValues, source);
					break;
				case ChartType.PointAndFigure:
					// This case also reads the second value series, and its box view is added
					// ahead of the value and index views.
					transform = new RenkoSeries(result.Style as PointFigureSettings, result.XValues, result.ValueSeries[1], source);
					boxes = ((RenkoSeries)transform).BoxView;
					break;
				default:
					transform = null;
					break;
			}

			result.ValueSeries.Clear();
			if (!(result.XValues is SeriesTransform))
			{
				result.XValues = transform.AsFormatter;
			}
			if (boxes != null)
			{
				result.ValueSeries.Add(new SeriesView(boxes));
			}
			result.ValueSeries.Add(new SeriesView(transform.ValueView));
			result.ValueSeries.Add(new SeriesView(transform.IndexView));
		}

		/// <summary>
		/// Compiles marker-label and tooltip formats that reference data members into formats with
		/// argument markers; an empty format clears the compiled version. The argument ranges
		/// gathered along the way are stored on the context. The series must sit in a
		/// SeriesCollection whose parent is a property holder, or the data-source lookup throws.
		/// </summary>
		private void PrepareLabelFormats(LegendItem3 result)
		{
			LabelFormatter formatter = new LabelFormatter();
			SeriesCollection sc = ((IGraphItem)this).Parent as SeriesCollection;
			object ds = (((IGraphItem)sc).Parent as SharpGraphPropertyHolder).Graph.DataSource;

			Marker marker = Properties[GetPropertyKey(CustomPropertyType.Marker)] as Marker;
			if (marker != null && marker.Label != null)
			{
				if (marker.Label.Format != null && marker.Label.Format.Length > 0)
				{
					marker.Label.CustomFormatFunc = formatter.FormatLabel(marker.Label.Format, ds, sc);
				}
				else
				{
					marker.Label.CustomFormatFunc = null;
				}
			}

			LabelInfo tooltip = Properties[GetPropertyKey(CustomPropertyType.Tooltip)] as LabelInfo;
			if (tooltip != null)
			{
				if (tooltip.Format != null && tooltip.Format.Length > 0)
				{
					tooltip.CustomFormatFunc = formatter.FormatLabel(tooltip.Format, ds, sc);
				}
				else
				{
					tooltip.CustomFormatFunc = null;
				}
			}

			result.Formatter = formatter.ToRenderItems();
		}

		/// <summary>
		/// Creates the chart type's style object through its parameterless constructor, or a
		/// LineStyle3 when none is configured, then fills it from the properties.
		/// </summary>
		private static ChartObjectBase CreateMergedStyle(ChartType type, CustomProperties properties, int index, out CustomProperties resultingProperties)
		{
			ChartTypeConfig config = ObjectStyle.GetChartConfig(type);
			ChartObjectBase style;
			if (config.CoreStyleType == null)
			{
				style = new LineStyle3();
			}
			else
			{
				style = (ChartObjectBase) config.CoreStyleType.GetConstructor(new Type[0]).Invoke(new object[0]);
			}
			return GetMergedStyle(type, style, properties, index, out resultingProperties);
		}

		/// <summary>
		/// Works on a clone, so palette colors never write into the caller's bag. With a palette
		/// handler, the color at index is applied to the clone, or Transparent when there is no
		/// colorer. Each style role the object implements is then filled from the clone, and one
		/// object can match several blocks. Finally, dirty flags are cleared on the original bag
		/// and its graph-item values.
		/// </summary>
		private static ChartObjectBase GetMergedStyle(ChartType type, ChartObjectBase outStyle, CustomProperties properties, int index, out CustomProperties resultingProperties)
		{
			resultingProperties = (CustomProperties) properties.Clone();

			if (resultingProperties.PaletteHandler != null)
			{
				Color color;
				if (resultingProperties.Colorer != null)
				{
					color = resultingProperties.Colorer.GetColor(index);
				}
				else
				{
					color = Color.Transparent;
				}
				resultingProperties.PaletteHandler.Apply(resultingProperties, color);
			}

			LineStyle3 lineStyle = outStyle as LineStyle3;
			if (lineStyle != null && !(outStyle is OutlineStyle))
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Backdrop))
				{
					lineStyle.Fill = new BackdropElement(resultingProperties[GetPropertyKey(CustomPropertyType.Backdrop)] as Backdrop);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.LineJoin))
				{
					lineStyle.Join = (GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin) resultingProperties[GetPropertyKey(CustomPropertyType.LineJoin)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Line))
				{
					lineStyle.Line = resultingProperties[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}
				else if (GetPropertyFunc(resultingProperties, CustomPropertyType.BorderLine))
				{
					lineStyle.Line = resultingProperties[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}
			}

			OutlineStyle outline = outStyle as OutlineStyle;
			if (outline != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Backdrop))
				{
					outline.Fill = new BackdropElement(resultingProperties[GetPropertyKey(CustomPropertyType.Backdrop)] as Backdrop);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.LineBackdrop))
				{
					outline.Brush = new BackdropElement(resultingProperties[GetPropertyKey(CustomPropertyType.LineBackdrop)] as Backdrop);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BorderLine))
				{
					outline.Line = resultingProperties[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Thickness))
				{
					outline.Width = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Thickness)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Width))
				{
					outline.Spacing = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Width)];
				}
			}

			BarSettings bar = outStyle as BarSettings;
			if (bar != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.PointBarDepth))
				{
					bar.Elevation = (float) resultingProperties[GetPropertyKey(CustomPropertyType.PointBarDepth)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BarType))
				{
					bar.Style = (GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle) (int) resultingProperties[GetPropertyKey(CustomPropertyType.BarType)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BarTopPercent))
				{
					bar.Opacity = (int) (float) resultingProperties[GetPropertyKey(CustomPropertyType.BarTopPercent)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.VertexNumber))
				{
					bar.Segments = (int) resultingProperties[GetPropertyKey(CustomPropertyType.VertexNumber)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.RotationAngle))
				{
					bar.Spacing = (float) resultingProperties[GetPropertyKey(CustomPropertyType.RotationAngle)];
				}
			}

			ConnectorStyle candle = outStyle as ConnectorStyle;
			if (candle != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyDownswingBackdrop))
				{
					candle.EndCap = new BackdropElement(resultingProperties[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyUpswingBackdrop))
				{
					candle.StartCap = new BackdropElement(resultingProperties[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.WickLine))
				{
					candle.StartLine = resultingProperties[GetPropertyKey(CustomPropertyType.WickLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BorderLine))
				{
					candle.EndLine = resultingProperties[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyWidth))
				{
					candle.Offset = (float) resultingProperties[GetPropertyKey(CustomPropertyType.BodyWidth)];
				}
			}

			LeaderLineStyle ohlc = outStyle as LeaderLineStyle;
			if (ohlc != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.CloseLine))
				{
					ohlc.ThirdLine = resultingProperties[GetPropertyKey(CustomPropertyType.CloseLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.OpenLine))
				{
					ohlc.SecondLine = resultingProperties[GetPropertyKey(CustomPropertyType.OpenLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.HiLoLine))
				{
					ohlc.FirstLine = resultingProperties[GetPropertyKey(CustomPropertyType.HiLoLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.TickLen))
				{
					ohlc.Distance = (float) resultingProperties[GetPropertyKey(CustomPropertyType.TickLen)];
				}
			}

			KagiSettings kagi = outStyle as KagiSettings;
			if (kagi != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.UpswingLine))
				{
					kagi.UpswingLine = resultingProperties[GetPropertyKey(CustomPropertyType.UpswingLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.DownswingLine))
				{
					kagi.DownswingLine = resultingProperties[GetPropertyKey(CustomPropertyType.DownswingLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.ReversalAmount))
				{
					string reversalAmount = resultingProperties[GetPropertyKey(CustomPropertyType.ReversalAmount)].ToString().Trim();
					// A trailing percent sign selects a percentage reversal: "25%" gives
					// Percentage with value 25, and "3" gives Fixed with value 3. Convert.ToSingle
					// parses with the current culture.
					if (reversalAmount.EndsWith("%"))
					{
						kagi.ReversalAmountDimension = KagiSettings.ReversalAmountType.Percentage;
						kagi.ReversalAmountValue = Convert.ToSingle(reversalAmount.TrimEnd('%'));
					}
					else
					{
						kagi.ReversalAmountDimension = KagiSettings.ReversalAmountType.Fixed;
						kagi.ReversalAmountValue = Convert.ToSingle(reversalAmount);
					}
				}
			}

			BodySettings body = outStyle as BodySettings;
			if (body != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Width))
				{
					body.Width = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Width)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyUpswingBackdrop))
				{
					body.BodyUpswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyDownswingBackdrop))
				{
					body.BodyDownswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
			}

			UpDownSeries renko = outStyle as UpDownSeries;
			if (renko != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BoxSize))
				{
					renko.BoxSize = Convert.ToSingle(resultingProperties[GetPropertyKey(CustomPropertyType.BoxSize)]);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Line))
				{
					renko.Line = resultingProperties[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyUpswingBackdrop))
				{
					renko.BodyUpswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyDownswingBackdrop))
				{
					renko.BodyDownswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
			}

			PointFigureSettings pointFigure = outStyle as PointFigureSettings;
			if (pointFigure != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BoxSize))
				{
					pointFigure.BoxSize = Convert.ToSingle(resultingProperties[GetPropertyKey(CustomPropertyType.BoxSize)]);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.ReversalAmount))
				{
					pointFigure.ReversalAmount = Convert.ToInt32(resultingProperties[GetPropertyKey(CustomPropertyType.ReversalAmount)]);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.UpswingLine))
				{
					pointFigure.UpswingLine = resultingProperties[GetPropertyKey(CustomPropertyType.UpswingLine)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.DownswingLine))
				{
					pointFigure.DownswingLine = resultingProperties[GetPropertyKey(CustomPropertyType.DownswingLine)] as Line;
				}
			}

			LineBreakSettings lineBreak = outStyle as LineBreakSettings;
			if (lineBreak != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.NewLineBreak))
				{
					lineBreak.NewLineBreak = Convert.ToInt32(resultingProperties[GetPropertyKey(CustomPropertyType.NewLineBreak)]);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Line))
				{
					lineBreak.Line = resultingProperties[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyUpswingBackdrop))
				{
					lineBreak.BodyUpswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}
				else
				{
					// Missing up and down backdrops are given fixed default colors, so the
					// line-break style always has both.
					lineBreak.BodyUpswingBackdrop = new Backdrop(Color.RoyalBlue);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BodyDownswingBackdrop))
				{
					lineBreak.BodyDownswingBackdrop = resultingProperties[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
				else
				{
					lineBreak.BodyDownswingBackdrop = new Backdrop(Color.LightCoral);
				}
			}

			PieSettings pie = outStyle as PieSettings;
			if (pie != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.ExplodeFactor))
				{
					pie.Ratio = (float) resultingProperties[GetPropertyKey(CustomPropertyType.ExplodeFactor)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Clockwise))
				{
					pie.Explode = Convert.ToBoolean(resultingProperties[GetPropertyKey(CustomPropertyType.Clockwise)]);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.OutsideLabels))
				{
					pie.Shadow = (bool) resultingProperties[GetPropertyKey(CustomPropertyType.OutsideLabels)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.HoleSize))
				{
					pie.InnerRatio = (float) resultingProperties[GetPropertyKey(CustomPropertyType.HoleSize)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.StartAngle))
				{
					// Converts degrees to radians: 90 gives π/2, about 1.5708.
					pie.Rotation = (float) (Math.PI * (float) resultingProperties[GetPropertyKey(CustomPropertyType.StartAngle)] / 180.0);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Radius))
				{
					pie.Scale = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Radius)];
				}
			}

			MarkerSettings bubble = outStyle as MarkerSettings;
			if (bubble != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.Shape))
				{
					bubble.Marker = (DataPointMarker.MarkerType) (MarkerStyle) resultingProperties[GetPropertyKey(CustomPropertyType.Shape)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.MaxSizeFactor))
				{
					bubble.Size = (float) resultingProperties[GetPropertyKey(CustomPropertyType.MaxSizeFactor)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.MinValue))
				{
					bubble.Baseline = (double) resultingProperties[GetPropertyKey(CustomPropertyType.MinValue)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.MaxValue))
				{
					bubble.Value = (double) resultingProperties[GetPropertyKey(CustomPropertyType.MaxValue)];
				}
			}

			FunnelSettings funnel = outStyle as FunnelSettings;
			if (funnel != null)
			{
				if (GetPropertyFunc(resultingProperties, CustomPropertyType.OutsideLabels))
				{
					funnel.ShowLabels = (bool) resultingProperties[GetPropertyKey(CustomPropertyType.OutsideLabels)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.MinPointHeight))
				{
					funnel.Radius = (float) resultingProperties[GetPropertyKey(CustomPropertyType.MinPointHeight)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.PointGapPct))
				{
					funnel.Thickness = (float) resultingProperties[GetPropertyKey(CustomPropertyType.PointGapPct)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.BaseStyle))
				{
					funnel.BaseShape = (GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle) (int) resultingProperties[GetPropertyKey(CustomPropertyType.BaseStyle)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.OutsideLabelsPlacement))
				{
					funnel.LabelPlacement = (GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement) (int) resultingProperties[GetPropertyKey(CustomPropertyType.OutsideLabelsPlacement)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.FunnelStyle))
				{
					funnel.Shape = (GrapeCity.QuaveRen.Chart.Core.Objects.FunnelStyle) (int) resultingProperties[GetPropertyKey(CustomPropertyType.FunnelStyle)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.NeckHeight))
				{
					funnel.NeckHeight = (float) resultingProperties[GetPropertyKey(CustomPropertyType.NeckHeight)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.NeckWidth))
				{
					funnel.NeckWidth = (float) resultingProperties[GetPropertyKey(CustomPropertyType.NeckWidth)];
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.RotationAngle))
				{
					// Uses the same degrees-to-radians conversion as the pie start angle.
					funnel.Angle = (float) (Math.PI * (float) resultingProperties[GetPropertyKey(CustomPropertyType.RotationAngle)] / 180.0);
				}

				if (GetPropertyFunc(resultingProperties, CustomPropertyType.CalloutLine))
				{
					funnel.Connector = resultingProperties[GetPropertyKey(CustomPropertyType.CalloutLine)] as Line;
				}
			}

			SplineAreaSettings splineArea = outStyle as SplineAreaSettings;
			if (splineArea != null && GetPropertyFunc(resultingProperties, CustomPropertyType.Tension))
			{
				splineArea.Tension = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Tension)];
			}

			GapSettings spline = outStyle as GapSettings;
			if (spline != null && GetPropertyFunc(resultingProperties, CustomPropertyType.Tension))
			{
				spline.Gap = (float) resultingProperties[GetPropertyKey(CustomPropertyType.Tension)];
			}

			//clean DirtyFlags
			foreach (PropertyDescriptor pd in properties.PropertyDescriptors)
			{
				// Only values that also exist in the clone have their dirty flag cleared.
				if (resultingProperties.HasProperty(pd.Name))
				{
					IGraphItem gi = properties[pd.Name] as IGraphItem;
					if (gi != null)
						gi.IsDirty = false;
				}
			}

			((IGraphItem)properties).IsDirty = false;

			return outStyle;
		}

		private static bool GetPropertyFunc(CustomProperties properties, CustomPropertyType type)
		{
			return GetPropertyFunc(properties, ObjectStyle.PropName(type));
		}

		/// <summary>
		/// A property counts as set when it exists and is non-null; for strings it must also differ
		/// from the Defaults.NOVALUE marker.
		/// </summary>
		private static bool GetPropertyFunc(CustomProperties properties, string name)
		{
			if (!properties.HasProperty(name))
				return false;
			object o = properties[name];
			if (o is string)
				return (string) o != Defaults.NOVALUE;
			return o != null;
		}

		/// <summary>
		/// Clears the X member directly, bypassing validation, and runs the change steps only when
		/// the old value was non-null. The Y member then goes through its setter, which validates
		/// and may throw.
		/// </summary>
		internal void ResetValueMembers()
		{
			string oldValue = _valueMemberX;
			_valueMemberX = null;
			if (oldValue != null)
			{
				NotifyOnAnyPropertyChange(null);
				MarkBindDataDirty(!IsNullOrEmpty(oldValue));
				NotifyOnAnyPropertyChange();
				OnXYValueChanged(Strings.valueMemberX, oldValue, null);
			}
			ValueMembersY = null;
		}

		/// <summary>
		/// Raises the event only when there are subscribers. The arguments carry the member's name
		/// together with its old and new values.
		/// </summary>
		private void OnXYValueChanged(string member, string oldValue, string newValue)
		{
			if (ValueChangedEvent != null)
			{
				ValueChangedEvent(this, new XYVAlueChangedEventArgs(member, oldValue, newValue));
			}
		}

		/// <summary>
		/// Decides the Auto legend mode both in BuildRenderContext and in PointStyleProvider.
		/// </summary>
		private static bool IsPieLike(ChartType type)
		{
			return type == ChartType.Doughnut || type == ChartType.Doughnut3D || type == ChartType.Funnel || type == ChartType.Funnel3D || type == ChartType.Pyramid || type == ChartType.Pyramid3D;
		}

		internal sealed class LabelFormatter
		{
			/// <summary>
			/// Matches an opening brace, at least one character, then text up to the next closing
			/// brace; group 1 holds the inner text.
			/// </summary>
			readonly static System.Text.RegularExpressions.Regex regex;
			/// <summary>
			/// Used as a set of names, all mapped to one shared dummy value. FormatLabel and
			/// ValidateFormat leave these placeholders unchanged.
			/// </summary>
			readonly static Hashtable StdLabelNames;

			static LabelFormatter()
			{
				regex = new System.Text.RegularExpressions.Regex(@"\{(.[^}]*)\}");

				StdLabelNames = new System.Collections.Hashtable();
				object o = new object();
				StdLabelNames.Add("VALUE", o);
				StdLabelNames.Add("X", o);
				StdLabelNames.Add("Y", o);
				StdLabelNames.Add("Z", o);
				StdLabelNames.Add("TIME", o);
				StdLabelNames.Add("LABEL", o);
				StdLabelNames.Add("INDEX", o);
				StdLabelNames.Add("SERIES_NAME", o);
			}

			/// <summary>
			/// For each placeholder that names a data member, builds a FormatArguments range from
			/// that member's values, once per formatter. The name inside the braces is replaced by
			/// DataFormatter.ArgsMarker plus the range's index. Example: "{Price} {VALUE}" becomes
			/// "{" + marker + "0} {VALUE}". The offset shifts match positions, which refer to the
			/// original format, by the length change from earlier replacements.
			/// </summary>
			public string FormatLabel(string format, object dataSource, SeriesCollection series)
			{
				string output = format;
				System.Text.RegularExpressions.MatchCollection mc = regex.Matches(format);
				foreach (System.Text.RegularExpressions.Match m in mc)
				{
					string key = m.Groups[1].Value;
					if (!StdLabelNames.Contains(key) && !key.StartsWith("SERIES_"))
					{
						int value;
						if (formatCache.Contains(key))
						{
							value = (int) formatCache[key];
						}
						else
						{
							IIndexedList provider = BindingUtil.BuildValueSource(key, dataSource, series);
							// Only members that resolve to a DataCommandProvider are accepted; any
							// other member throws ArgumentException.
							if (!(provider is DataCommandProvider))
							{
								throw new System.ArgumentException("Data member " + key +
									" from format string is not of X type. Only X members may be used for formatting.");
							}

							int max = provider.Count;
							object[] nextArray = new object[max];
							for (int c = 0; c < max; c++)
							{
								nextArray[c] = provider[c];
							}
							FormatArguments indicator = new FormatArguments(nextArray);
							// ArrayList.Add returns the new index, which becomes the argument
							// number. formatCache reuses that number when the same member appears
							// again, in the marker label or the tooltip.
							value = currentProviders.Add(indicator);
							formatCache.Add(key, value);
						}
						int offset = output.Length - format.Length;
						output = output.Substring(0, m.Index + offset + 1) + DataFormatter.ArgsMarker + value.ToString() + output.Substring(m.Length + m.Index + offset - 1);
					}
				}
				return output;
			}

			/// <summary>
			/// Checks a format without building ranges. Non-standard members must resolve to a
			/// DataCommandProvider with a readable first value, so with no data source any such
			/// member fails. Each placeholder is then replaced by its position, last to first so
			/// earlier match indexes stay valid, and string.Format must succeed: "{Price} and
			/// {VALUE}" becomes "{0} and {1}". Every failure is rethrown as ArgumentException.
			/// </summary>
			public static void ValidateFormat(string format, object dataSource)
			{
				try
				{
					System.Text.RegularExpressions.MatchCollection matchCollection = regex.Matches(format);
					foreach (System.Text.RegularExpressions.Match m in matchCollection)
					{
						string key = m.Groups[1].Value;
						if (!StdLabelNames.Contains(key) && !key.StartsWith(DataFormatter.SeriesReference))
						{
							IIndexedList provider = null;
							if (dataSource != null)
							{
								provider = BindingUtil.BuildValueSource(key, dataSource, new SeriesCollection());
							}
							if (!(provider is DataCommandProvider))
							{
								throw new System.ArgumentException("Data member " + key + " from format string is not X type. Format parameter should consist of only X members");
							}
							object first = provider[0];
						}
					}
					// This test will check format string for any invalid sequence of curly braces
					int c = matchCollection.Count;
					object[] args = new object[c];
					for (int r = 0; r < c; r++)
					{
						args[r] = r;
					}
					for (int i = matchCollection.Count - 1; i >= 0; i--)
					{
						format = format.Substring(0, matchCollection[i].Index + 1) + i.ToString(CultureInfo.InvariantCulture) + format.Substring(matchCollection[i].Length + matchCollection[i].Index - 1);
					}
					string result = string.Format(format, args);
				}
				catch (Exception e)
				{
					throw new ArgumentException(strings.LocalizedString338, e);
				}
			}

			/// <summary>
			/// The array order matches the argument numbers FormatLabel wrote into the formats.
			/// </summary>
			public ISeriesRange[] ToRenderItems()
			{
				return (ISeriesRange[]) currentProviders.ToArray(typeof(ISeriesRange));
			}

			private Hashtable formatCache = new Hashtable();
			private ArrayList currentProviders = new ArrayList();

			/// <summary>
			/// A read-only range over one data member's values, used for label formatting. Each
			/// instance takes a new id from a static counter. ContainsIndex and IsIndexVisible
			/// always return false, and IsDateTimeValues looks only at the first value.
			/// </summary>
			internal class FormatArguments : ISeriesRange
			{
				private static int genCounter;
				private int generation;
				private object[] source;

				private FormatArguments()
				{
				}

				public FormatArguments(object[] source)
				{
					this.source = source;
					this.generation = genCounter++;
				}

				public int GenerationId
				{
					get
					{
						return this.generation;
					}
				}

				[Browsable(false)]
				public int ValueCount
				{
					get { return this.source.Length; }
				}

				[System.Runtime.CompilerServices.IndexerName("YValueCollection")]
				public double this[int index]
				{
					get { return ToNumericValue(source[index]); }
				}

				public bool ContainsIndex(int index)
				{
					return false;
				}

				public bool IsIndexVisible(int index)
				{
					return false;
				}

				public bool IsDateTimeValues
				{
					get { return typeof(DateTime).IsAssignableFrom(this.source[0].GetType()); }
				}
			}
		}

		/// <summary>
		/// Supplies per-point presentation overrides. Results are built lazily and cached per index
		/// for the provider's lifetime, and BuildRenderContext creates a new provider on each
		/// rebuild.
		/// </summary>
		private class PointStyleProvider : IItemLookup
		{
			private Series _parent;
			private ChartObjectBase _coreObject;
			private DataPointMarker _shape;
			private Hashtable _modelsCache;

			public PointStyleProvider(Series parent, ChartObjectBase coreStyle, DataPointMarker marker)
			{
				_parent = parent;
				_coreObject = coreStyle;
				_shape = marker;
				_modelsCache = new Hashtable();
			}

			/// <summary>
			/// Retrieves the presentation of a single point, or null when the point uses the series style.
			/// </summary>
			/// <param name="itemIndex">Index of the item, zero-based.</param>
			public PointPresentation GetItem(int itemIndex)
			{
				// Returns null for indexes past the data, and for points that change nothing, so
				// those points use the series style. Null results are not cached, so they are
				// evaluated again on each call.
				if (_parent.Data.Length < itemIndex + 1)
				{
					return null;
				}

				if (_modelsCache.Contains(itemIndex))
				{
					return _modelsCache[itemIndex] as PointPresentation;
				}
				ChartTypeConfig config = ObjectStyle.GetChartConfig(_parent.Type);
				bool dataDependent = false, markerDependent = false;
				DataPoint point = null;
				
				// When Points has no entry for the index, a default point is used; placeholder
				// data, for example, leaves Points empty. It receives the series palette when the
				// chart type colors points individually.
				if (_parent.Points.Count < itemIndex + 1)
				{
					// XY types count X among the required series, so one fewer Y value is
					// allocated.
					point = new DataPoint(config.RequiredSeriesCount - (config.IsXY ? 1 : 0));
					if (config.ApplyColorPaletteOnDataPoint)
					{
						point.Properties.PaletteHandler = _parent.Properties.PaletteHandler;
						point.Properties.Colorer = _parent.Properties.Colorer;
					}
				}
				else
				{
					point = _parent.Points[itemIndex];
				}

				// A set Marker property makes the point marker-dependent. Any other set property,
				// an explicit DisplayInLegend or a palette handler makes it data-dependent.
				foreach (KeyValuePair de in config.PropertiesTypes)
				{
					if (Series.GetPropertyFunc(point.Properties, de.Key))
					{
						if (Series.GetPropertyKey(CustomPropertyType.Marker) == de.Key)
						{
							markerDependent = true;
						}
						else
						{
							dataDependent = true;
						}
					}
				}

				if (point.DisplayInLegend.HasValue)
				{
					dataDependent = true;
				}

				if (point.Properties.PaletteHandler != null)
				{
					dataDependent = true;
				}

				if (!dataDependent && !markerDependent)
				{
					((IGraphItem)point).IsDirty = false;
					return null;
				}

				PointPresentation _formatter = new PointPresentation();
				CustomProperties tmpProps = null;

				if (dataDependent || point.Properties.PaletteHandler != null)
				{
					// Merges onto a copy of the series style using the point's index as palette
					// index, so each point can get its own palette color.
					_formatter.Style = Series.GetMergedStyle(_parent.Type, _coreObject.Copy(), point.Properties, itemIndex, out tmpProps);
				}
				else
				{
					_formatter.Style = _coreObject.Copy();
				}

				// An explicit per-point DisplayInLegend wins; otherwise visibility follows the
				// legend mode, as in BuildRenderContext.
				if (point.DisplayInLegend.HasValue)
				{
					_formatter.Style.Visible = point.DisplayInLegend.Value;
				}
				else
				{
					bool pointsMode;
					switch (_parent.LegendItemsMode)
					{
						case LegendMode.Series:
							pointsMode = false;
							break;
						case LegendMode.Points:
							pointsMode = true;
							break;
						default:
							pointsMode = IsPieLike(_parent.Type);
							break;
					}

					_formatter.Style.Visible = pointsMode;
				}

				_formatter.Style.Name = point.LegendText;

				if (markerDependent)
				{
					// Prefers the marker from the merged bag, so palette adjustments apply to it.
					Marker m = ((tmpProps == null) ? point.Properties[Series.GetPropertyKey(CustomPropertyType.Marker)] : tmpProps[Series.GetPropertyKey(CustomPropertyType.Marker)]) as Marker;
					_formatter.Shape = (DataPointMarker) m.BuildRenderSettings(_generation);
				}
				else
				{
					_formatter.Shape = _shape;
				}
				_modelsCache[itemIndex] = _formatter;

				++_generation;
				((IGraphItem)point).IsDirty = false;
				return _formatter;
			}

			/// <summary>
			/// Static and shared by every provider: each built presentation increments it, and it
			/// is passed to the marker's BuildRenderSettings.
			/// </summary>
			private static int _generation = 1;
		}

		#region Data Providers

		private class XValueProvider : IValueProvider
		{
			private Series owner;

			private XValueProvider()
			{
			}

			public XValueProvider(Series series)
			{
				owner = series;
			}

			/// <summary>
			/// Returns the raw X value for an index inside Data, and null otherwise.
			/// </summary>
			public object GetValue(int index)
			{
				if (0 <= index && index < owner.Data.Length)
				{
					return owner.Data[index].XValue;
				}
				return null;
			}
		}

		private class SeriesXAdapter : ISeriesRange
		{
			private Series owner;

			private SeriesXAdapter()
			{
			}

			public SeriesXAdapter(Series series)
			{
				owner = series;
			}

			/// <summary>
			/// Reading Length first runs the Data getter, which refreshes the cache, so the
			/// returned generation reflects current data.
			/// </summary>
			public int SeriesGeneration
			{
				get
				{
					_ = Length;
					return owner._cachedDataGeneration;
				}
			}

			public int Length
			{
				get { return owner.Data.Length; }
			}

			[System.Runtime.CompilerServices.IndexerName("XValue")]
			public double this[int index]
			{
				get
				{
					return ToNumericValue(owner.Data[index].XValue);
				}
			}

			/// <summary>
			/// Returns true for an index outside Data, an X value whose conversion throws, or a
			/// point flagged empty; it returns false only for a usable point.
			/// </summary>
			public bool ContainsIndex(int index)
			{
				if (0 <= index && index < owner.Data.Length)
				{
					bool ok = true;
					try
					{
						ToNumericValue(owner.Data[index].XValue);
					}
					catch
					{
						ok = false;
					}
					return !ok || owner.Data[index].IsEmpty;
				}
				return true;
			}

			public bool IsIndexVisible(int index)
			{
				// Also true when X is null. An out-of-range index returns through ContainsIndex
				// before Data is indexed.
				return ContainsIndex(index) || owner.Data[index].XValue == null;
			}

			public bool IsDateTimeX
			{
				// Date detection looks only at the first point's X value.
				get { return (owner.Data != null && owner.Data.Length > 0 && owner.Data[0].XValue != null && typeof(DateTime).IsAssignableFrom(owner.Data[0].XValue.GetType())); }
			}
		}

		private class YValueSeries : ISeriesRange
		{
			private Series owner;
			private int yIndex;

			private YValueSeries()
			{
			}

			public YValueSeries(Series series, int index)
			{
				owner = series;
				this.yIndex = index;
			}

			public int SeriesGeneration
			{
				get
				{
					_ = Length;
					return owner._cachedDataGeneration;
				}
			}

			public int Length
			{
				get { return owner.Data.Length; }
			}

			[System.Runtime.CompilerServices.IndexerName("YValue")]
			public double this[int index]
			{
				get
				{
					return ToNumericValue(owner.Data[index].YValues[this.yIndex]);
				}
			}

			/// <summary>
			/// True when the index is outside Data or the point is flagged empty.
			/// </summary>
			public bool ContainsIndex(int index)
			{
				return (index < 0 || index >= owner.Data.Length || owner.Data[index].IsEmpty);
			}

			public bool IsIndexVisible(int index)
			{
				// Also true when the point has no value at yIndex or that value is null.
				// Short-circuiting keeps each YValues access within range.
				return (ContainsIndex(index) || owner.Data[index].YValues.Length <= this.yIndex || owner.Data[index].YValues[this.yIndex] == null);
			}

			public bool IsDateTimeY
			{
				// Looks only at the first point, which must exist and hold a non-null value at
				// yIndex.
				get { return typeof(DateTime).IsAssignableFrom(owner.Data[0].YValues[this.yIndex].GetType()); }
			}
		}

		#endregion

		#region Nested

		/// <summary>
		/// Designer converter for Type. IsValid rejects a chart type whose categorical setting
		/// disagrees with the series' X axis, and checks every series in a multi-selection.
		/// </summary>
		internal sealed class ChartTypeConverter : System.ComponentModel.EnumConverter
		{
			public ChartTypeConverter(Type enumType) : base(enumType)
			{
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return InstanceDescriptorFactory.GetStandardValues(context, this, base.GetStandardValues(context));
			}

			public override bool IsValid(ITypeDescriptorContext context,
				object value)
			{
				if (!base.IsValid(context, value))
				{
					return false;
				}
				ChartType inputValue = (ChartType) value;
				Series series = context.Instance as Series;
				if (series != null)
				{
					return ValidateSingle(series, inputValue);
				}
				Array seriesArray = context.Instance as Array;
				if (seriesArray != null)
				{
					foreach (Series s in seriesArray)
					{
						if (!ValidateSingle(s, inputValue))
						{
							return false;
						}
					}
				}
				return true;
			}

			private static bool ValidateSingle(Series series, ChartType chartType)
			{
				// A series without an X axis accepts any chart type.
				if (series.AxisX == null)
				{
					return true;
				}
				ChartTypeConfig config = ObjectStyle.GetChartConfig(chartType);
				if (series.AxisX.AxisType == AxisType.Categorical)
				{
					return config.IsCategorical;
				}
				return !config.IsCategorical;
			}
		}

		internal sealed class DataMemberItem
		{
			private string _chars;

			public DataMemberItem(string chars)
			{
				_chars = chars;
			}

			/// <summary>
			/// Example: Price shows as Price, and Unit Price shows as [Unit Price], because only
			/// names containing a space are bracketed.
			/// </summary>
			public override string ToString()
			{
				if (_chars.IndexOf(' ') < 0)
					return _chars;
				return "[" + _chars + "]";
			}
		}

		/// <summary>
		/// Represents a pseudo-enumeration of possible Ys to this X bindings.
		/// </summary>
		[Browsable(false)]
		internal abstract class DataMemberConverter : System.ComponentModel.TypeConverter
		{
			/// <summary>
			/// Passed to BindingUtil.GetDataMembers: true for the Y converter and false for the X
			/// converter.
			/// </summary>
			private bool eliminateXMembers;
			private DataMemberConverter()
			{
			}

			public DataMemberConverter(bool eliminateXMembers)
			{
				this.eliminateXMembers = eliminateXMembers;
			}
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			/// <summary>
			/// Walks up to the root graph and lists its data source's members as suggestions.
			/// Because GetStandardValuesExclusive returns false, typed names are still allowed.
			/// </summary>
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				IGraphItem instance = (IGraphItem)context.Instance;
				while ((instance.Parent != null))
				{
					instance = instance.Parent;
				}
				System.Collections.ArrayList ste = BindingUtil.GetDataMembers(((SharpGraphPropertyHolder)instance).Graph.DataSource, eliminateXMembers);
				ArrayList result = new ArrayList();
				foreach (string name in ste)
				{
					result.Add(new DataMemberItem(name));
				}
				return new System.ComponentModel.TypeConverter.StandardValuesCollection(result);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if ((sourceType == typeof(string) || sourceType == typeof(DataMemberItem)))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Strings pass through unchanged, and a picked DataMemberItem becomes its possibly
			/// bracketed text.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					return value;
				}
				if (value is DataMemberItem)
				{
					return value.ToString();
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		[Browsable(false)]
		internal sealed class ValueMemberXConverter : DataMemberConverter
		{
			public ValueMemberXConverter() : base(false)
			{
			}
		}

		[Browsable(false)]
		internal sealed class ValueMembersYConverter : DataMemberConverter
		{
			public ValueMembersYConverter() : base(true)
			{
			}
		}

		[Browsable(false)]
		internal abstract class AxisReferenceConverter : GraphReferenceConverter
		{
			abstract protected int TargetAxisType { get; }

			protected AxisReferenceConverter()
			{
			}

			/// <summary>
			/// Walks up from the edited item to its series and returns an empty list when that
			/// series has no chart area. Otherwise it offers the area's axes whose Direction, cast
			/// to int, equals TargetAxisType.
			/// </summary>
			protected override INamedComponent[] findAvailableComponents(IGraphItem currentComponent)
			{
				IGraphItem cur = currentComponent;
				while (!(cur is Series) && cur != null)
				{
					cur = cur.Parent;
				}
				if (((Series)cur).ChartArea == null)
				{
					return new INamedComponent[0];
				}
				AxesCollection allAxes = ((Series)cur).ChartArea.Axes;
				AxesCollection selectedAxes = new AxesCollection(false);
				foreach (AxisBase ax in allAxes)
				{
					if ((int)ax.Direction == this.TargetAxisType)
					{
						selectedAxes.Add(ax);
					}
				}
				INamedComponent[] result = new INamedComponent[selectedAxes.Count];
				int index = 0;
				foreach (AxisBase axis in selectedAxes)
				{
					result[index++] = axis;
				}
				return result;
			}
		}

		[Browsable(false)]
		internal sealed class AxisXConverter : AxisReferenceConverter
		{
			/// <summary>
			/// Compared with each axis Direction by findAvailableComponents.
			/// </summary>
			protected override int TargetAxisType
			{
				get { return 1; }
			}
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return InstanceDescriptorFactory.GetStandardValues(context, this, base.GetStandardValues(context));
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType.IsSubclassOf(typeof(AxisBase)))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value == null || value is AxisBase)
				{
					return value;
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Null is always valid and clears the axis. Otherwise the axis must be categorical
			/// exactly when the series' chart type is, for a single series or for every series in
			/// an array.
			/// </summary>
			public override bool IsValid(ITypeDescriptorContext context,
				object value)
			{
				if (value == null)
				{
					return true;
				}
				if (!base.IsValid(context, value))
				{
					return false;
				}
				AxisBase axis = (AxisBase)value;
				if (context.Instance is Series)
				{
					return ValidateSingle((Series)context.Instance, axis);
				}
				Array seriesArray = context.Instance as Array;
				if (seriesArray != null)
				{
					foreach (Series s in seriesArray)
					{
						if (!ValidateSingle(s, axis))
						{
							return false;
						}
					}
				}
				return true;
			}

			private static bool ValidateSingle(Series series, AxisBase axis)
			{
				if (series.ChartConfig.IsCategorical)
				{
					return axis.AxisType == AxisType.Categorical;
				}
				return axis.AxisType != AxisType.Categorical;
			}
		}

		[Browsable(false)]
		internal sealed class AxisYConverter : AxisReferenceConverter
		{
			/// <summary>
			/// Compared with each axis Direction; the listing logic is inherited unchanged from
			/// AxisReferenceConverter.
			/// </summary>
			protected override int TargetAxisType
			{
				get { return 2; }
			}
		}
		#endregion
	}
}
