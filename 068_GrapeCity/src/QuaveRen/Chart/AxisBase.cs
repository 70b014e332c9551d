namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Xml;
	using System.Xml.Serialization;
	using Rendering;
	using Globalization;
	using Core.Objects;
	using Graphics;

	/// <summary>
	/// Represents abstract class containing functionality for standard and user axes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(InternalC.AxisBaseTypeConverter))]
	public abstract class AxisBase : MouseEnabledComponent
	{
		private Core.Objects.AxisDirection _direction = 0;
		private double _min = double.NaN;
		private double _max = double.NaN;
		private string _title = "";
		private FontInfo _titleFont = null;
		private Tick _majorTick = null;
		private Tick _minorTick = null;
		private Graphics.Line _line = null;
		private FontInfo _labelFont = null;
		private int _labelsGap = 1;
		private string _labelFormat = "{0}";
		private LabelsCollection _labels;
		private bool _isLabelsInside = false;
		private bool _areLabelsForceBottom = false;
		private AxisType _axisType = AxisType.Numerical;
		private double _labelScale = 1.0;
		private bool _displayScale = false;
		private bool _visible = true;
		private bool _labelsVisible = true;
		private bool _smartLabels = true;
		private ArrowType _arrow = 0;

		private double _position = double.NaN;
		private double _tickOffset = double.NaN;

		private AxisScroll _scroll;
		private bool _staggerLabels = false;

		/// <summary>
		/// Holds chart axis assosiated with this standard or user axis.
		/// </summary>
		[NonSerialized]
		internal AxisBase2 PlotContext = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisBase"/> class.
		/// </summary>
		protected AxisBase()
		{
			// The labels are created first and attached to this axis, because they have no setter
			// and exist only here.
			this._labels = new LabelsCollection();
			((IGraphItem)_labels).AttachParent(this);

			this.TitleFont = new FontInfo();

			this.MajorTick = new Tick();
			// The minor tick starts at a step of 0.5 and a length of 5. The major tick keeps the
			// defaults of Tick.
			Tick minorTick = new Tick();
			minorTick.Step = 0.5;
			minorTick.Length = 5;
			this.MinorTick = minorTick;

			this.Line = new Graphics.Line();

			this.LabelFont = new FontInfo();

			this.Scroll = new AxisScroll();
		}

		/// <summary>
		/// Clones this axis properties to another.
		/// </summary>
		/// <param name="clone">Target object.</param>
		protected void CloneTo(AxisBase clone)
		{
			// Every sub-object is deep-cloned, so the two axes never share fonts, ticks, line or
			// scroll. This assumes each source field is non-null, which the constructor and
			// setters ensure for all of them except Scroll.
			clone.TitleFont = (FontInfo)this._titleFont.Clone();

			clone.MajorTick = (Tick)this._majorTick.Clone();
			clone.MinorTick = (Tick)this._minorTick.Clone();
			clone.Line = (Graphics.Line)this._line.Clone();
			clone.LabelFont = (FontInfo)this._labelFont.Clone();
			clone.Scroll = (AxisScroll)this._scroll.Clone();

			// The cloned labels are reattached to the clone, so the copy does not stay parented to
			// this axis.
			clone._labels = (LabelsCollection)this._labels.Clone();
			((IGraphItem)clone._labels).AttachParent(clone);
		}

#		region XMLSerialization support

		/// <summary>
		/// Gets and sets string XML presentation of this object.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), GraphXmlNonSerializable]
		public string Xml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				// The element is named after the namespace and type name of the runtime type.
				// Changed and ParentForLevelCalc are left out of the XML.
				XmlNode xn = this.ToXml(this.GetType().Namespace + ":" + this.GetType().Name, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false), new String[2] { "Changed", "ParentForLevelCalc" });
				doc.AppendChild(xn);
				return doc.InnerXml;
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(new System.IO.StringReader(value));
				// Only the root element is read; a leading XML declaration or comment is
				// skipped.
				this.FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
			}
		}
