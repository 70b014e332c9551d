/*
 * Wraps a chart series from the report model, its data points, their data values and their data
 * labels in design-time objects. Each collection wrapper fills its InnerList from the model
 * collection when constructed, and its Commit overrides copy edits back into that model
 * collection. Each single-object wrapper registers shadow property names with
 * AddReflectedShadowProperty. Public properties that edit through SetValue are paired with private
 * Impl accessors that read and write the wrapped model object. DesignChartSeries does nothing
 * useful until Initialize has run: that call supplies the chart, the series and the owning
 * DesignChartData, which DesignLabel uses to find this series' StaticMember by position.
 */
using System;
using System.ComponentModel;
using Actions = GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using PageReports = GrapeCity.QuaveRen.PageReportModel;
using EnterpriseDataEngineDataEngineExpressions = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Wraps ChartSeries as a DesignChartSeries.  Contains a list of DesignChartPoints (no ownership implied).
	/// </summary>
	internal sealed class DesignChartSeries : CompositeDesignPropertyBase, IReportItemChild
	{
		/// <summary>
		/// The chart that owns this series. Parent returns it, and DesignLabel reads the series
		/// groupings from it.
		/// </summary>
		private PageReports.Chart chart;
		private PageReports.ChartSeries series;
		private Actions.DesignerActionListCollection actionLists;
		
		/// <summary>
		/// Position in this list is the index used to pair the series with a StaticMember in
		/// DesignLabel.
		/// </summary>
		private DesignChartData owner;
		/// <summary>
		/// Rebuilt from the series' DataPoints on every Initialize call.
		/// </summary>
		private DesignDataPointCollection dataPoints;
		
		public const string DisplayMemberPropertyName = "DesignLabel";

		private ISite site;

		/// <summary>
		/// Returns the series field set by Initialize rather than WrappedInstance, so it yields
		/// null for a wrapper that has not been initialized.
		/// </summary>
		public static explicit operator PageReports.ChartSeries(DesignChartSeries fromDesignSeries)
		{
			return fromDesignSeries.series;
		}

		/// <summary>
		/// Base initialization runs only while no instance is wrapped. A second call therefore
		/// keeps the first wrapped instance, but still replaces chart, series and the data point
		/// collection. chart.Site must be non-null because it is dereferenced below.
		/// </summary>
		public void Initialize(PageReports.Chart chart, PageReports.ChartSeries series, DesignChartData designChartData)
		{
			if (((ICompositeDesignProperty)this).WrappedInstance == null)
			{
				Initialize(series, "ChartData", designChartData);
			}

			this.owner = designChartData;
			this.chart = chart;
			this.series = series;
			this.dataPoints = new DesignDataPointCollection(this, series);

			Actions.DesignerActionService das = chart.Site.GetService(typeof(Actions.DesignerActionService)) as Actions.DesignerActionService;

			// With no DesignerActionService on the site, actionLists is left null.
			if (das != null)
			{
				this.actionLists = new Actions.DesignerActionListCollection(this, das);

				this.actionLists.Add(new CompositePropertiesActionList(this));
			}

			AddReflectedShadowProperty("DataPoints");
			AddReflectedShadowProperty(nameof(PlotTypeImpl), nameof(PlotType));
			AddReflectedShadowProperty(nameof(ToolTipImpl), nameof(ToolTip));
			AddReflectedShadowProperty("ValueAxisNameImpl", "ValueAxisName");
			AddReflectedShadowProperty("ChartTypeImpl", "ChartType");
			AddReflectedShadowProperty("ChartSubtypeImpl", "ChartSubtype");
		}

		private DesignChartData Owner
		{
			get { return owner; }
		}

		public DesignDataPointCollection DataPoints
		{
			get { return dataPoints; }
		}

        public string DesignLabel
		{
			get
			{
				// The index is this series' position in the owning DesignChartData, the same
				// position AddNewChartSeries and RemoveAt keep aligned with StaticSeries.
				int thisDataIndex = Owner.IndexOf(this);

				PropertyItemProvider chartProperties = PropertyItemProvider.Create(chart);

				if (chartProperties == null)
				{
					Trace.TraceError("No properties found for chart");

					return string.Empty;
				}

				DesignSeriesGroupings dsgs = chartProperties["SeriesGroupings"] as DesignSeriesGroupings; 

				if (dsgs == null)
				{
					Trace.TraceError("Failed to obtain series groupings for chart");

					return string.Empty;
				}

				// The first grouping with enough static members wins. For example, series index 2
				// with groupings holding 1 and 3 static members reads the label of the second
				// grouping's third member.
				foreach (DesignSeriesGrouping dsg in dsgs)
				{
					if (dsg.StaticSeries != null && 
						dsg.StaticSeries.Count > 0 && 
						thisDataIndex < dsg.StaticSeries.Count)
					{
						// A label equal to an expression built from the empty string is shown as
						// the placeholder "[Value]" instead of a blank entry.
						if (dsg.StaticSeries[thisDataIndex].Label == EnterpriseDataEngineDataEngineExpressions.FromString(string.Empty))
						{
							return "[Value]";
						}

						return (string)dsg.StaticSeries[thisDataIndex].Label;
					}
				}

				// Reached when no grouping has a static member at this series' index.
				return "<No SeriesGrouping>";
			}
		}

		private PageReports.ChartSeriesPlotType PlotTypeImpl
		{
			get
			{
				return series.PlotType;
			}
			set
			{
				series.PlotType = value;
			}
		}

		public PageReports.ChartSeriesPlotType PlotType
		{
			get
			{
				return PlotTypeImpl;
			}
			set
			{
				// Unlike ValueAxisName, ToolTip, ChartType and ChartSubtype, this setter calls
				// SetValue even when the value is unchanged.
				SetValue("PlotType", value, true);
			}
		}

		public PageReports.ReportItem Parent
		{
			get
			{
				return this.chart;
			}
		}

		public event EventHandler Disposed;

		public ISite Site
		{
			get
			{
				return site;
			}
			set
			{
				site = value;
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Name of area of the chart where axes are drawn
		/// </summary>
		private string ValueAxisNameImpl
		{
			get
			{
				return series.ValueAxisName;
			}
			set
			{
				series.ValueAxisName = value;
			}
		}

		/// <inheritdoc cref="ValueAxisNameImpl"/>
		public string ValueAxisName
		{
			get
			{
				return ValueAxisNameImpl;
			}
			set
			{
				// Assigning the current value does nothing, so SetValue runs only on real changes.
				if (ValueAxisNameImpl != value)
				{
					SetValue("ValueAxisName", value, true);
				}
			}
		}

		/// <summary>
		/// blank by default
		/// </summary>
		private EnterpriseDataEngineDataEngineExpressions ToolTipImpl
		{
			get
			{
				// The series-level tooltip is read from the first data point only. With no points
				// the getter returns an empty-string expression.
				return this.dataPoints.Count > 0 ? this.dataPoints[0].ToolTip : EnterpriseDataEngineDataEngineExpressions.EmptyString;
			}
			set
			{
				// Writes every point. For a series with no points the value is not stored
				// anywhere, and the getter keeps returning the empty expression.
				foreach (object designDataPoint in this.dataPoints)
				{
					((DesignDataPoint)designDataPoint).ToolTip = value;
				}
			}
		}

		/// <inheritdoc cref="ToolTipImpl"/>
		[Editor(typeof ( ExpressionInfoUITypeEditor  ), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof ( StringExpressionInfoConverter  ))]
		public EnterpriseDataEngineDataEngineExpressions ToolTip
		{
			get
			{
				return ToolTipImpl;
			}
			set
			{
				if (ToolTipImpl != value)
				{
					SetValue("ToolTip", value, true);
				}
			}
		}


		/// <summary>
		/// Gets the value of the ChartType property.  Defines the Chart Type.
		/// </summary>
		private PageReports.ChartType ChartTypeImpl
		{
			get
			{
				return series.Type;
			}
			set
			{
				series.Type = value;
			}
		}

		/// <inheritdoc cref="ChartTypeImpl"/>
		public PageReports.ChartType ChartType
		{
			get
			{
				return ChartTypeImpl;
			}
			set
			{
				if (ChartTypeImpl != value)
				{
					SetValue("ChartType", value, true);
				}
			}
		}

		/// <summary>
		/// Chart Subtype property implementation.  Generally defines such things as "Chart Style".
		/// </summary>
		private PageReports.ChartSubtype ChartSubtypeImpl
		{
			get
			{
				return series.Subtype;
			}
			set
			{
				series.Subtype = value;
			}
		}

		/// <inheritdoc cref="ChartSubtypeImpl"/>
		public PageReports.ChartSubtype ChartSubtype
		{
			get
			{
				return ChartSubtypeImpl;
			}
			set
			{
				if (ChartSubtypeImpl != value)
				{
					SetValue("ChartSubtype", value, true);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors a ChartSeries' DataPoints as DesignDataPoint wrappers at the same indices. Each
	/// Commit override applies one kind of change to series.DataPoints.
	/// </summary>
	internal sealed class DesignDataPointCollection : CompositeDesignCollectionBase
	{
		private readonly PageReports.ChartSeries series;

		public DesignDataPointCollection(DesignChartSeries designChartSeries,
			PageReports.ChartSeries series) :
			base(series.DataPoints, "DataPoints",designChartSeries)
		{
			this.series = series;

			foreach (PageReports.DataPoint dataPoint in series.DataPoints)
			{
				// Filling InnerList directly skips the CollectionBase OnInsert and
				// OnInsertComplete callbacks that List raises. Add and Remove below go through
				// List, so they do raise them.
				InnerList.Add(new DesignDataPoint(this, dataPoint));
			}
		}

		public DesignDataPoint this[int index]
		{
			get { return InnerList[index] as DesignDataPoint; }
		}

		public int Add(PageReports.DataPoint dataPoint)
		{
			return Add(new DesignDataPoint(this, dataPoint));
		}

		public int Add(DesignDataPoint designDataPoint)
		{
			return List.Add(designDataPoint);
		}

		public void Remove(DesignDataPoint designDataPoint)
		{
			List.Remove(designDataPoint);
		}

		protected override void CommitAll()
		{
			// Rebuilds the model list from the wrappers in their current order, dropping any model
			// point that no longer has a wrapper.
			series.DataPoints.Clear();

			foreach (DesignDataPoint designDataPoint in this)
			{
				series.DataPoints.Add((PageReports.DataPoint)designDataPoint);
			}
		}

		protected override void CommitInsert(int index)
		{
			// The wrapper at index has already been inserted, so its DataPoint goes in at the same
			// index.
			series.DataPoints.Insert(index, (PageReports.DataPoint)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			// Accepts either a wrapper or a bare DataPoint and removes the model point either one
			// refers to.
			series.DataPoints.Remove(value is DesignDataPoint designDataPoint ? (PageReports.DataPoint)designDataPoint : (PageReports.DataPoint)value);
		}

		protected override void CommitSet(int index)
		{
			//
			// don't produce additional exception in case custom serialization is used
			//
			if (series.DataPoints.Count <= index)
			{
				return;
			}

			series.DataPoints[index] = (PageReports.DataPoint)this[index];
		}
	}

	/// <summary>
	/// Design-time wrapper for one DataPoint. Child wrappers for values, marker and label are
	/// created once in the constructor from the objects the point holds at that time.
	/// </summary>
	internal sealed class DesignDataPoint : CompositeDesignPropertyBase
	{
		private PageReports.DataPoint _realDataPoint;

		private PageReports.Action action;

		private DesignDataValueCollection dataValues;
		private DesignDataLabel dataLabel;
		private DesignMarker marker;

		public DesignDataPoint(DesignDataPointCollection designDataPointCollection, PageReports.DataPoint dataPoint)
		:
			base(dataPoint, "DataPoint", designDataPointCollection)
		{
			// Action is copied into a field here. Style, ToolTip, DataElementName and
			// DataElementOutput are read from the wrapped point on each access.
			_realDataPoint = dataPoint;

			dataValues = new DesignDataValueCollection(this, dataPoint.DataValues);
			marker = new DesignMarker(this, dataPoint.Marker);
			action = dataPoint.Action;
			dataLabel = new DesignDataLabel(this, dataPoint.DataLabel);

			AddReflectedShadowProperty("DataValues");
			AddReflectedShadowProperty(nameof(Style));
			AddReflectedShadowProperty(nameof(Marker));
			AddReflectedShadowProperty(nameof(DataLabel));
			AddReflectedShadowProperty(nameof(Action));
			AddReflectedShadowProperty(nameof(DataElementName));
			AddReflectedShadowProperty(nameof(DataElementOutput));
		}

		public static explicit operator PageReports.DataPoint(DesignDataPoint designPoint)
		{
			// The as cast yields null when the wrapped instance is not a DataPoint.
			return ((ICompositeDesignProperty)designPoint).WrappedInstance as PageReports.DataPoint;
		}

		public PageReports.Action Action
		{
			get
			{
				return action;
			}
		}

		public DesignDataLabel DataLabel
		{
			get
			{
				return dataLabel;
			}
		}

		public DesignMarker Marker
		{
			get
			{
				return marker;
			}
		}

		public PageReports.Style Style
        {
			get
            {
				return _realDataPoint.Style;
            }
        }
		
		public string DataElementName
		{
			get
			{
				return _realDataPoint.DataElementName;
			}
			set
			{
				// Writes and notifies the report item only when a point is wrapped and the name
				// actually changes.
				if (_realDataPoint != null && _realDataPoint.DataElementName != value)
				{
					_realDataPoint.DataElementName = value;

					NotifyReportItemOfComponentChange();
				}
			}
		}

		public PageReports.DataElementOutput DataElementOutput
		{
			get
			{
				return _realDataPoint.DataElementOutput;
			}
			set
			{
				if (_realDataPoint != null && _realDataPoint.DataElementOutput != value)
				{
					_realDataPoint.DataElementOutput = value;

					NotifyReportItemOfComponentChange();
				}
			}
		}

		/// <summary>
		/// Style has only a getter, so replacing a point's style goes through this method, which
		/// notifies on every call.
		/// </summary>
		public void SetStyle(PageReports.Style style)
		{
			_realDataPoint.Style = style;

			NotifyReportItemOfComponentChange();
		}

        public DesignDataValueCollection DataValues
		{
			get
			{
				return dataValues;
			}
		}

		/// <summary>
		/// blank by default
		/// </summary>
		public EnterpriseDataEngineDataEngineExpressions ToolTip
		{
			get
			{
				return this._realDataPoint.ToolTip;
			}
			// Writes straight to the model without NotifyReportItemOfComponentChange.
			// DesignChartSeries.ToolTip sets this on each point from inside its own SetValue call.
			set
			{
				this._realDataPoint.ToolTip = value;
			}
		}
	}

	/// <summary>
	/// Same pattern as DesignDataPointCollection, applied to a DataPoint's DataValues.
	/// </summary>
	internal sealed class DesignDataValueCollection : CompositeDesignCollectionBase
	{
		private readonly PageReports.DataValueCollection dataValueCollection;

		public DesignDataValueCollection(DesignDataPoint designDataPoint, PageReports.DataValueCollection dataValueCollection)
			:
			base(dataValueCollection, "DataValues", designDataPoint)
		{
			this.dataValueCollection = dataValueCollection;

			foreach (PageReports.DataValue dataValue in dataValueCollection)
			{
				InnerList.Add(new DesignDataValue(this, dataValue));
			}
		}

		public DesignDataValue this[int index]
		{
			// Reads through List, which holds the same items as InnerList.
			get { return List[index] as DesignDataValue; }
		}

		public int Add(PageReports.DataValue designDataValue)
		{
			return Add(new DesignDataValue(this, designDataValue));
		}

		public int Add(DesignDataValue designDataValue)
		{
			return List.Add(designDataValue);
		}

		protected override void CommitAll()
		{
			dataValueCollection.Clear();

			foreach (DesignDataValue designDataValue in this)
			{
				dataValueCollection.Add((PageReports.DataValue)designDataValue);
			}
		}

		protected override void CommitInsert(int index)
		{
			dataValueCollection.Insert(index, (PageReports.DataValue)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			dataValueCollection.Remove(value is DesignDataValue designDataValue ? (PageReports.DataValue)designDataValue : (PageReports.DataValue)value);
		}

		protected override void CommitSet(int index)
		{
			//
			// don't produce additional exception in case custom serialization is used
			//
			if (dataValueCollection.Count <= index)
			{
				return;
			}

			dataValueCollection[index] = (PageReports.DataValue)this[index];
		}
	}

	/// <summary>
	/// Value is private and is reached only through the shadow property registered under the name
	/// "Value".
	/// </summary>
	internal sealed class DesignDataValue : CompositeDesignPropertyBase
	{
		public DesignDataValue(DesignDataValueCollection designDataValueCollection, PageReports.DataValue dataValue)
		:
			base(dataValue, "DataValue", designDataValueCollection)
		{
			AddReflectedShadowProperty("Value");
		}

		public static explicit operator PageReports.DataValue(DesignDataValue designValue)
		{
			return ((ICompositeDesignProperty)designValue).WrappedInstance as PageReports.DataValue;
		}

		private new PageReports.DataValue WrappedInstance
		{
			// The direct cast throws InvalidCastException if the wrapped object is not a
			// DataValue.
			get { return (PageReports.DataValue)base.WrappedInstance; }
		}

		private EnterpriseDataEngineDataEngineExpressions Value
		{
			get { return WrappedInstance.Value; }
			set { WrappedInstance.Value = value; }
		}
	}

	internal sealed class DesignDataLabel : CompositeDesignPropertyBase
	{
		public DesignDataLabel(DesignDataPoint ownerDesignDataPoint, PageReports.DataLabel wrappedDataLabel)
		:
			base(wrappedDataLabel, "DataLabel", ownerDesignDataPoint)
		{
			AddReflectedShadowProperty(nameof(ValueImpl), nameof(Value));
			AddReflectedShadowProperty(nameof(VisibleImpl), nameof(Visible));
			AddReflectedShadowProperty(nameof(StyleImpl), nameof(Style));
			AddReflectedShadowProperty(nameof(PositionImpl), nameof(Position));
			AddReflectedShadowProperty(nameof(RotationImpl), nameof(Rotation));
		}

		public static explicit operator PageReports.DataLabel(DesignDataLabel designLabel)
		{
			// Uses the private WrappedInstance, whose direct cast throws rather than returning
			// null for a wrapped object of another type.
			return designLabel.WrappedInstance as PageReports.DataLabel;
		}

		private new PageReports.DataLabel WrappedInstance
		{
			get { return (PageReports.DataLabel)base.WrappedInstance; }
		}

		/// <summary>
		/// "Value" property implementation
		/// </summary>
		private EnterpriseDataEngineDataEngineExpressions ValueImpl
		{
			get { return WrappedInstance.Value; }
			set { WrappedInstance.Value = value; }
		}

		/// <summary>
		/// A design-time-wrapped expression for the value of the data label.
		/// </summary>
		[Editor(typeof ( ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof ( StringExpressionInfoConverter))]
		public EnterpriseDataEngineDataEngineExpressions Value
		{
			get { return ValueImpl; }
			set { SetValue("Value", value, true); }
		}

		/// <summary>
		/// "Visible" property implementation.
		/// </summary>
		private bool VisibleImpl
		{
			get { return WrappedInstance.Visible; }
			set { WrappedInstance.Visible = value; }
		}

		public bool Visible
		{
			get { return VisibleImpl; }
			set { SetValue("Visible", value, true); }
		}

		/// <summary>
		/// "Style" property implementation.
		/// </summary>
		private PageReports.Style StyleImpl
		{
			get { return WrappedInstance.Style; }
			set { WrappedInstance.Style = value; }
		}

		public PageReports.Style Style
		{
			get { return StyleImpl; }
			set { SetValue("Style", value, true); }
		}

		/// <summary>
		/// "Position" property implementation
		/// </summary>
		private PageReports.Position PositionImpl
		{
			get { return WrappedInstance.Position; }
			set { WrappedInstance.Position = value; }
		}

		/// <summary>
		/// The position of a data point in a series.
		/// </summary>
		public PageReports.Position Position
		{
			get { return PositionImpl; }
			set { SetValue("Position", value, true); }
		}

		/// <summary>
		/// "Rotation" property implementation.
		/// </summary>
		private int RotationImpl
		{
			// An unset rotation reads as 0. Writing it back stores an explicit 0, so reading null
			// and then setting 0 leaves HasValue true.
			get { return !WrappedInstance.Rotation.HasValue ? 0 : WrappedInstance.Rotation.Value; }
			set { WrappedInstance.Rotation = value; }
		}

		/// <summary>
		/// The angle by which the data label and data point can be rotated.
		/// </summary>
		public int Rotation
		{
			get { return RotationImpl; }
			set { SetValue("Rotation", value, true); }
		}
	}
}
