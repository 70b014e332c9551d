namespace GrapeCity.QuaveRen.Chart
{
	using GrapeCity.QuaveRen.Chart.Annotations;
	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using GrapeCity.QuaveRen.Chart.Globalization;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Rendering;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Globalization;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Xml;

	/// <summary>
	/// Represents the custom series.
	/// </summary>
	/// <excluded/>
	[
	Serializable,
	DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
	TypeConverter(typeof(SeriesConverter))
	]
	public sealed class Series : MouseEnabledComponent, StandardProperties
	{
		[Serializable]
		private class DataGenerationSequence
		{
            private int curGeneration;
			public int Next
			{
				get
				{
					return ++this.curGeneration;
				}
			}
		}

		private DataGenerationSequence _dataGenerationSequence = new DataGenerationSequence();
		private XYValueChangedEventHandler ValueChangedEvent;
		private float _zOrder = Single.NaN;
		private ChartType _type;
		private AxisBase _axisX, _axisY;
		private ChartArea _chartArea;
		private Legend _legend;
		private bool _visible = true;
		private CustomProperties _properties = new CustomProperties();
		private DataPointsCollection _points;
		private string _valueMemberX;
		private string _valueMembersY;
		private AnnotationsCollection _annotations;
		private bool _displayInLegend = true;
		private string _legendText = string.Empty;
		private ColorPalette _colorPalette;
		private LegendMode _legendItemsMode;
		internal bool chartAreaSetExplicitly, legendSetExplicitly;
		private ArrayList _dataProviders = new ArrayList();

		private int _bindDataGeneration = 0; // Number of times the bind data operation was performed.
		private int _pointsGeneration = 0; // Number of times the Points was requested.
		private int _cachedDataGeneration = 0; // Number of times the cached data has been refreshed.
		private PointData[] cachedData = new PointData[0];
		private int systemTooltipItem = -1;

		[NonSerialized]
		private DataSeries _dataSeries;
		[NonSerialized]
		private int _renderIndex = -1;

	#region Constructors
		///<excluded/>
		public Series()
		{
			this.AttachPoints(new DataPointsCollection(), false);
			((IGraphItem)this._properties).AttachParent(this);
			this._annotations = new AnnotationsCollection();
			((IGraphItem)this._annotations).AttachParent(this);
			this.Type = ChartType.Bar2D;
		}

		/// <excluded/>
		public Series(string xml)
			: this(xml, null)
		{
		}

		/// <excluded/>
		public Series(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(new System.IO.StringReader(xml));
			this.FromXml(
				doc.DocumentElement,
				context ?? new GraphXmlSerializationContext(
				GraphXmlSerializationContext.DirectionType.FromXml,
				doc, true, false));
		}
	#endregion

	#region Public Properties

		/// <summary>
		/// Gets or sets the XML representation of this series.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		GraphXmlNonSerializable
		]
		public string Xml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				XmlNode node = this.ToXml(
					this.GetType().Namespace + StringTable.GetString(36131) + this.GetType().Name,
					new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false),
					new string[]
					{
						StringTable.GetString(36129),
						StringTable.GetString(36138),
						StringTable.GetString(36144),
						StringTable.GetString(36154),
						StringTable.GetString(36156)
					});
				doc.AppendChild(node);
				return doc.InnerXml;
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(new System.IO.StringReader(value));
				this.FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
			}
		}

		/// <summary>
		/// Gets or sets the name of a column in the DataSource used to bind to the X data field. 
		/// </summary>
		/// <remarks>
		/// Use the <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMemberX"/> and <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMembersY"/> properties together. 
		/// If the <see cref="P:GrapeCity.QuaveRen.Chart.Chart.DataSource"/> property uses an object, you can leave the <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMemberX"/> property empty as long as the underlying data type is supported by Chart. 
		/// To use multiple object types, leave <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMembersY"/> empty and specify the name of the attribute used to bind the X values.
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_ValueMemberX"),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		TypeConverter(typeof(ValueMemberXConverter))
		]
		public string ValueMemberX
		{
			get
			{
				return this._valueMemberX;
			}
			set
			{
                if (_valueMemberX != value)
                {
                    string oldValue = _valueMemberX;
                    try
                    {
                        this._valueMemberX = value;
                        CheckPropertiesValidity();
                        NotifyOnAnyPropertyChange(value);

                        // The bind generation is advanced when either the old or the new value is
                        // non-blank, so Points and BoundData rebind on their next read. Changing
                        // from blank to blank leaves the cached data alone unless ValueMembersY is
                        // set.
                        UpdateBindGeneration(!IsValueMemberYEmpty(oldValue) || !IsValueMemberYEmpty(_valueMemberX));
                        UpdateParentSeriesCollectionData();
                        OnValueChanged("ValueMemberX", oldValue, _valueMemberX);
                    }
                    catch (ArgumentException ex)
                    {
                        // If CheckPropertiesValidity threw exception, we will restore previous property value
                        this._valueMemberX = oldValue;

                        try
                        {
                            this.CheckPropertiesValidity();
                        }
                        catch (ArgumentException)
                        {
                            this._valueMemberX = value;
                            NotifyOnAnyPropertyChange(value);

                            UpdateBindGeneration(!IsValueMemberYEmpty(oldValue) || !IsValueMemberYEmpty(_valueMemberX));
                            UpdateParentSeriesCollectionData();
                            OnValueChanged("ValueMemberX", oldValue, _valueMemberX);
                            return;
                        }
                        throw ex;
                    }
                }
			}
		}

		/// <summary>
		/// Gets or sets a comma-delimited list of column names in the DataSource used to bind to the Y data fields. 
		/// </summary>
		/// <remarks>
		/// The column data types must match the chart requirements (debug validation). 
		/// 
		/// Use the <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMemberX"/> and <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMembersY"/> properties together. 
		/// If the chart <see cref="P:GrapeCity.QuaveRen.Chart.Chart.DataSource"/> property uses an object, you can leave the <see cref="P:GrapeCity.QuaveRen.Chart.Series.ValueMemberX"/> property empty as long as the underlying data type is supported by Chart. To use multiple object types, leave ValueMembersY empty and specify the name of the attribute used to bind the X values.
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_ValueMembersY"),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		TypeConverter(typeof(ValueMembersYConverter))
		]
		public string ValueMembersY
		{
			get
			{
				return this._valueMembersY;
			}
			set
			{
                if (_valueMembersY != value)
                {
                    string oldValue = _valueMembersY;
                    try
                    {
                        this._valueMembersY = value;
                        this.CheckPropertiesValidity();
                        NotifyOnAnyPropertyChange(value);

                        UpdateBindGeneration(!IsValueMemberYEmpty(oldValue) || !IsValueMemberYEmpty(_valueMembersY));
                        UpdateParentSeriesCollectionData();
                        OnValueChanged("ValueMembersY", oldValue, _valueMembersY);
                    }
                    catch (ArgumentException ex)
                    {
                        // If CheckPropertiesValidity threw exception, we will restore previous property value
                        this._valueMembersY = oldValue;

                        try
                        {
                            this.CheckPropertiesValidity();
                        }
                        catch (ArgumentException)
                        {
                            this._valueMembersY = value;
                            NotifyOnAnyPropertyChange(value);

                            UpdateBindGeneration(!IsValueMemberYEmpty(oldValue) || !IsValueMemberYEmpty(_valueMembersY));
                            UpdateParentSeriesCollectionData();
                            OnValueChanged("ValueMembersY", oldValue, _valueMembersY);
                            return;
                        }
                        throw ex;
                    }
                }
			}
		}

		/// <summary>
		/// Gets or sets the type of this <see cref="T:GrapeCity.QuaveRen.Chart.Series"/>.
		/// </summary>
		/// <remarks>
		/// See <see cref="T:GrapeCity.QuaveRen.Chart.ChartType"/> enumeration for a list of available chart types.
		/// </remarks>
		/// <value>One of the <see cref="T:GrapeCity.QuaveRen.Chart.ChartType"/> enumeration values.</value>
		[
		LocalizedDescription("Description_Series_Type"),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		TypeConverter(typeof(ChartTypeConverter))
		]
		public ChartType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				if(this._type != value)
				{
					ChartType oldType = this._type;
					this._type = value;
					// Listeners are notified before validation runs. If validation fails, the type
					// is reverted but the notification has already gone out, and it is not sent
					// again.
					NotifyOnAnyPropertyChange(value);

					try 
					{
						this.CheckPropertiesValidity();
					}
					catch(ArgumentException ex)
					{
						this._type = oldType;
						throw ex;
					}

					// Switching type re-registers the property set of the new chart type on the
					// series and on every point. Clearing dummyData makes design-time sample data
					// regenerate in the new type's shape, for example 15 financial points instead
					// of 10.
					ApplyPropertyDefaults();
					dummyData = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the X axis associated with this series. 
		/// </summary>
		/// <remarks>
		/// If this series belongs to an axis-based chart area, you have to associate it with the correct type of axis (category or value).
		/// Laying out the series on the axis with different unit type will be performed incorrectly. The same rules are applied to the Y axis.
		/// <para>
		/// Axis data type may change by chart subtype with which corresponds to the series. For example, if you have to ability to change the 
		/// subtype of a chart with numeric X axis based on a <see cref="P:GrapeCity.QuaveRen.Chart.Series.Type"/> property change. In such a situation 
		/// the X axis cannot be changed automatically, so its dependent series will be associated with the axis on which the values can not be placed correctly. 
		/// If your application uses such kind of chart types you have to change them along with axes and other series.
		/// </para>
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_AxisX"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(null),
		TypeConverter(typeof(AxisXConverter))
		]
		public AxisBase AxisX
		{
			get
			{
				return this._axisX;
			}

			set
			{
				if(this._axisX != value)
				{
					AxisBase oldValue = this._axisX;
					this._axisX = value;
					// Only an ArgumentException from notification rolls back the axis. The old
					// axis is detached only after the new one has been accepted.
					try
					{
						NotifyOnAnyPropertyChange(value);
					} 
					catch (ArgumentException e)
					{
						_axisX = oldValue;
						throw e;
					}

					if(oldValue != null)
					{
						//AxisX may be null during property browser initialization.
						oldValue.RemoveParent(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the Y axis associated with this Series. 
		/// </summary>
		/// <remarks>
		/// If this series belongs to an axis-based chart area, you have to associate it with the correct type of axis (category or value).
		/// Laying out the series on the axis with different unit type will be performed incorrectly. The same rules are applied to the X axis.
		/// <para>
		/// Axis data type may change by chart subtype with which corresponds to the series. For example, if you have to ability to change the 
		/// subtype of a chart with numeric Y axis based on a <see cref="P:GrapeCity.QuaveRen.Chart.Series.Type"/> property change. In such a situation 
		/// the Y axis cannot be changed automatically, so its dependent series will be associated with the axis on which the values can not be placed correctly. 
		/// If your application uses such kind of chart types you have to change them along with axes and other series.
		/// </para>
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_AxisY"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(null),
		TypeConverter(typeof(AxisYConverter))
		]
		public AxisBase AxisY
		{
			get
			{
				return this._axisY;
			}

			set
			{
				if(this._axisY != value)
				{
					AxisBase oldValue = this._axisY;
					this._axisY = value;
					try
					{
						NotifyOnAnyPropertyChange(value);
					} 
					catch (ArgumentException e)
					{
						_axisY = oldValue;
						throw e;
					}

					if(oldValue != null)
					{
						//AxisY may be null during property browser initialization.
						oldValue.RemoveParent(this);
					}
				}
			}
		}

		/// <summary> 
		/// Gets or sets the order in which chart elements are drawn, default is NaN.
		/// </summary>
		/// <remarks>
		/// This property defines the order of drawing of the chart elements. 
		/// Specify any value from 0 to 1. "1" is the topmost level; therefore, objects that are displayed leftmost  
		/// are assigned larger values. For example, if an area overlaps a line, assign the area a Z-order property   
		/// of .5, and assign the line a Z-order property of .8 to cause the line to be drawn on top of the area.
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_ZOrder"),
		DefaultValue(Single.NaN),
		TypeConverter(typeof(FloatConverterWithAuto)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public float ZOrder
		{
			get
			{
				return this._zOrder;
			}

			set
			{
				float oldValue = this._zOrder;
				if (oldValue != value)
				{
					if (!float.IsNaN(value))
					{
						// Non-NaN values are clamped into [0, 1], so 1.7 becomes 1 and -0.2
						// becomes 0. NaN means automatic ordering and is stored as it is.
						value = Math.Min(Math.Max(0.0f, value), 1f);
					}
					this._zOrder = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		/// <summary> 
		/// Gets or sets a value indicating whether this series is visible.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
			LocalizedDescription("Description_Series_Visible"),
			DefaultValue(true),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool Visible
		{
			get
			{
				return this._visible;
			}

			set
			{
				this._visible = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Gest or sets the ChartArea where Series are plotted.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_ChartArea"),
		RefreshProperties(RefreshProperties.All)
		]
		public ChartArea ChartArea
		{
			get
			{
				return this._chartArea;
			}
			set
			{
				this._chartArea = value;

				this.chartAreaSetExplicitly = true;
				// Axes are assigned automatically only when the area has more than 4 axes. Index 0
				// is used for X and index 2 for Y. Any smaller or null area clears both axes.
				if (null != _chartArea && _chartArea.Axes.Count > 4)
				{
					if (null == this.AxisX || !ChartAreaContainsAxis(AxisX, _chartArea))
					{
						this.AxisX = _chartArea.Axes[0];
					}
					if (null == this.AxisY || !ChartAreaContainsAxis(AxisY, _chartArea))
					{
						this.AxisY = _chartArea.Axes[2];
					}
				}
				else
				{
					this.AxisX = null;
					this.AxisY = null;
				}

				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:GrapeCity.QuaveRen.Chart.Legend"/> where information about this <see cref="T:GrapeCity.QuaveRen.Chart.Series"/> are displayed.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_Legend"),
		RefreshProperties(RefreshProperties.All)
		]
		public Legend Legend
		{
			get
			{
				return this._legend;
			}

			set
			{
				this._legend = value;
				this.legendSetExplicitly = true;
				NotifyOnAnyPropertyChange(value);
			}
		}


		/// <summary>
		/// Gets the collection where additional specific customization properties of this series 
		/// are stored as <see cref="T:System.ComponentModel.PropertyDescriptor"/>.
		/// </summary>
		/// <remarks>
		/// Each <see cref="T:GrapeCity.QuaveRen.Chart.Series"/> type has its own set of specific properties that define its appearance. 
		/// Use the <see cref="P:GrapeCity.QuaveRen.Chart.Series.Properties"/> collection object to retrieve the <see cref="T:System.ComponentModel.PropertyDescriptor"/> 
		/// corresponding to a particular property name. The information retrieved by this <see cref="T:System.ComponentModel.PropertyDescriptor"/> 
		/// object consists of that property's value type, its general description, and the user interface editors 
		/// used to set it at run time (this can differ from one property to another).
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_Properties"),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DefaultValue(typeof (CustomProperties), "")
		]
		public CustomProperties Properties
		{
			get
			{
				return this._properties;
			}

			set
			{
				if(this._properties != value)
				{ 
					this._properties = value;

					this.ApplyPropertyDefaults();
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets a <see cref="T:GrapeCity.QuaveRen.Chart.DataPointsCollection"/> applied to this series.
		/// </summary>
		/// <remarks>
		/// <para>
		/// <see cref="T:GrapeCity.QuaveRen.Chart.Series"/> points may be added to the collection manually, or filled from the data source through the 
		/// 'ValueMemberX' and 'ValueMembersY' properties, which are available for series of all types (debug validation).
		/// </para> 
		/// <para>
		/// For some series, the X value is optional, and can be either zero or not specified. Charts with categorical 
		/// X axes may set the <see cref="P:GrapeCity.QuaveRen.Chart.DataPoint.XValue"/> property to an instance 
		/// of any type that overrides the <see cref="M:System.Object.ToString "/> method. The resulting string will 
		/// be used as the category name at every such X value.
		/// </para>
		/// </remarks>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_Points"),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DataPointsCollection Points
		{
			get
			{
				// Points is rebuilt lazily after a rebind. Points are never built from design-time
				// dummy data, so the collection is left empty instead of showing the sample
				// values.
				if (this._bindDataGeneration > this._pointsGeneration)
				{
					var data = this.BoundData;
					var dummy = this.DummyData;

					if (data != dummy)
					{
						this.AttachPoints(CreatePointsFromData(this.BoundData), false);
					}
					else
					{
						this.AttachPoints(CreatePointsFromData(new PointData[0]), false);
					}
					// Setting this after AttachPoints overrides the generation that AttachPoints
					// may have bumped through HandleDataModelChanged, so a plain read does not
					// mark the points as edited.
					this._pointsGeneration = this._bindDataGeneration;
				}

				return this._points;
			}
		}

		/// <excluded/>
		public bool ShouldSerializePoints()
		{
			// Bound series (either member non-blank) do not persist their points, because the
			// points are rebuilt from the data source.
			if (this._valueMembersY != null && this._valueMembersY.Trim().Length != 0)
			{
				return false;
			}
			if (this._valueMemberX != null && this._valueMemberX.Trim().Length != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the collection of annotations applied to the series.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_Annotations"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public AnnotationsCollection Annotations
		{
			get
			{
				return this._annotations;
			}
		}

		/// <summary>
		/// Gets or sets the collection of colors that are used to give each chart element a different color.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_ColorPalette"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(typeof(ColorPalette), "None"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ColorPalette ColorPalette
		{
			get
			{
				return this._colorPalette;
			}
			set
			{
				if (this._colorPalette != value)
				{
					this._colorPalette = value;
					this.ApplyPropertyDefaults();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how this <see cref="T:GrapeCity.QuaveRen.Chart.Series"/>'s legend items will appear in the legends.
		/// </summary>
		/// <seealso cref="T:GrapeCity.QuaveRen.Chart.LegendMode"/>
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
				return this._legendItemsMode;
			}
			set
			{
				if (this._legendItemsMode != value)
				{
					this._legendItemsMode = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="T:GrapeCity.QuaveRen.Chart.Series"/>'s legend item appears in the appropriate legend.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_DisplayInLegend"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool DisplayInLegend
		{
			get
			{
				return this._displayInLegend;
			}
			set
			{
				if (this._displayInLegend != value)
				{
					this._displayInLegend = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the legend item text for this series.
		/// </summary>
		/// <example>
		/// <note type="note">
		/// This is a Standard Chart property that can be used for all types of charts.
		/// </note>
		/// </example>
		[
		LocalizedDescription("Description_Series_LegendText"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(""),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string LegendText
		{
			get
			{
				return this._legendText;
			}

			set
			{
				if (this._legendText != value)
				{
					this._legendText = value;
					// A non-empty legend text forces the series back into the legend. Clearing the
					// text does not hide it.
					if (!string.IsNullOrEmpty(_legendText))
						DisplayInLegend = true;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets the Backdrop object that this series uses to fill shapes of its points at the design time.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
		{
			get
			{
				return (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)this.Properties[GetPropertyKey(CustomPropertyType.Backdrop)];
			}
			set
			{
				this.Properties[GetPropertyKey(CustomPropertyType.Backdrop)] = value;
			}
		}

		/// <summary>
		/// Gets the Line object that this series uses to draw borders of the points at the design time.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine
		{
			get
			{
				return (GrapeCity.QuaveRen.Chart.Graphics.Line)this.Properties[GetPropertyKey(CustomPropertyType.BorderLine)];
			}
			set
			{
				this.Properties[GetPropertyKey(CustomPropertyType.BorderLine)] = value;
			}
		}

		/// <summary>
		/// Gets the Line object that this series uses to draw its lines at the design time.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get
			{
				return (GrapeCity.QuaveRen.Chart.Graphics.Line)this.Properties[GetPropertyKey(CustomPropertyType.Line)];
			}
			set
			{
				this.Properties[GetPropertyKey(CustomPropertyType.Line)] = value;
			}
		}

		/// <summary>
		/// Gets the Marker object that this series uses to outline its markers at the design time.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Marker Marker
		{
			get
			{
				return (Marker)this.Properties[GetPropertyKey(CustomPropertyType.Marker)];
			}
			set
			{
				this.Properties[GetPropertyKey(CustomPropertyType.Marker)] = value;
			}
		}

		/// <summary>
		/// Gets the LabelInfo object that this series uses to create tooltips at the design time.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public LabelInfo Tooltip
		{
			get
			{
				return (LabelInfo)this.Properties[GetPropertyKey(CustomPropertyType.Tooltip)];
			}
			set
			{
				this.Properties[GetPropertyKey(CustomPropertyType.Tooltip)] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name that identifies this <see cref="T:GrapeCity.QuaveRen.Chart.Series"/> in this <see cref="T:GrapeCity.QuaveRen.Chart.SeriesCollection"/>.
		/// </summary>
		[
		LocalizedDescription("Description_Series_Name"),
		DefaultValue(null)
		]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				string oldName = base.Name;
				try
				{
					// The name is assigned first so that the sibling uniqueness check sees it. A
					// blank or duplicate name restores the old name and rethrows.
					base.Name = value;
					if (base.Name == null || base.Name.Trim().Length == 0)
					{
						throw new ArgumentException(string.Format(strings.LocalizedText333, "Series name"), "Series name");
					}

					if (this.Parent != null)
					{
						foreach (IGraphItem item in this.ParentItems)
						{
							SeriesCollection collection = item as SeriesCollection;
							if (collection != null)
							{
								collection.ValidateSeriesNames();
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

		/// <summary>
		/// Gets the configuration of the current chart type.
		/// </summary>
		[
		Browsable(false),
		GraphXmlNonSerializable,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ChartTypeConfig ChartConfig
		{
			get
			{
				return ChartTypeRegistry.GetChartTypeConfig(this._type);
			}
		}

		internal ArrayList DataProviders
		{
			get
			{
				return _dataProviders;
			}
		}

		internal ArrayList DataSources
		{
			get
			{
				ArrayList ret = new ArrayList();

				foreach (IIndexedCollection provider in DataProviders)
				{
					SeriesValueProvider dataProvider = provider as SeriesValueProvider;
					if (dataProvider != null)
					{
						// A SeriesValueProvider contributes its owner series. A
						// CompositeValueProvider contributes the owners of those children that are
						// SeriesValueProviders. Other providers are ignored, and a series appears
						// once for each provider that references it.
						ret.Add(dataProvider.OwnerSeries);
						continue;
					}
					CompositeValueProvider multi = provider as CompositeValueProvider;
					if (multi == null)
						continue;
					foreach (object obj in multi.Children)
					{
						SeriesValueProvider dp = (IIndexedCollection)obj as SeriesValueProvider;
						if (dp != null)
							ret.Add(dp.OwnerSeries);
					}
				}
				return ret;
			}
		}

		#endregion

	#region Overrides

		internal override void AttachParent(IGraphItem parent)
		{
			base.AttachParent(parent);
			// The palette is applied again on attach, because a None palette falls back to the
			// root holder's palette, which is reachable only once a parent exists.
			ApplyColorPalette(this._colorPalette, this._properties, this.ChartConfig, false);
		}

		/// <excluded/>
		public override object Clone()
		{
			Series series = (Series)base.Clone();
			series.Properties = (CustomProperties)this._properties.Clone();
			series.AttachPoints((DataPointsCollection)this._points.Clone(), true);
			series._annotations = (AnnotationsCollection)this._annotations.Clone();
			((IGraphItem)series._annotations).AttachParent(series);
			// Resetting the cached generation and data forces the clone to refetch. Points
			// attached with pointsDataAccess=true also bump the points generation on the clone.
			series._cachedDataGeneration = 0;
			series.cachedData = null;
			return series;
		}

		/// <excluded/>
		protected override bool NeedMouseHandling()
		{
			return true;
		}

		/// <excluded/>
		public override void OnMouseMove(GraphMouseEventArgs e)
		{
			ISharpGraph graph = e.Graph;
			// This branch runs only when the chart's own tooltips are off; it drives the host's
			// system tooltip instead. The last shown index is remembered so that the text is not
			// set again on every move over the same point.
			if ((graph.UIOptions & UIOptions.UseCustomTooltips) == 0)
			{
				ChartLayer layer = this._dataSeries.Owner;
				int index = e.PointIndex;
				if (index < 0)
				{
					// With no hit point index, the X of the user coordinate is truncated to a
					// point index, so 3.9 maps to point 3.
					index = (int)e.UserPoint.X;
				}
				if (layer != null && index >= 0 && this.systemTooltipItem != index)
				{
					LabelInfo tooltip = this.GetTooltip(index);
					if (tooltip != null)
					{
						string text = layer.FormatLabelText(this._dataSeries, index, tooltip.InternalFormat != null ? tooltip.InternalFormat : tooltip.Format);
						graph.SetTooltipText(text);
						this.systemTooltipItem = index;
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <excluded/>
		public override void OnMouseHover(GraphMouseEventArgs e)
		{
			ISharpGraph graph = e.Graph;
			// When the chart's own tooltips are on, hovering stores the point and a rendered label
			// on the owning layer, and then invalidates the graph so that it draws the tooltip.
			if ((graph.UIOptions & UIOptions.UseCustomTooltips) != 0)
			{
				int index = e.PointIndex;
				if (index < 0)
				{
					index = (int)e.UserPoint.X;
				}
				if (index >= 0)
				{
					LabelInfo tooltip = this.GetTooltip(index);
					if (tooltip != null)
					{
						this._dataSeries.Owner.PointIndex = index;
						this._dataSeries.Owner.LabelLocation = (PointF)e.SourcePoint;
						this._dataSeries.Owner.Data = this._dataSeries;
						this._dataSeries.Owner.Label = (AlignedTextElement)tooltip.Draw(this._renderIndex);
						graph.Invalidate();
					}
				}
			}
			base.OnMouseHover(e);
		}

		/// <excluded/>
		public override void OnMouseLeave(GraphMouseEventArgs e)
		{
			// Leaving the series clears the layer's hovered data and any system tooltip. It resets
			// the remembered index to -1 so that the next entry shows text again.
			if (this._dataSeries != null && this._dataSeries.Owner != null && this._dataSeries.Owner.Data != null)
			{
				ISharpGraph graph = e.Graph;
				this._dataSeries.Owner.Data = null;
				graph.Invalidate();
			}
			if (this.systemTooltipItem >= 0)
			{
				e.Graph.SetTooltipText(null);
				this.systemTooltipItem = -1;
			}
			base.OnMouseLeave(e);
		}

		internal override ElementBase DrawCore(int index)
		{
			throw new InvalidOperationException(StringTable.GetString(36489));
		}

		internal override PropertyInfo[] GetSerializableProperties(GraphXmlSerializationContext context)
		{
			PropertyInfo[] properties = base.GetSerializableProperties(context);
			GraphXmlSerializationContext.DirectionType direction = context.Direction;
			bool excludeData;
			// Both directions currently exclude data when IncludeData is false. Any other
			// direction value throws.
			if (direction == GraphXmlSerializationContext.DirectionType.ToXml)
			{
				excludeData = !context.IncludeData;
			}
			else if (direction == GraphXmlSerializationContext.DirectionType.FromXml)
			{
				excludeData = !context.IncludeData;
			}
			else
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString(36210));
			}

			if (excludeData)
			{
				return ConverterHelper.RemoveProperties(properties, new string[] { StringTable.GetString(36480) });
			}
			return properties;
		}

	#endregion

	#region Protected

		/// <summary>
		/// Allows to check object state, validates property.
		/// </summary>
		/// <param name="control"></param>
		protected override void CheckPropertiesValidityImpl(ISharpGraph control)
		{
			// Check that axes are of the correct kind
			if (this.AxisX != null)
			{
				if (this.ChartConfig.IsCategorical)
				{
					if (this.AxisX.AxisType != AxisType.Categorical)
					{
						throw new ArgumentException(string.Format(strings.LocalizedText342, this.Type, this.AxisX.AxisType));
					}
				}
				else
				{
					if (this.AxisX.AxisType == AxisType.Categorical)
					{
						throw new ArgumentException(string.Format(strings.LocalizedText343, this.Type, this.AxisX.AxisType));
					}
				}
			}

			// Type validation checks only AxisX. After that check, binding failures surface
			// through BindData as ArgumentException, which the property setters treat as a
			// validation failure.
			this.BindData(control, 0);
		}

		internal void BindData(ISharpGraph control, int pointIndex)
		{
			object DataSource = control.DataSource;
			ArrayList xmembers;
			ArrayList ymembers = new ArrayList();

			// The cast is unchecked, so a parent that is not a SeriesCollection throws
			// InvalidCastException here, before the try block can turn failures into
			// ArgumentException.
			SeriesCollection seriesCollection = (SeriesCollection)this.Parent;

			try
			{
				// X and Y are resolved against the same DataSource. Resolved Y providers are
				// appended to ymembers, and the X result goes to xmembers, which is not used
				// further here.
				BindingUtil.ResolveMemberItem(this._valueMemberX, DataSource, seriesCollection, this._valueMembersY, DataSource, out xmembers, ymembers);
				DataSourceBase calculator = BindingUtil.BuildCalculator(ymembers);

				//just bind all of these sources. 
				foreach (IIndexedCollection YValue in ymembers)
				{
					if (seriesCollection.Count > 0)
						BindingUtil.LayoutNodes(control, YValue, seriesCollection.Count, pointIndex);
					if (pointIndex == 0 && YValue.Count > 0)
					{
						object firstValue = YValue[0];
					}
				}

				if (null != calculator)
				{
					calculator.Reset();
				}
			}
			catch (Exception ex)
			{
				if (!control.IsDesignMode)
				{
					if (ex is ArgumentException)
					{
						throw ex;
					}
					throw new ArgumentException(strings.LocalizedText339, ex);
				}
			}
		}

		/// <summary>
		/// Point-level defaults register only the properties that are marked point-overridable. A
		/// failure while reading Points, for example during binding, is ignored, and only the
		/// series-level properties are initialised then.
		/// </summary>
		internal void ApplyPropertyDefaults()
		{
			InitializeProperties(this._type, this._colorPalette, this._properties, false);

			DataPointsCollection points = null;
			try
			{
				points = this.Points;
			}
			catch
			{
			}

			if (points != null)
			{
				foreach (DataPoint point in points)
				{
					InitializeProperties(this._type, this._colorPalette, point.Properties, true);
				}
			}
		}

		private bool ChartAreaContainsAxis(AxisBase axis, ChartArea chartArea)
		{
			if (chartArea != null && axis != null && chartArea.Axes != null)
			{
				return chartArea.Axes.Contains(axis);
			}
			return false;
		}
		#endregion // public and protected

	#region Internal

		internal void AttachPoints(DataPointsCollection value, bool pointsDataAccess)
		{
			this._points = value;
			((IGraphItem)this._points).AttachParent(this);

			// We have to put a handler into the collection, to handle change events in it
			this._points.Change += new EventHandler(this.HandleDataModelChanged);
			// The generation is bumped so that BoundData rebuilds its cache from the newly
			// attached, manually supplied points.
			if (pointsDataAccess)
			{
				this.HandleDataModelChanged(this, null);
			}
		}

		private void HandleDataModelChanged(object sender, EventArgs e)
		{
			// A shared increasing sequence feeds both _pointsGeneration and _bindDataGeneration.
			// Whichever changed last has the larger number, and BoundData compares them to decide
			// which source is current.
			_pointsGeneration = _dataGenerationSequence.Next;
			UpdateParentSeriesCollectionData();
		}

		private void OnValueChanged(string propertyName, string oldValue, string newValue)
		{
			if (null != ValueChangedEvent)
			{
				ValueChangedEvent(this, new XYVAlueChangedEventArgs(propertyName, oldValue, newValue));
			}
		}

		/// <summary>
		/// Handlers are combined lock-free: the delegate is swapped by CompareExchange and retried
		/// if another thread replaced it in between.
		/// </summary>
		internal event XYValueChangedEventHandler ValueChanged
		{
			add
			{
				XYValueChangedEventHandler copy1, copy0;
				do
				{
					copy0 = this.ValueChangedEvent;
					copy1 = (XYValueChangedEventHandler)Delegate.Combine(copy0, value);
				} while((object)System.Threading.Interlocked.CompareExchange(ref this.ValueChangedEvent, copy1, copy0) != (object)copy0);
			}
			remove
			{
				XYValueChangedEventHandler copy1, copy0;
				do
				{
					copy0 = this.ValueChangedEvent;
					copy1 = (XYValueChangedEventHandler)Delegate.Remove(copy0, value);
				} while((object)System.Threading.Interlocked.CompareExchange(ref this.ValueChangedEvent, copy1, copy0) != (object)copy0);
			}
		}

		internal void UpdateBindGeneration(bool hasNoEmptyDataSource)
		{
			if (HasValueMembersY || hasNoEmptyDataSource)
			{
				this._bindDataGeneration = _dataGenerationSequence.Next;
			}
		}


		private bool HasValueMembersY
		{
			get
			{
				return !IsValueMemberYEmpty(_valueMembersY);
			}
		}

		private bool IsValueMemberYEmpty(string valueMembersY)
		{
			return valueMembersY == null || valueMembersY.Trim().Length == 0;
		}

		private void UpdateParentSeriesCollectionData()
		{
			SeriesCollection col = (SeriesCollection)((IGraphItem)this).Parent;
			if (null != col)
				col.DetachReferencingSeries(this);
		}

		#region dataworkings
		internal PointData[] BoundData
		{
			get
			{
				// The rule is this. When the bind generation is newer than the cache, the cache is
				// refetched from the data source. Otherwise, when the points were edited after the
				// last cache refresh, the cache is rebuilt from the points.
				int bindDataGeneration = this._bindDataGeneration;
				int cachedDataGeneration = this._cachedDataGeneration;

				if (bindDataGeneration > cachedDataGeneration)
				{
					RefreshCachedPointsData();
				}
				else
				{
					// Already have a cached data.
					// We need to get the current PointsData anyway -
					// since the SeriesCollection may ask for it
					int pointsGeneration = this._pointsGeneration;
					int refreshPointsDataGeneration = this._cachedDataGeneration;

					if (pointsGeneration > refreshPointsDataGeneration)
					{
						UpdateCachedPointsData();
					}
				}

				// Check dummy data for series with empty or unsupported datasource
				IGraphItem item = this;
				while (item.Parent != null)
					item = item.Parent;

				SharpGraphPropertyHolder holder = item as SharpGraphPropertyHolder;
				// At design time an empty result is replaced by sample data, so the designer
				// always shows a chart. At run time an empty array is returned instead.
				if (holder != null && holder.IsDesignTime)
				{
					if (this.cachedData == null || this.cachedData.Length == 0)
						return this.DummyData;
				}

				return this.cachedData;
			}
		}

		private bool NeedsWorkingData(ChartType chartType)
		{
			if (chartType == ChartType.Kagi ||
				chartType == ChartType.Kagi3D ||
				chartType == ChartType.ThreeLineBreak ||
				chartType == ChartType.ThreeLineBreak ||
				chartType == ChartType.ThreeLineBreak3D ||
				chartType == ChartType.Renko ||
				chartType == ChartType.Renko3D ||
				chartType == ChartType.Kagi ||
				chartType == ChartType.Kagi3D ||
				chartType == ChartType.PointAndFigure)
			{
				return true;
			}

			return false;
		}

		private const int DummyDataCount = 10;
		private const int DummySeriesCount = 4;
		private const double DummyValueMin = 10;
		private const double DummyValueMax = 100;
		private const double FinancialDummyValueMin = 50;
		private const double FinancialDummyValueMax = 70;
		/// <summary>
		/// The fixed seed makes the sample values repeat from one process start to the next. The
		/// generator is static and shared, so the values drawn depend on how many series generated
		/// data before.
		/// </summary>
		private static Random random = new Random(32784748);

		private PointData[] DummyData
		{
			get
			{
				if (dummyData == null)
				{
					if (NeedsWorkingData(_type))
					{
						dummyData = CreateWorkingDummyData(ChartConfig);
					}
					else
					{
						dummyData = new PointData[DummyDataCount];
						int i = 0;
						while (i < DummyDataCount)
						{
							object[] dummy = new object[DummySeriesCount];
							for (int j = 0; j < DummySeriesCount; j++)
							{
								dummy[j] = GetDefaultPoint();
							}
							object xvalue = null;
							if (!ChartConfig.IsCategorical)
							{
								xvalue = GetDefaultPoint();
							}
							dummyData[i] = new PointData(xvalue, dummy);
							i++;
						}
					}
				}
				return dummyData;
			}
		}

		private PointData[] CreateWorkingDummyData(ChartTypeConfig config)
		{
			// Financial sample data always uses its own fixed seed, so each financial series gets
			// identical shapes.
			System.Random r = new System.Random(1735);
			PointData[] data = new PointData[15];
			for (int i = 0; i < data.Length; ++i)
			{
				// create list of values
				double[] y = new double[4];

				for (int j = 0; j < y.Length; ++j)
				{
					// Each value is a whole number in [50, 69], because 20 times [0, 1) is
					// truncated before being added to the minimum.
					double value = FinancialDummyValueMin + (int)(20 * r.NextDouble());
					y[j] = value;
				}

				// After sorting, y[0] is low and y[3] is high. When the random draw exceeds 50 the
				// middle pair is swapped, which makes a roughly even mix of rising and falling
				// bodies. yindices then emits them as low, high, open, close.
				Array.Sort(y);

				if (r.Next(100) > FinancialDummyValueMin)
				{
					double tmp = y[1];
					y[1] = y[2];
					y[2] = tmp;
				}

				int[] yindices = new int[] { 0, 3, 1, 2 };

				// If RequiredSeriesCount is more than 4, yindices goes out of range, and only the
				// first RequiredSeriesCount values are used.
				object[] dummy = new object[config.RequiredSeriesCount];
				for (int j = 0; j < dummy.Length; j++)
				{
					dummy[j] = y[yindices[j]];
				}

				// create points
				data[i] = new PointData(i, dummy);
			}

			return data;
		}

		private static double GetDefaultPoint()
		{
			// The range is 10 plus a whole number in [0, 89], so values fall between 10 and 99.
			return DummyValueMin + (int)((90d) * random.NextDouble());
		}

		private void RefreshCachedPointsData()
		{
			// We need to get new bound data and update points.
			IGraphItem item = this;
			while (item != null && item.Parent != null)
			{
				item = item.Parent;
			}

			SharpGraphPropertyHolder holder = item as SharpGraphPropertyHolder;
			object dataSource = holder == null ? null : holder.Control.DataSource;
			cachedData = BindingUtil.GetPoints(this, dataSource);

			if (cachedData == null)
			{
				this.cachedData = new PointData[0];
			}

			// The cache is marked current with the bind generation, so BoundData's next comparison
			// sees no newer bind.
			this._cachedDataGeneration = this._bindDataGeneration;
		}

		private void UpdateCachedPointsData()
		{
			// We need to get current points collection and update working data.
			int count = this._points.Count;
			PointData[] data = new PointData[count];
			for (int i = 0; i < count; ++i)
			{
				DataPoint point = this._points[i];
				object[] yValues = new object[point.YValues.innerData.Length];

				for (int j = 0; j < point.YValues.innerData.Length; ++j)
				{
					if (point.YValues.IsDateTime(j))
					{
						// Date Y values stored as OLE automation doubles are turned back into
						// DateTime, so that the cache keeps their date kind.
						yValues[j] = DateTime.FromOADate(point.YValues.innerData[j]);
					}
					else
					{
						yValues[j] = point.YValues.innerData[j];
					}
				}

				PointData p = new PointData(point.XValue, yValues);
				p.IsEmpty = point.IsEmpty;
				data[i] = p;
			}

			this.cachedData = data;
			this._cachedDataGeneration = this._pointsGeneration;
		}

		internal static DataPointsCollection CreatePointsFromData(PointData[] pdata)
		{
			DataPointsCollection points = new DataPointsCollection();
			for (int i = 0; i < pdata.Length; i++)
			{
				PointData pd = pdata[i];
				int len = pd.YValues.Length;
				double[] values = new double[len];
				bool[] isDateArray = new bool[len];
				bool pointIsEmpty = false;
				for (int j = 0; j < len; j++)
				{
					object val = pd.YValues[j];
					// The first null Y value marks the whole point empty and stops reading. The
					// values after it are left as 0 and are not flagged as dates.
					if (val == null)
					{
						pointIsEmpty = true;
						break;
					}
					values[j] = ToNumericValue(val);
					isDateArray[j] = typeof(DateTime).IsAssignableFrom(pd.YValues[j].GetType());
				}
				DataPoint point = new DataPoint(pd.XValue, new DoubleArray(values, isDateArray), pointIsEmpty);
				points.Add(point);
			}
			return points;
		}

		/// <summary>
		/// Conversion order: null becomes 0. A string is tried as an invariant-culture number and
		/// then as an invariant date (as an OLE date). After that, any value's ToString is tried
		/// with the current culture. Unparseable input becomes 0 and never throws.
		/// </summary>
		internal static double ToNumericValue(object o)
		{
			if (o == null)
			{
				return 0;
			}

			string s = o.ToString();
			double value;
			DateTime vdt;
			if (o is string)
			{
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					return value;
				}
				if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out vdt))
				{
					return vdt.ToOADate();
				}
			}

			if (double.TryParse(s, out value))
			{
				return value;
			}
			if (DateTime.TryParse(s, out vdt))
			{
				return vdt.ToOADate();
			}
			return 0;
		}

		private PointData[] dummyData = null;
		#endregion // datawork

		internal IValueProvider CreateXValues()
		{
			return new XValueSource(this);
		}

		internal IAxisValues[] CreateYValues()
		{
			int len = 0;
			PointData[] data = this.BoundData;
			for (int i = 0; i < data.Length; i++)
			{
				len = Math.Max(len, data[i].YValues.Length);
			}
			// Slot 0 always holds the X values. Slots 1..len hold the Y columns, where len is the
			// widest YValues among the bound points. For example, points with 1 and 3 Y values
			// give 4 slots.
			IAxisValues[] ret = new IAxisValues[len + 1];
			ret[0] = new XValueSeries(this);
			for (int i = 0; i < len; i++)
			{
				ret[i + 1] = new YValueSeries(this, i);
			}

			return ret;
		}

		private LabelInfo GetTooltip(int index)
		{
			LabelInfo result = (LabelInfo)this.Properties[GetPropertyKey(CustomPropertyType.Tooltip)];
			if (index < this.Points.Count)
			{
				LabelInfo pointTooltip = (LabelInfo)this.Points[index].Properties[GetPropertyKey(CustomPropertyType.Tooltip)];
				if (pointTooltip != null)
				{
					result = pointTooltip;
				}
			}
			return result;
		}

		internal static string GetPropertyKey(CustomPropertyType type)
		{
			return ChartTypeRegistry.GetPropertyName(type);
		}

		internal static void InitializeProperties(ChartType type, ColorPalette palette, CustomProperties properties, bool isPoint)
		{
			properties.RemoveNullProperties();
			ChartTypeConfig config = ChartTypeRegistry.GetChartTypeConfig(type);
			KeyValuePair[] propertyTypes = config.PropertiesTypes;
			for (int i = 0; i < propertyTypes.Length; i++)
			{
				KeyValuePair pair = propertyTypes[i];
				if (isPoint && !pair.IsPointOverridable)
				{
					continue;
				}
				properties.AddProperty(pair.Key, (System.Type)pair.Value, pair.Validator);
			}
			ApplyColorPalette(palette, properties, config, isPoint);
		}

		private static void ApplyColorPalette(ColorPalette palette, CustomProperties properties, ChartTypeConfig config, bool isPoint)
		{
			if (palette == ColorPalette.None && !isPoint)
			{
				IGraphItem item = properties;
				while (item.Parent != null)
				{
					item = item.Parent;
				}
				SharpGraphPropertyHolder holder = item as SharpGraphPropertyHolder;
				if (holder == null)
				{
					return;
				}
				palette = holder.ColorPalette;
			}

			if (palette == ColorPalette.None)
			{
				properties.Colorer = null;
				properties.PaletteHandler = null;
				return;
			}

			properties.Colorer = PaletteManager.GetColorer(palette);
			properties.PaletteHandler = config.ColorPaletteHandler;
		}

		internal ChartLayer CreateRenderer(ISharpGraph graph, int index, GrapeCity.QuaveRen.Chart.Graphics.Line line)
		{
			ChartTypeConfig config = ChartTypeRegistry.GetChartTypeConfig(this._type);
			if (config == null)
				throw new NotImplementedException(StringTable.GetString(36530) + this._type.ToString());

			// The XOR is true exactly when the axis's categorical flag disagrees with the type's.
			// This also requires AxisX to be non-null.
			if ((this.AxisX.AxisType == AxisType.Categorical) ^ config.IsCategorical)
			{
				throw new InvalidOperationException("Invalid axis type for the given chart type " + (config.IsCategorical ? AxisType.Categorical.ToString() : AxisType.Numerical.ToString()));
			}

			float zOrder = this.ZOrder;
			ChartLayer layer = new ChartLayer(
				(AxisBase2)this.AxisX.Draw(index),
				(AxisBase2)this.AxisY.Draw(index),
				zOrder,
				new ChartExtensions.ChartFormatProvider(base.RootItem as SharpGraphPropertyHolder),
				line);
			if (config.CoreRendererType != null)
			{
				ConstructorInfo ctorInfo = config.CoreRendererType.GetConstructor(new System.Type[] { typeof(ChartLayer) });
				layer.IndexMap = (LegendRendererBase)ctorInfo.Invoke(new object[] { layer });
			}
			else
			{
				layer.IndexMap = null;
				throw new NotImplementedException(StringTable.GetString(36530) + this._type.ToString());
			}

			if (layer.IndexMap is IScalable && HasProperty(this.Properties, CustomPropertyType.Gap))
			{
				((IScalable)layer.IndexMap).Scale = Convert.ToSingle(this.Properties[GetPropertyKey(CustomPropertyType.Gap)]);
			}

			return layer;
		}

		internal DataSeries BuildRenderCache(int index, int colorIndex, ChartLayer layer)
		{
			// The cached render series is reused when nothing is dirty and the index is 0 or
			// matches the last build. Any other index forces a rebuild even if the series is
			// clean.
			if (!((IGraphItem)this).IsDirty && (index == 0 || index == this._renderIndex))
			{
				return this._dataSeries;
			}

			ChartTypeConfig config = ChartTypeRegistry.GetChartTypeConfig(this._type);
			if (config == null)
				throw new InvalidOperationException("Can not get ChartTypeConfig for chart type " + this._type.ToString() + StringTable.GetString(36589));

			this._dataSeries = new DataSeries();
			this.PrepareLabelFormats(this._dataSeries);

			CustomProperties effectiveProperties;
			this._dataSeries.Style = CreateStyle(this.Type, this.Properties, colorIndex, out effectiveProperties);
			this._dataSeries.Key = this.Name;
			this._dataSeries.Caption = this.LegendText;
			this._dataSeries.Visible = this._displayInLegend;

			switch (this.LegendItemsMode)
			{
				case LegendMode.Series:
					this._dataSeries.IsSelected = false;
					break;
				case LegendMode.Points:
					this._dataSeries.IsSelected = true;
					break;
				default:
					this._dataSeries.IsSelected = NeedLegendMarker(this.Type);
					break;
			}

			if (HasProperty(effectiveProperties, CustomPropertyType.Marker))
			{
				Marker marker = effectiveProperties[GetPropertyKey(CustomPropertyType.Marker)] as Marker;
				this._dataSeries.Marker = (LegendMarker)marker.Draw(index);
			}

			this._dataSeries.Presentation.ItemProvider = new MarkerItemProvider(this, this._dataSeries.Style, this._dataSeries.Marker);
			this._dataSeries.Labels = this.CreateXValues();

			IAxisValues[] values = this.CreateYValues();
			// XY types start at slot 0, so X counts as a value series; other types skip X.
			// RequiredSeriesCount is enforced exactly: extra columns are dropped and missing ones
			// are padded with NullSeries.
			int valueIndex = config.IsXY ? 0 : 1;
			int count = 0;
			while (valueIndex < values.Length)
			{
				this._dataSeries.Points.Add(new SeriesView(values[valueIndex++]));
				if (++count >= config.RequiredSeriesCount)
				{
					break;
				}
			}
			while (count++ < config.RequiredSeriesCount)
			{
				this._dataSeries.Points.Add(new SeriesView(NullSeries.Instance));
			}

			this.CreateFinancialSeries(this._dataSeries, config);
			((IGraphItem)this).IsDirty = false;
			this._renderIndex = index;

			if (this.NeedMouseHandling())
			{
				this._dataSeries.MouseHandler = this;
			}

			return this._dataSeries;
		}

		private void CreateFinancialSeries(DataSeries series, ChartTypeConfig config)
		{
			bool isFinancial = this._type == ChartType.Kagi ||
				this._type == ChartType.Kagi3D ||
				this._type == ChartType.ThreeLineBreak ||
				this._type == ChartType.ThreeLineBreak3D ||
				this._type == ChartType.Renko ||
				this._type == ChartType.Renko3D ||
				this._type == ChartType.PointAndFigure;
			if (!isFinancial)
			{
				return;
			}

			IAxisValues values = series.Points[0];
			IAxisValues reversalValues = null;
			ChartSeriesBase financial;
			switch (this._type)
			{
				case ChartType.ThreeLineBreak:
				case ChartType.ThreeLineBreak3D:
					PlotAreaStyle plotStyle = series.Style as PlotAreaStyle;
					// A three-line-break series without a PlotAreaStyle falls back to 3 layers.
					financial = new ThreeLineBreakSeries(plotStyle != null ? plotStyle.Layers : 3, series.Labels, values);
					break;
				case ChartType.Kagi:
				case ChartType.Kagi3D:
					financial = new KagiSeries(series.Style as ReversalStyle, series.Labels, values);
					break;
				case ChartType.Renko:
				case ChartType.Renko3D:
					financial = new RenkoSeries(series.Style as WallStyle, series.Labels, values);
					break;
				case ChartType.PointAndFigure:
					financial = new PointAndFigureSeries(series.Style as GridLineStyle, series.Labels, series.Points[1], values);
					reversalValues = (financial as PointAndFigureSeries).MaxValues;
					break;
				default:
					financial = null;
					break;
			}

			// The financial series replaces the raw value views. Point-and-figure puts its
			// reversal values first, and every financial type then adds start values and end
			// values, in that order.
			series.Points.Clear();
			// Labels are replaced with the financial series' X values only when they are not
			// already a ChartSeriesBase.
			if (!(series.Labels is ChartSeriesBase))
			{
				series.Labels = financial.Provider;
			}
			if (reversalValues != null)
			{
				series.Points.Add(new SeriesView(reversalValues));
			}
			series.Points.Add(new SeriesView(financial.Values));
			series.Points.Add(new SeriesView(financial.Categories));
		}

		private void PrepareLabelFormats(DataSeries series)
		{
			LabelFormatter formatter = new LabelFormatter();
			SeriesCollection collection = ((IGraphItem)this).Parent as SeriesCollection;
			object dataSource = (((IGraphItem)collection).Parent as SharpGraphPropertyHolder).Control.DataSource;

			Marker marker = this.Properties[GetPropertyKey(CustomPropertyType.Marker)] as Marker;
			if (marker != null && marker.Label != null)
			{
				if (marker.Label.Format != null && marker.Label.Format.Length > 0)
				{
					marker.Label.InternalFormat = formatter.FormatLabelText(marker.Label.Format, dataSource, collection);
				}
				else
				{
					marker.Label.InternalFormat = null;
				}
			}

			LabelInfo tooltip = this.Properties[GetPropertyKey(CustomPropertyType.Tooltip)] as LabelInfo;
			if (tooltip != null)
			{
				if (tooltip.Format != null && tooltip.Format.Length > 0)
				{
					tooltip.InternalFormat = formatter.FormatLabelText(tooltip.Format, dataSource, collection);
				}
				else
				{
					tooltip.InternalFormat = null;
				}
			}

			series.PointArray = formatter.GetGroups();
		}

		private static bool HasProperty(CustomProperties properties, CustomPropertyType type)
		{
			return HasPropertyValue(properties, ChartTypeRegistry.GetPropertyName(type));
		}

		private static bool HasPropertyValue(CustomProperties properties, string name)
		{
			if (!properties.ContainsProperty(name))
			{
				return false;
			}
			object value = properties[name];
			if (value is string)
			{
				// A string value equal to that table entry counts as no value, in the same way as
				// null.
				return (string)value != StringTable.GetString(36354);
			}
			return value != null;
		}

		private static ElementStyle CreateStyle(ChartType type, CustomProperties properties, int colorIndex, out CustomProperties effectiveProperties)
		{
			ChartTypeConfig config = ChartTypeRegistry.GetChartTypeConfig(type);
			ElementStyle style;
			if (config.CoreStyleType == null)
			{
				style = new BorderStyle2();
			}
			else
			{
				style = (ElementStyle)config.CoreStyleType.GetConstructor(new System.Type[0]).Invoke(new object[0]);
			}
			return ApplyStyleProperties(type, style, properties, colorIndex, out effectiveProperties);
		}

		private static ElementStyle ApplyStyleProperties(ChartType type, ElementStyle style, CustomProperties properties, int colorIndex, out CustomProperties effectiveProperties)
		{
			// Palette colours are applied to a clone, so the series' own properties keep their
			// unpalette values. The clone is returned as effectiveProperties for the marker
			// lookup.
			CustomProperties e = (CustomProperties)properties.Clone();
			effectiveProperties = e;

			if (e.PaletteHandler != null)
			{
				Color color;
				if (e.Colorer != null)
				{
					color = e.Colorer.GetNextColor(colorIndex);
				}
				else
				{
					color = Color.Transparent;
				}
				e.PaletteHandler.ApplyColor(e, color);
			}

			BorderStyle2 borderStyle = style as BorderStyle2;
			if (borderStyle != null && !(style is ShadowStyle))
			{
				if (HasProperty(e, CustomPropertyType.Backdrop))
				{
					borderStyle.Fill = new BackdropElement(e[GetPropertyKey(CustomPropertyType.Backdrop)] as Backdrop);
				}
				if (HasProperty(e, CustomPropertyType.LineJoin))
				{
					borderStyle.Join = (LineJoin)e[GetPropertyKey(CustomPropertyType.LineJoin)];
				}
				// For border-style types, Line wins over BorderLine when both have values.
				if (HasProperty(e, CustomPropertyType.Line))
				{
					borderStyle.BorderLine = e[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}
				else if (HasProperty(e, CustomPropertyType.BorderLine))
				{
					borderStyle.BorderLine = e[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}
			}

			ShadowStyle shadowStyle = style as ShadowStyle;
			if (shadowStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.Backdrop))
				{
					shadowStyle.Fill = new BackdropElement(e[GetPropertyKey(CustomPropertyType.Backdrop)] as Backdrop);
				}
				if (HasProperty(e, CustomPropertyType.LineBackdrop))
				{
					shadowStyle.ShadowFill = new BackdropElement(e[GetPropertyKey(CustomPropertyType.LineBackdrop)] as Backdrop);
				}
				if (HasProperty(e, CustomPropertyType.BorderLine))
				{
					shadowStyle.BorderLine = e[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.Thickness))
				{
					shadowStyle.Width = (float)e[GetPropertyKey(CustomPropertyType.Thickness)];
				}
				if (HasProperty(e, CustomPropertyType.Width))
				{
					shadowStyle.Blur = (float)e[GetPropertyKey(CustomPropertyType.Width)];
				}
			}

			BarSeriesStyle barStyle = style as BarSeriesStyle;
			if (barStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.PointBarDepth))
				{
					barStyle.MaxWidth = (float)e[GetPropertyKey(CustomPropertyType.PointBarDepth)];
				}
				if (HasProperty(e, CustomPropertyType.BarType))
				{
					barStyle.Style = (BarStyle)(int)e[GetPropertyKey(CustomPropertyType.BarType)];
				}
				if (HasProperty(e, CustomPropertyType.BarTopPercent))
				{
					barStyle.Overlap = (int)(float)e[GetPropertyKey(CustomPropertyType.BarTopPercent)];
				}
				if (HasProperty(e, CustomPropertyType.VertexNumber))
				{
					barStyle.GapWidth = (int)e[GetPropertyKey(CustomPropertyType.VertexNumber)];
				}
				if (HasProperty(e, CustomPropertyType.RotationAngle))
				{
					barStyle.Angle = (float)e[GetPropertyKey(CustomPropertyType.RotationAngle)];
				}
			}

			ErrorBarStyle errorBarStyle = style as ErrorBarStyle;
			if (errorBarStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.BodyDownswingBackdrop))
				{
					errorBarStyle.Cap = new BackdropElement(e[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop);
				}
				if (HasProperty(e, CustomPropertyType.BodyUpswingBackdrop))
				{
					errorBarStyle.Fill = new BackdropElement(e[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop);
				}
				if (HasProperty(e, CustomPropertyType.WickLine))
				{
					errorBarStyle.StartLine = e[GetPropertyKey(CustomPropertyType.WickLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.BorderLine))
				{
					errorBarStyle.EndLine = e[GetPropertyKey(CustomPropertyType.BorderLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.BodyWidth))
				{
					errorBarStyle.Length = (float)e[GetPropertyKey(CustomPropertyType.BodyWidth)];
				}
			}

			LeaderLineStyle leaderStyle = style as LeaderLineStyle;
			if (leaderStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.CloseLine))
				{
					leaderStyle.MidLine = e[GetPropertyKey(CustomPropertyType.CloseLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.OpenLine))
				{
					leaderStyle.TrailLine = e[GetPropertyKey(CustomPropertyType.OpenLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.HiLoLine))
				{
					leaderStyle.LeadLine = e[GetPropertyKey(CustomPropertyType.HiLoLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.TickLen))
				{
					leaderStyle.Spacing = (float)e[GetPropertyKey(CustomPropertyType.TickLen)];
				}
			}

			ReversalStyle reversalStyle = style as ReversalStyle;
			if (reversalStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.UpswingLine))
				{
					reversalStyle.MainLine = e[GetPropertyKey(CustomPropertyType.UpswingLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.DownswingLine))
				{
					reversalStyle.SecondaryLine = e[GetPropertyKey(CustomPropertyType.DownswingLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.ReversalAmount))
				{
					// A trailing marker from the string table selects a percent amount, with '%'
					// stripped before parsing. Anything else is parsed as an absolute amount. An
					// unparsable string throws FormatException here.
					string amount = e[GetPropertyKey(CustomPropertyType.ReversalAmount)].ToString().Trim();
					if (amount.EndsWith(StringTable.GetString(36363)))
					{
						reversalStyle.AmountType = ReversalStyle.ReversalAmountType.Percentage;
						reversalStyle.Amount = Convert.ToSingle(amount.TrimEnd(new char[] { '%' }));
					}
					else
					{
						reversalStyle.AmountType = ReversalStyle.ReversalAmountType.Absolute;
						reversalStyle.Amount = Convert.ToSingle(amount);
					}
				}
			}

			ReversalBackdropStyle reversalBackdrop = style as ReversalBackdropStyle;
			if (reversalBackdrop != null)
			{
				if (HasProperty(e, CustomPropertyType.Width))
				{
					reversalBackdrop.Depth = (float)e[GetPropertyKey(CustomPropertyType.Width)];
				}
				if (HasProperty(e, CustomPropertyType.BodyUpswingBackdrop))
				{
					reversalBackdrop.FrontBackdrop = e[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}
				if (HasProperty(e, CustomPropertyType.BodyDownswingBackdrop))
				{
					reversalBackdrop.SideBackdrop = e[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
			}

			WallStyle wallStyle = style as WallStyle;
			if (wallStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.BoxSize))
				{
					wallStyle.Thickness = Convert.ToSingle(e[GetPropertyKey(CustomPropertyType.BoxSize)]);
				}
				if (HasProperty(e, CustomPropertyType.Line))
				{
					wallStyle.BaseLine = e[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.BodyUpswingBackdrop))
				{
					wallStyle.WallBackdrop = e[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}
				if (HasProperty(e, CustomPropertyType.BodyDownswingBackdrop))
				{
					wallStyle.FloorBackdrop = e[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
			}

			GridLineStyle gridStyle = style as GridLineStyle;
			if (gridStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.BoxSize))
				{
					gridStyle.Interval = Convert.ToSingle(e[GetPropertyKey(CustomPropertyType.BoxSize)]);
				}
				if (HasProperty(e, CustomPropertyType.ReversalAmount))
				{
					gridStyle.Divisions = Convert.ToInt32(e[GetPropertyKey(CustomPropertyType.ReversalAmount)]);
				}
				if (HasProperty(e, CustomPropertyType.UpswingLine))
				{
					gridStyle.MajorLine = e[GetPropertyKey(CustomPropertyType.UpswingLine)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.DownswingLine))
				{
					gridStyle.MinorLine = e[GetPropertyKey(CustomPropertyType.DownswingLine)] as Line;
				}
			}

			PlotAreaStyle plotStyle = style as PlotAreaStyle;
			if (plotStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.NewLineBreak))
				{
					plotStyle.Layers = Convert.ToInt32(e[GetPropertyKey(CustomPropertyType.NewLineBreak)]);
				}
				if (HasProperty(e, CustomPropertyType.Line))
				{
					plotStyle.Border = e[GetPropertyKey(CustomPropertyType.Line)] as Line;
				}
				if (HasProperty(e, CustomPropertyType.BodyUpswingBackdrop))
				{
					plotStyle.Backdrop = e[GetPropertyKey(CustomPropertyType.BodyUpswingBackdrop)] as Backdrop;
				}
				else
				{
					plotStyle.Backdrop = new Backdrop(Color.RoyalBlue);
				}
				if (HasProperty(e, CustomPropertyType.BodyDownswingBackdrop))
				{
					plotStyle.AlternateBackdrop = e[GetPropertyKey(CustomPropertyType.BodyDownswingBackdrop)] as Backdrop;
				}
				else
				{
					plotStyle.AlternateBackdrop = new Backdrop(Color.LightCoral);
				}
			}

			PieSliceStyle pieStyle = style as PieSliceStyle;
			if (pieStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.ExplodeFactor))
				{
					pieStyle.Opacity = (float)e[GetPropertyKey(CustomPropertyType.ExplodeFactor)];
				}
				if (HasProperty(e, CustomPropertyType.Clockwise))
				{
					pieStyle.Exploded = Convert.ToBoolean(e[GetPropertyKey(CustomPropertyType.Clockwise)]);
				}
				if (HasProperty(e, CustomPropertyType.OutsideLabels))
				{
					pieStyle.Outlined = (bool)e[GetPropertyKey(CustomPropertyType.OutsideLabels)];
				}
				if (HasProperty(e, CustomPropertyType.HoleSize))
				{
					pieStyle.Alpha = (float)e[GetPropertyKey(CustomPropertyType.HoleSize)];
				}
				if (HasProperty(e, CustomPropertyType.StartAngle))
				{
					// Angles are stored in degrees and converted to radians, so 90 becomes about
					// 1.571.
					pieStyle.StartAngle = (float)(Math.PI * (float)e[GetPropertyKey(CustomPropertyType.StartAngle)] / 180d);
				}
				if (HasProperty(e, CustomPropertyType.Radius))
				{
					pieStyle.Explosion = (float)e[GetPropertyKey(CustomPropertyType.Radius)];
				}
			}

			MarkerStyle2 markerStyle = style as MarkerStyle2;
			if (markerStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.Shape))
				{
					markerStyle.Shape = (LegendMarker.MarkerType)(MarkerStyle)e[GetPropertyKey(CustomPropertyType.Shape)];
				}
				if (HasProperty(e, CustomPropertyType.MaxSizeFactor))
				{
					markerStyle.Size = (float)e[GetPropertyKey(CustomPropertyType.MaxSizeFactor)];
				}
				if (HasProperty(e, CustomPropertyType.MinValue))
				{
					markerStyle.YValue = (double)e[GetPropertyKey(CustomPropertyType.MinValue)];
				}
				if (HasProperty(e, CustomPropertyType.MaxValue))
				{
					markerStyle.XValue = (double)e[GetPropertyKey(CustomPropertyType.MaxValue)];
				}
			}

			FunnelSeriesStyle funnelStyle = style as FunnelSeriesStyle;
			if (funnelStyle != null)
			{
				if (HasProperty(e, CustomPropertyType.OutsideLabels))
				{
					funnelStyle.ShowLabels = (bool)e[GetPropertyKey(CustomPropertyType.OutsideLabels)];
				}
				if (HasProperty(e, CustomPropertyType.MinPointHeight))
				{
					funnelStyle.TopWidth = (float)e[GetPropertyKey(CustomPropertyType.MinPointHeight)];
				}
				if (HasProperty(e, CustomPropertyType.PointGapPct))
				{
					funnelStyle.BottomWidth = (float)e[GetPropertyKey(CustomPropertyType.PointGapPct)];
				}
				if (HasProperty(e, CustomPropertyType.BaseStyle))
				{
					funnelStyle.BaseKind = (BaseStyle)(int)e[GetPropertyKey(CustomPropertyType.BaseStyle)];
				}
				if (HasProperty(e, CustomPropertyType.OutsideLabelsPlacement))
				{
					funnelStyle.LabelPlacement = (LabelsPlacement)(int)e[GetPropertyKey(CustomPropertyType.OutsideLabelsPlacement)];
				}
				if (HasProperty(e, CustomPropertyType.FunnelStyle))
				{
					funnelStyle.Form = (FunnelStyle)(int)e[GetPropertyKey(CustomPropertyType.FunnelStyle)];
				}
				if (HasProperty(e, CustomPropertyType.NeckHeight))
				{
					funnelStyle.Padding = (float)e[GetPropertyKey(CustomPropertyType.NeckHeight)];
				}
				if (HasProperty(e, CustomPropertyType.NeckWidth))
				{
					funnelStyle.Gap = (float)e[GetPropertyKey(CustomPropertyType.NeckWidth)];
				}
				if (HasProperty(e, CustomPropertyType.RotationAngle))
				{
					funnelStyle.Rotation = (float)(Math.PI * (float)e[GetPropertyKey(CustomPropertyType.RotationAngle)] / 180d);
				}
				if (HasProperty(e, CustomPropertyType.CalloutLine))
				{
					funnelStyle.SeparatorLine = e[GetPropertyKey(CustomPropertyType.CalloutLine)] as Line;
				}
			}

			ShapeStyle2 shapeStyle = style as ShapeStyle2;
			if (shapeStyle != null && HasProperty(e, CustomPropertyType.Tension))
			{
				shapeStyle.BubbleScale = (float)e[GetPropertyKey(CustomPropertyType.Tension)];
			}

			SoftShadowStyle softShadow = style as SoftShadowStyle;
			if (softShadow != null && HasProperty(e, CustomPropertyType.Tension))
			{
				softShadow.Softness = (float)e[GetPropertyKey(CustomPropertyType.Tension)];
			}

			// The source items are marked clean only for descriptors that are present in the
			// clone, and the property set itself last of all, so edits made after this call mark
			// them dirty again.
			foreach (PropertyDescriptor descriptor in properties.Descriptors)
			{
				if (e.ContainsProperty(descriptor.Name))
				{
					IGraphItem item = properties[descriptor.Name] as IGraphItem;
					if (item != null)
					{
						item.IsDirty = false;
					}
				}
			}
			((IGraphItem)properties).IsDirty = false;

			return style;
		}

        internal void ResetValueMembers()
        {
            // The X member is cleared without the setter, so no validation runs for it; its
            // rebind and notification are raised here. The Y setter then handles Y.
            string oldValueX = this._valueMemberX;
            this._valueMemberX = null;
            if (oldValueX != null)
            {
                NotifyOnAnyPropertyChange(null);
                UpdateBindGeneration(!IsValueMemberYEmpty(oldValueX));
                UpdateParentSeriesCollectionData();
                OnValueChanged("ValueMemberX", oldValueX, null);
            }
            this.ValueMembersY = null;
        }
	#endregion // internal

	#region Helper Methods

        private static bool NeedLegendMarker(ChartType type)
		{
			return (type == ChartType.Doughnut ||
				type == ChartType.Doughnut3D ||
				type == ChartType.Funnel ||
				type == ChartType.Funnel3D ||
				type == ChartType.Pyramid ||
				type == ChartType.Pyramid3D);
		} 		
	#endregion

	#region Nested types

		private class XValueSeries : IAxisValues
		{
			int IAxisValues.FirstIndex => 0;
			int IAxisValues.LastIndex => Count;
			bool IAxisValues.IsSorted => IsDateTimeX;
			private Series series;

			private XValueSeries()
			{
			}

			public XValueSeries(Series series)
			{
				this.series = series;
			}

			public int CachedDataGeneration
			{
				get
				{
					int count = this.Count;
					return this.series._cachedDataGeneration;
				}
			}

			public int Count
			{
				get
				{
					return this.series.BoundData.Length;
				}
			}

			public double this[int index]
			{
				get
				{
					return Series.ToNumericValue(this.series.BoundData[index].XValue);
				}
			}

			public bool IsVisible(int index)
			{
				if (index < 0 || index >= this.series.BoundData.Length)
				{
					return true;
				}

				bool valid = true;
				try
				{
					Series.ToNumericValue(this.series.BoundData[index].XValue);
				}
				catch
				{
					valid = false;
				}

				// Despite the name, this returns the point's IsEmpty flag for valid indices and
				// true out of range. ToNumericValue never throws, so the catch does not change the
				// result.
				if (valid)
				{
					return this.series.BoundData[index].IsEmpty;
				}
				return true;
			}

			public bool IsSelected(int index)
			{
				return this.IsVisible(index) || this.series.BoundData[index].XValue == null;
			}

			public bool IsDateTimeX
			{
				get
				{
					PointData[] data = this.series.BoundData;
					if (data == null || this.series.BoundData.Length == 0 || this.series.BoundData[0].XValue == null)
					{
						return false;
					}
					return typeof(DateTime).IsAssignableFrom(this.series.BoundData[0].XValue.GetType());
				}
			}
		}

		private class XValueSource : IValueProvider
		{
			private Series series;

			private XValueSource()
			{
			}

			public XValueSource(Series series)
			{
				this.series = series;
			}

			public object GetValue(int index)
			{
				if (index >= 0 && index < this.series.BoundData.Length)
				{
					return this.series.BoundData[index].XValue;
				}
				return null;
			}
		}

		private class YValueSeries : IAxisValues
		{
			int IAxisValues.FirstIndex => 0;
			int IAxisValues.LastIndex => Count;
			bool IAxisValues.IsSorted => IsDateTimeY;
			private Series series;
			private int valueIndex;

			private YValueSeries()
			{
			}

			public YValueSeries(Series series, int valueIndex)
			{
				this.series = series;
				this.valueIndex = valueIndex;
			}

			public int CachedDataGeneration
			{
				get
				{
					int count = this.Count;
					return this.series._cachedDataGeneration;
				}
			}

			public int Count
			{
				get
				{
					return this.series.BoundData.Length;
				}
			}

			public double this[int index]
			{
				get
				{
					return Series.ToNumericValue(this.series.BoundData[index].YValues[this.valueIndex]);
				}
			}

			public bool IsVisible(int index)
			{
				if (index >= 0 && index < this.series.BoundData.Length)
				{
					return this.series.BoundData[index].IsEmpty;
				}
				return true;
			}

			public bool IsSelected(int index)
			{
				if (this.IsVisible(index))
				{
					return true;
				}
				if (this.series.BoundData[index].YValues.Length > this.valueIndex)
				{
					return this.series.BoundData[index].YValues[this.valueIndex] == null;
				}
				return true;
			}

			public bool IsDateTimeY
			{
				get
				{
					PointData[] data = this.series.BoundData;
					if (data == null || data.Length == 0 || data[0].YValues.Length <= this.valueIndex || data[0].YValues[this.valueIndex] == null)
					{
						return false;
					}
					return typeof(DateTime).IsAssignableFrom(data[0].YValues[this.valueIndex].GetType());
				}
			}
		}

		internal sealed class ChartTypeConverter : EnumConverter
		{
			public ChartTypeConverter(System.Type enumType)
				: base(enumType)
			{
			}

			/// <summary>
			/// Provides a set of standard values for the data type this validator is designed for.
			/// </summary>
			/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being invoked from.</param>
			/// <returns></returns>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return ConverterHelper.BuildStandardValuesCollection(context, this, base.GetStandardValues(context));
			}

			/// <summary>
			/// Determines if the object is a valid object of this validator type.
			/// </summary>
			/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being invoked from.</param>
			/// <param name="value">The object to test for validity.</param>
			/// <returns>True if value is a valid object.</returns>
			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				if (!base.IsValid(context, value))
				{
					return false;
				}

				ChartType newValue = (ChartType)value;

				object instance = context.Instance;
				if (instance is Series)
				{
					return IsValidChartType((Series)instance, newValue);
				}

				if (instance is Array)
				{
					Array instances = (Array)instance;
					foreach (object si in instances)
					{
						if (!IsValidChartType((Series)si, newValue))
						{
							return false;
						}
					}
				}

				return true;
			}

			private static bool IsValidChartType(Series series, ChartType newValue)
			{
				// A series without an X axis accepts any type. Otherwise the type's categorical
				// flag has to match the axis.
				if (series.AxisX == null)
					return true;

				bool isCategorical = ChartTypeRegistry.GetChartTypeConfig(newValue).IsCategorical;
				if (series.AxisX.AxisType == AxisType.Categorical)
				{
					return isCategorical;
				}
				return !isCategorical;
			}
		}

		internal sealed class DataMemberItem
		{
			private string _type;

			public DataMemberItem(string type)
			{
				this._type = type;
			}

			public override string ToString()
			{
				// Names containing a space are quoted, so a multi-word column still reads as one
				// item in the comma-delimited member list.
				if (this._type.IndexOf(' ') < 0)
					return this._type;
				return "\"" + this._type + "\"";
			}
		}

		[Browsable(false)]
		internal abstract class DataMemberConverterBase : TypeConverter
		{
			private bool _acceptsArrays;
			private DataMemberConverterBase()
			{
			}
			public DataMemberConverterBase(bool acceptsArrays)
			{
				this._acceptsArrays = acceptsArrays;
			}


			/// <summary>
			/// Gets a value indicating whether this converter supports standard values.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <returns>
			/// 	<c>true</c> if object supports standard values; otherwise, <c>false</c>.
			/// </returns>
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			/// <summary>
			/// Gets a value indicating whether this converter supports only a set of values and doesn't allow any text values.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <returns>
			/// 	<c>false</c> if object doesn't support standard text values; otherwise, <c>true</c>.
			/// </returns>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			/// <summary>
			/// Gets a list of standard values for the given context.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <returns>A list of standard values</returns>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				IGraphItem series = (IGraphItem)context.Instance;
				while (series.Parent != null)
				{
					series = series.Parent;
				}

				ArrayList dataMembers = BindingUtil.GetDataMembers(((SharpGraphPropertyHolder)series).Control.DataSource, this._acceptsArrays);
				ArrayList standardValues = new ArrayList();
				foreach (string dataMember in dataMembers)
				{
					standardValues.Add(new DataMemberItem(dataMember));
				}

				return new StandardValuesCollection(standardValues);
			}

			/// <summary>
			/// Determines whether this converter can convert from the specified source type.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <param name="sourceType">A source type to convert from.</param>
			/// <returns>True if conversion is possible; otherwise, false.</returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
			{
				if (sourceType == typeof(string) || sourceType == typeof(DataMemberItem))
				{
					return true;
				}

				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Converts the given value object to the specified type, using the culture information used when converting.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <param name="culture">A culture info used when converting.</param>
			/// <param name="value">Value object to convert.</param>
			/// <returns>An object representing the converted value object.</returns>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					return value;
				}
				else if (value is DataMemberItem)
				{
					return value.ToString();
				}

				return base.ConvertFrom(context, culture, value);
			}
		}

		[Browsable(false)]
		internal sealed class ValueMemberXConverter : DataMemberConverterBase
		{
			public ValueMemberXConverter() : base(false)
			{
			}
		}

		[Browsable(false)]
		internal sealed class ValueMembersYConverter : DataMemberConverterBase
		{
			public ValueMembersYConverter() : base(true)
			{
			}
		}

		[Browsable(false)]
		internal abstract class AxisReferenceConverterBase : GraphReferenceConverter
		{
			/// <summary>
			/// Gets the axis kind to find in parent chart area.
			/// </summary>
			protected abstract int AxisKind
			{
				get;
			}

			/// <summary>
			/// Look up all the available components.
			/// </summary>
			/// <param name="startSearchItem">The item to search from.</param>
			/// <returns></returns>
			protected override INamedComponent[] findAvailableComponents(IGraphItem startSearchItem)
			{
				IGraphItem i = startSearchItem;

				// The walk goes up to the owning series. If none exists, the null cast leads to a
				// NullReferenceException on the ChartArea access.
				while (!(i is Series) && i != null)
				{
					i = i.Parent;
				}

				Series series = (Series)i;
				if (series.ChartArea == null)
				{
					return new INamedComponent[0];
				}

				AxesCollection crosses = series.ChartArea.Axes;
				AxesCollection found = new AxesCollection(false);
				foreach (AxisBase axis in crosses)
				{
					// Axes are filtered by Direction against AxisKind: 1 for X and 2 for Y.
					if ((int)axis.Direction == AxisKind)
					{
						found.Add(axis);
					}
				}

				INamedComponent[] ret = new INamedComponent[found.Count];
				int j = 0;
				foreach (AxisBase axis in found)
				{
					ret[j++] = axis;
				}
				return ret;
			}
		}

		[Browsable(false)]
		internal sealed class AxisXConverter : AxisReferenceConverterBase
		{
			protected override int AxisKind
			{
				get
				{
					return 1;
				}
			}

			/// <summary>
			/// Provides a set of standard values for the data type this validator is designed for.
			/// </summary>
			/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being invoked from.</param>
			/// <returns></returns>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return ConverterHelper.BuildStandardValuesCollection(context, this, base.GetStandardValues(context));
			}

			/// <summary>
			/// Determines whether this converter can convert from the specified source type.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <param name="sourceType">A source type to convert from.</param>
			/// <returns>True if conversion is possible; otherwise, false.</returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
			{
				if (sourceType.IsSubclassOf(typeof(AxisBase)))
				{
					return true;
				}

				return base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Converts the given value object to the specified type, using the culture information used when converting.
			/// </summary>
			/// <param name="context">A formatter context that provides additional information about the environment this converter is being invoked from. Can be a null reference (Nothing in Visual Basic).</param>
			/// <param name="culture">A culture info used when converting.</param>
			/// <param name="value">Value object to convert.</param>
			/// <returns>An object representing the converted value object.</returns>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value == null || value is AxisBase)
				{
					return value;
				}

				return base.ConvertFrom (context, culture, value);
			}

			/// <summary>
			/// Determines if the object is a valid object of this validator type.
			/// </summary>
			/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being invoked from.</param>
			/// <param name="value">The object to test for validity.</param>
			/// <returns>True if value is a valid object.</returns>
			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				if (value == null)
				{
					return true;
				}
				if (!base.IsValid(context, value))
				{
					return false;
				}

				AxisBase newValue = (AxisBase) value;
				if (context.Instance is Series)
				{
					return IsValidAxisChange((Series)context.Instance, newValue);
				}
				else if (context.Instance is Array)
				{
					Array instances = (Array)context.Instance;
					foreach (Series instanceSeries in instances)
					{
						if (!IsValidAxisChange(instanceSeries, newValue))
						{
							return false;
						}
					}
				}
				return true;
			}

			private static bool IsValidAxisChange(Series series, AxisBase newValue)
			{
				if (series.ChartConfig.IsCategorical)
				{
					return newValue.AxisType == AxisType.Categorical;
				}
				return newValue.AxisType != AxisType.Categorical;
			}
		}

		[Browsable(false)]
		internal sealed class AxisYConverter : AxisReferenceConverterBase
		{
			protected override int AxisKind
			{
				get
				{
					return 2;
				}
			}
		}

		internal sealed class LabelFormatter
		{
			private static readonly Regex fieldPattern;
			private static readonly Hashtable reservedNames;

			private Hashtable groupIndices = new Hashtable();
			private ArrayList groups = new ArrayList();

			static LabelFormatter()
			{
				fieldPattern = new Regex(StringTable.GetString(36365));
				reservedNames = new Hashtable();
				object marker = new object();
				reservedNames.Add(StringTable.GetString(36383), marker);
				reservedNames.Add(StringTable.GetString(36385), marker);
				reservedNames.Add(StringTable.GetString(36388), marker);
				reservedNames.Add(StringTable.GetString(36397), marker);
				reservedNames.Add(StringTable.GetString(36406), marker);
				reservedNames.Add(StringTable.GetString(36415), marker);
				reservedNames.Add(StringTable.GetString(36418), marker);
				reservedNames.Add(StringTable.GetString(36420), marker);
			}

			public string FormatLabelText(string format, object dataSource, SeriesCollection collection)
			{
				string result = format;
				int shift = 0;
				foreach (Match match in fieldPattern.Matches(format))
				{
					string name = match.Groups[1].Value;
					// Reserved names and names with the reserved prefix stay in the format text.
					// Every other field is resolved once per formatter and reused by its group
					// index on later matches.
					if (!reservedNames.Contains(name) && !name.StartsWith(StringTable.GetString(36424)))
					{
						int groupIndex;
						if (this.groupIndices.Contains(name))
						{
							groupIndex = (int)this.groupIndices[name];
						}
						else
						{
							IIndexedCollection values = BindingUtil.ResolveSeriesItem(name, dataSource, collection);
							if (!(values is DataSourceProvider))
							{
								throw new ArgumentException(StringTable.GetString(36434) + name + StringTable.GetString(36432));
							}

							int count = values.Count;
							object[] items = new object[count];
							for (int i = 0; i < count; i++)
							{
								items[i] = values[i];
							}
							FormatArguments arguments = new FormatArguments(items);
							groupIndex = this.groups.Add(arguments);
							this.groupIndices.Add(name, groupIndex);
						}

						string replacement = StringTable.GetString(36474) + groupIndex.ToString();
						int start = match.Index + shift;
						// The first and last characters of the match are kept, and only the
						// interior is replaced with the group reference. shift tracks the growth
						// in length. For example, a 10-character match replaced by 2 characters
						// moves later matches by 2 - 8 = -6.
						result = result.Substring(0, start + 1) + replacement + result.Substring(start + match.Length - 1);
						shift += replacement.Length - (match.Length - 2);
					}
				}
				return result;
			}

			public static void ValidateFormatString(string format, object dataSource)
			{
				try
				{
					MatchCollection matches = fieldPattern.Matches(format);
					foreach (Match match in matches)
					{
						string name = match.Groups[1].Value;
						if (reservedNames.Contains(name))
						{
							continue;
						}
						if (name.StartsWith(StringTable.GetString(36737)))
						{
							continue;
						}

						IIndexedCollection values = null;
						if (dataSource != null)
						{
							values = BindingUtil.ResolveSeriesItem(name, dataSource, new SeriesCollection());
						}
						if (!(values is DataSourceProvider))
						{
							throw new ArgumentException(StringTable.GetString(36747) + name + StringTable.GetString(36745));
						}
						// Reading the first value makes an empty data column fail validation.
						object firstValue = values[0];
					}

					int count = matches.Count;
					object[] arguments = new object[count];
					for (int j = 0; j < count; j++)
					{
						arguments[j] = j;
					}

					// Replacing from the last match backwards keeps the earlier match indices
					// valid while the string changes length.
					for (int k = matches.Count - 1; k >= 0; k--)
					{
						format = format.Substring(0, matches[k].Index + 1) + k.ToString(CultureInfo.InvariantCulture) + format.Substring(matches[k].Length + matches[k].Index - 1);
					}

					// This is a trial format that fails on malformed braces. Every failure above
					// is rethrown as one localized ArgumentException.
					string.Format(format, arguments);
				}
				catch (Exception ex)
				{
					throw new ArgumentException(strings.LocalizedText338, ex);
				}
			}

			public IAxisValues[] GetGroups()
			{
				return (IAxisValues[])this.groups.ToArray(typeof(IAxisValues));
			}

			internal class FormatArguments : IAxisValues
			{
				int IAxisValues.FirstIndex => 0;
				int IAxisValues.LastIndex => Count;
				bool IAxisValues.IsSorted => IsDateTime;
				private static int nextId;
				private int id;
				private object[] values;

				private FormatArguments()
				{
				}

				public FormatArguments(object[] values)
				{
					this.values = values;
					// The id comes from a static counter that is not synchronized, so ids are
					// unique only for single-threaded use.
					this.id = nextId++;
				}

				public int Id
				{
					get
					{
						return this.id;
					}
				}

				[Browsable(false)]
				public int Count
				{
					get
					{
						return this.values.Length;
					}
				}

				public double this[int index]
				{
					get
					{
						return Series.ToNumericValue(this.values[index]);
					}
				}

				public bool IsVisible(int index)
				{
					return false;
				}

				public bool IsSelected(int index)
				{
					return false;
				}

				public bool IsDateTime
				{
					get
					{
						return typeof(DateTime).IsAssignableFrom(this.values[0].GetType());
					}
				}
			}
		}

		private class MarkerItemProvider : IItemLookup
		{
			private static int markerIndex = 1;

			private Series series;
			private ElementStyle style;
			private LegendMarker marker;
			private Hashtable items;

			public MarkerItemProvider(Series series, ElementStyle style, LegendMarker marker)
			{
				this.series = series;
				this.style = style;
				this.marker = marker;
				this.items = new Hashtable();
			}

			public LabelBinding GetItem(int index)
			{
				// Indices beyond the bound data have no legend item. A result is cached per index
				// for the life of the provider, including later calls after the point changes.
				if (this.series.BoundData.Length < index + 1)
				{
					return null;
				}
				if (this.items.Contains(index))
				{
					return this.items[index] as LabelBinding;
				}

				ChartTypeConfig config = ChartTypeRegistry.GetChartTypeConfig(this.series.Type);
				bool separateStyle = false;
				bool separateMarker = false;
				DataPoint point = null;
				// For a point that exists only in the bound data, a blank point is used, which
				// inherits the series palette only when the type colours each point.
				if (this.series.Points.Count < index + 1)
				{
					point = new DataPoint();
					if (config.ApplyColorPaletteOnDataPoint)
					{
						point.Properties.PaletteHandler = this.series.Properties.PaletteHandler;
						point.Properties.Colorer = this.series.Properties.Colorer;
					}
				}
				else
				{
					point = this.series.Points[index];
				}

				foreach (KeyValuePair pair in config.PropertiesTypes)
				{
					if (Series.HasPropertyValue(point.Properties, pair.Key))
					{
						if (Series.GetPropertyKey(CustomPropertyType.Marker) == pair.Key)
						{
							separateMarker = true;
						}
						else
						{
							separateStyle = true;
						}
					}
				}
				if (point.DisplayInLegend.HasValue)
				{
					separateStyle = true;
				}
				if (point.Properties.PaletteHandler != null)
				{
					separateStyle = true;
				}

				// A point with no override of its own gets no separate legend entry and is left to
				// the series-level style and marker.
				if (!separateStyle && !separateMarker)
				{
					((IGraphItem)point).IsDirty = false;
					return null;
				}

				LabelBinding binding = new LabelBinding();
				CustomProperties effectiveProperties = null;
				if (separateStyle || point.Properties.PaletteHandler != null)
				{
					binding.Binding = Series.ApplyStyleProperties(this.series.Type, this.style.Clone(), point.Properties, index, out effectiveProperties);
				}
				else
				{
					binding.Binding = this.style.Clone();
				}

				if (point.DisplayInLegend.HasValue)
				{
					binding.Binding.Visible = point.DisplayInLegend.Value;
				}
				else
				{
					bool displayInLegend;
					switch (this.series.LegendItemsMode)
					{
						case LegendMode.Series:
							displayInLegend = false;
							break;
						case LegendMode.Points:
							displayInLegend = true;
							break;
						case LegendMode.Auto:
						default:
							displayInLegend = Series.NeedLegendMarker(this.series.Type);
							break;
					}
					binding.Binding.Visible = displayInLegend;
				}
				binding.Binding.Name = point.LegendText;

				if (separateMarker)
				{
					Marker pointMarker = (effectiveProperties == null ? point.Properties[Series.GetPropertyKey(CustomPropertyType.Marker)] : effectiveProperties[Series.GetPropertyKey(CustomPropertyType.Marker)]) as Marker;
					binding.Descriptor = (LegendMarker)pointMarker.Draw(markerIndex);
				}
				else
				{
					binding.Descriptor = this.marker;
				}

				this.items[index] = binding;
				// The marker index is static and counts up across all providers and series, so
				// marker elements get unique indices for the whole process.
				markerIndex++;
				((IGraphItem)point).IsDirty = false;
				return binding;
			}
		}

	#endregion
	}
}