#		endregion

		/// <summary>
		/// Check the properties of the axis for validity against the control that contains this axis
		/// </summary>
		/// <param name="control"></param>
		protected override void CheckPropertiesValidityImpl(ISharpGraph control)
		{
			// Do nothing if this axis hasn't been added to the Control.
			if (Parent == null)
				return;
			(this.ParentItems[this.ParentItems.Length - 1] as Item)?.CheckPropertiesValidity();
		}

		/// <summary>
		/// Gets and sets tick mark offset
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_TickOffset"), TypeConverter(typeof(DoubleConverterWithAuto)), DefaultValue(double.NaN)]
		public double TickOffset
		{
			get { return _tickOffset; }
			// Unlike the other setters, this one raises no change notification.
			set { _tickOffset = value; }
		}

		/// <summary>
		/// Gets and sets axis position.
		/// If property is NaN axis is not positioned on special axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Position"), TypeConverter(typeof(DoubleConverterWithAuto)), DefaultValue(double.NaN)]
		public double Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether labels should show into axis line at intersection point or not.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_SmartLabels"), DefaultValue(true)]
		public bool SmartLabels
		{
			get { return _smartLabels; }
			set
			{
				if (_smartLabels != value)
				{
					_smartLabels = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets the <see cref="ArrowType"/> for the end of the axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Arrow"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(ArrowType), "None")]
		public ArrowType Arrow
		{
			get { return _arrow; }
			set
			{
				// Undefined enum values are rejected before any comparison, so the stored arrow is
				// always a defined ArrowType.
				if (!Enum.IsDefined(typeof(ArrowType), value))
					throw new InvalidEnumArgumentException("Arrow", (int)value, typeof(ArrowType));
				if (_arrow != value)
				{
					_arrow = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets the <see cref="AxisType"/> for the axis.
		/// </summary>
		[TypeConverter(typeof(AxisTypeConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_AxisType"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(AxisType), "Numerical")]
		public AxisType AxisType
		{
			get { return _axisType; }
			set
			{
				if (!Enum.IsDefined(typeof(AxisType), value))
					throw new InvalidEnumArgumentException("AxisType", (int)value, typeof(AxisType));

				AxisType tmp;
				if (_axisType != value)
				{
					tmp = _axisType;
					_axisType = value;
					NotifyOnAnyPropertyChange(value);
					// The new type is stored before validation so the parent item checks against
					// it. If that check throws an ArgumentException, the previous type is put back
					// and the exception is passed on. The change notification has already been
					// raised by then.
					try
					{
						this.CheckPropertiesValidity();
					}
					catch (ArgumentException argEx)
					{
						this._axisType = tmp;
						throw argEx;
					}
				}
			}
		}

		/// <summary>
		/// Gets and sets axis minimum.
		/// Pass float.NaN to autoscale at runtime.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Min"), TypeConverter(typeof(DoubleConverterWithAuto)), RefreshProperties(RefreshProperties.All), DefaultValue(double.NaN)]
		public double Min
		{
			get { return this._min; }
			set
			{
				if (this._min != value)
				{
					this._min = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets axis maximum.
		/// Pass float.NaN to autoscale.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Max"), TypeConverter(typeof(DoubleConverterWithAuto)), RefreshProperties(RefreshProperties.All), DefaultValue(double.NaN)]
		public double Max
		{
			get { return this._max; }
			set
			{
				if (this._max != value)
				{
					this._max = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		internal Core.Objects.AxisDirection Direction
		{
			get { return this._direction; }
			set
			{
				if (this._direction != value)
				{
					this._direction = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets text that should be displayed by control along with axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Title"), RefreshProperties(RefreshProperties.All), Localizable(true), DefaultValue("")]
		public string Title
		{
			get { return this._title; }
			set
			{
				if (this._title != value)
				{
					this._title = value;
					NotifyOnAnyPropertyChange(value as object);
				}
			}
		}

		/// <summary>
		/// Gets and sets font properties of the axis title.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_TitleFont"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(FontInfo), "(Default)")]
		public FontInfo TitleFont
		{
			get { return this._titleFont; }
			set
			{
				// Assigning null stores a new default FontInfo, so the getter never returns null.
				// The same applies to Line and LabelFont.
				FontInfo val = value;
				if (val == null)
					val = new FontInfo();
				if (this._titleFont != val)
				{
					this._titleFont = val;
					NotifyOnAnyPropertyChange(val);
				}
			}
		}

		/// <summary>
		/// Gets and sets properies of major ticks.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_MajorTick"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Tick), "(Default)")]
		public Tick MajorTick
		{
			get { return this._majorTick; }
			set
			{
				// MajorTick and MinorTick throw on null instead of replacing the value with a
				// default. They notify even when the same instance is assigned again.
				if (value == null)
					throw new ArgumentNullException(StringTable.GetString(33974));
				this._majorTick = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets and sets properties of minor ticks.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_MinorTick"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Tick), "(Default)")]
		public Tick MinorTick
		{
			get { return this._minorTick; }
			set
			{
				if (value == null)
					throw new ArgumentNullException(StringTable.GetString(33980));
				this._minorTick = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets and sets line properties of the axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Line"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(Graphics.Line), "(Default)")]
		public Graphics.Line Line
		{
			get { return this._line; }
			set
			{
				Graphics.Line val = value;
				if (val == null)
					val = new Graphics.Line();
				if (this._line != val)
				{
					this._line = val;
					NotifyOnAnyPropertyChange(val);
				}
			}
		}

		/// <summary>
		/// Gets and sets font properties of the axis labels.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelFont"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(FontInfo), "(Default)")]
		public FontInfo LabelFont
		{
			get { return this._labelFont; }
			set
			{
				FontInfo val = value;
				if (val == null)
					val = new FontInfo();
				if (this._labelFont != val)
				{
					this._labelFont = val;
					NotifyOnAnyPropertyChange(val);
				}
			}
		}

		/// <summary>
		/// Gets and sets axis labels gap value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelsGap"), RefreshProperties(RefreshProperties.All), DefaultValue(1)]
		public int LabelsGap
		{
			get { return this._labelsGap; }
			set
			{
				// Zero is accepted here, and only negative values throw.
				if (value < 0)
					throw new ArgumentException(String.Format(strings.LocalizedText332, value, "LabelsGap"), "LabelsGap");
				if (this._labelsGap != value)
				{
					this._labelsGap = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets axis labels format string.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelFormat"), RefreshProperties(RefreshProperties.All), DefaultValue("{0}")]
		public string LabelFormat
		{
			get { return this._labelFormat; }
			set
			{
				if (this._labelFormat != value)
				{
					// check static label format
					String.Format(value, new object());
					this._labelFormat = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref="LabelsCollection"/> used by this axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Labels")]
		public LabelsCollection Labels
		{
			get { return this._labels; }
		}

		/// <summary>
		/// Gets and sets whether axis labels should be intended from the axis or
		/// aligned as usual when <see cref="LabelsAtBottom"/> is off.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelsInside"), RefreshProperties(RefreshProperties.All), DefaultValue(false)]
		public bool LabelsInside
		{
			get { return this._isLabelsInside; }
			set
			{
				if (this._isLabelsInside != value)
				{
					this._isLabelsInside = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether axis labels should be on the inside of the chart, but at the bottom of that area.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelsAtBottom"), RefreshProperties(RefreshProperties.All), DefaultValue(false)]
		public bool LabelsAtBottom
		{
			get { return this._areLabelsForceBottom; }
			set
			{
				if (_areLabelsForceBottom != value)
				{
					_areLabelsForceBottom = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether axis label should be shown or not.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_LabelsVisible"), RefreshProperties(RefreshProperties.All), DefaultValue(true)]
		public bool LabelsVisible
		{
			get { return this._labelsVisible; }
			set
			{
				if (this._labelsVisible != value)
				{
					this._labelsVisible = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets the scale factor of the axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Scale"), RefreshProperties(RefreshProperties.All), DefaultValue(1.0), TypeConverter(typeof(DoubleConverter))]
		public double Scale
		{
			get { return this._labelScale; }
			set
			{
				double tmp = 0;
				// Scale must be an exact power of ten: the remainder of log10 after division by 1
				// has to be zero. For example 1000 gives log10 3, which passes, while 50 gives
				// about 1.699, which throws. Zero gives negative infinity and negative values give
				// NaN, so both throw.
				if (Math.IEEERemainder(Math.Log10(value), 1) != tmp)
					throw new ArgumentException(String.Format(strings.LocalizedText330, value, "Scale"), "Scale");
				if (_labelScale != value)
				{
					_labelScale = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether the axis should display the actual values or the scaling factor.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_DisplayScale"), RefreshProperties(RefreshProperties.All), DefaultValue(false)]
		public bool DisplayScale
		{
			get { return this._displayScale; }
			set
			{
				if (this._displayScale != value)
				{
					this._displayScale = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets and sets whether axis should be shown or not.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_Visible"), RefreshProperties(RefreshProperties.All), DefaultValue(true)]
		public bool Visible
		{
			get { return this._visible; }
			set
			{
				if (this._visible != value)
				{
					this._visible = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Stagger axis labels.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedDescription("Description_Axis_StaggerLabels"), RefreshProperties(RefreshProperties.All), DefaultValue(false)]
		public bool StaggerLabels
		{
			get { return this._staggerLabels; }
			set
			{
				if (this._staggerLabels != value)
				{
					this._staggerLabels = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// 	<para>Defines axis scroll bar.</para>
		/// </summary>
		[LocalizedDescription("Description_Axis_Scroll"), RefreshProperties(RefreshProperties.All)]
		internal AxisScroll Scroll
		{
			get { return this._scroll; }
			// Scroll accepts null without replacing it. CreateAxisModel and ShouldSerializeScroll
			// handle a null scroll, but CloneTo does not.
			set
			{
				this._scroll = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Used by XMLSerializer to determine if the scroll property should be serialized or not.
		/// </summary>
		/// <returns></returns>
		protected virtual bool ShouldSerializeScroll()
		{
			// A null scroll is always serialized. Otherwise it is written only when its settings
			// differ from those reported by HasSameSettings.
			if (this._scroll == null)
				return true;
			return !this._scroll.HasSameSettings();
		}

		#region Classes
		internal class AxisTypeConverter : EnumConverter
		{
			public AxisTypeConverter(Type type)
				: base(type)
			{
			}

			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return ConverterHelper.WrapConverterWithAuto(context, this, base.GetStandardValues(context));
			}

			#region IsValid implementation
			// Check the AxisType property of each Series in the Collection
			// To see if every Series is compatible with the current axis type
			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				AxisType axisType = (AxisType)value;
				if (context.Instance is AxisBase)
				{
					return IsValidForIndividualAxis((AxisBase)context.Instance, axisType);
				}
				else if (context.Instance is Array)
				{
					foreach (AxisBase a in (Array)context.Instance)
					{
						if (IsValidForIndividualAxis(a, axisType) == false)
							return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Determines if an enum value is valid for a single axis
			/// </summary>
			/// <param name="axis"></param>
			/// <param name="axisType"></param>
			/// <returns></returns>
			private static bool IsValidForIndividualAxis(AxisBase axis, AxisType axisType)
			{
				IGraphItem parent = axis.Parent;
				if (parent != null)
				{
					IGraphItem[] items = axis.ParentItems;
					// find the series that uses this axis
					foreach (IGraphItem item in items)
					{
						Series s = item as Series;
						if (s != null && s.AxisX == axis)
						{
							// if this is a categorical chart, only a categorical axistype is valid
							if (s.ChartConfig.IsCategorical)
								// yes, but this is not categorical
								if (axisType != AxisType.Categorical)
									return false;
								else
									continue;
							else if (axisType == AxisType.Categorical)
								return false;
						}
					}
				}

				return true;
			}
			#endregion
		}
		#endregion // Classes

		/// <summary>
		/// Translates this object from <see cref="GrapeCity.QuaveRen.Chart.AxisBase">SharpGraph chart configuration API</see> into level 3 objects.
		/// </summary>
		/// <returns>Level 3 axis object.</returns>
		internal AxisBase2 CreateAxisModel(AxisBase2 axis, int controlFontScale)
		{
			AxisBase2 retVal = null;
			// A categorical axis that is special, AxisY or AxisY2 or a custom axis hanging off
			// one, is still built as a scaled axis. Only other categorical axes become a
			// FormattedAxis.
			if ((this.AxisType != AxisType.Categorical) || (IsSpecialAxis(this)))
			{
				retVal = new LogarithmicScale(axis, this.Direction,
					new ChartExtensions.ChartFormatProvider(this.RootItem as SharpGraphPropertyHolder))
				{ ShowStep = this.DisplayScale, PowerStep = this.Scale, LogBase = this.AxisType == AxisType.Logarithmic ? 2.0 : 0 };
			}
			else
			{
				retVal = new FormattedAxis(axis, this.Direction,
					new ChartExtensions.ChartFormatProvider(this.RootItem as SharpGraphPropertyHolder));
			}

			retVal.UserMin = this.Min;
			retVal.UserMax = this.Max;
			retVal.Title = this.Title;
			retVal.TitleStyle = this.TitleFont.GetSnapshot(controlFontScale);
			retVal.MajorTicks = MajorTick.GetRenderState(controlFontScale);
			retVal.MajorTicks.Offset = MajorTick.Step;
			retVal.MinorTicks = MinorTick.GetRenderState(controlFontScale);
			retVal.MinorTicks.Offset = MinorTick.Step;
			retVal.AxisLine = this.Line;
			retVal.ArrowStyle = (Core.Objects.ArrowType)this.Arrow;
			retVal.LabelStyle = this.LabelFont.GetSnapshot(controlFontScale);
			// A hidden label set gives an interval of zero. A visible set gets at least one, so a
			// LabelsGap of 0 still renders as an interval of 1.
			retVal.LabelInterval = this.LabelsVisible ? Math.Max(this.LabelsGap, 1) : 0;
			retVal.LabelFormat = this.LabelFormat;
			if (Labels != null)
				retVal.LayoutInfo.AddRange(Labels.GetLabels());
			retVal.IsInside = this.LabelsInside;
			retVal.ShowLabels = this.LabelsAtBottom;
			retVal.IsVisible = this.Visible;
			// The flags are reset before being built up by OR, so earlier state never carries
			// over.
			retVal.AutoScaleType = 0;
			// A NaN or infinite Min or Max marks that bound for autoscaling, so the renderer works
			// the bound out instead of using UserMin or UserMax.
			if (double.IsNaN(this.Min) || double.IsInfinity(this.Min))
				retVal.AutoScaleType |= Core.Objects.AutoScaleType.Min;
			if (double.IsNaN(this.Max) || double.IsInfinity(this.Max))
				retVal.AutoScaleType |= Core.Objects.AutoScaleType.Max;
			if (this.SmartLabels)
				retVal.AutoScaleType |= Core.Objects.AutoScaleType.SmartLabels;
			if (this._scroll != null)
				retVal.ElementLayout = this._scroll.GetSnapshot(controlFontScale);
			// Position is passed to TickStep and TickOffset to Offset. A NaN value is passed on
			// unchanged.
			retVal.TickStep = this._position;
			retVal.Offset = this._tickOffset;
			retVal.IsAligned = this._staggerLabels;
			// The mouse handler is attached only when this axis actually needs mouse handling.
			if (((IMouseEnabled)this).NeedMouseHandling())
				((MouseAwareElement)retVal).MouseHandler = this;
			return retVal;
		}

		private static bool IsSpecialAxis(AxisBase axis)
		{
			CustomAxis customAxis = axis as CustomAxis;
			if (customAxis != null)
			{
				// A custom axis counts as special only if its parent axis is special. The check
				// recurses up the chain of parents.
				return (customAxis.Parent != null) && IsSpecialAxis(customAxis.Parent);
			}

			AxesCollection axes = ((IGraphItem)axis).Parent as AxesCollection;
			if (axes != null)
			{
				// The index of the axis in the collection is cast straight to StandardAxis, so the
				// order of the collection must match the order of the enum.
				StandardAxis standard = (StandardAxis)axes.IndexOf(axis);
				return ((standard == StandardAxis.AxisY) || (standard == StandardAxis.AxisY2));
			}

			return false;
		}
	}
}
