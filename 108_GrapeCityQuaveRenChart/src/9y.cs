/*
 * Holds the settings of a chart axis and turns them into a renderer object.
 * XYVAlueChangedEventArgs carries a property name and string old and new values. AxisBase keeps
 * the axis appearance and scale settings, and most of its setters call NotifyOnAnyPropertyChange
 * only when the value really changes. A nested enum converter limits the AxisType choices by the
 * series that use the axis as AxisX. The Xml property round-trips the axis through an XmlDocument.
 * CreateRenderer reads the current settings at call time and copies them into a new AxisBase2 for
 * the given index, so later edits reach rendering only through another call.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Holds event parameters of YValueChanged event.
	/// </summary>
	public class XYVAlueChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Starts as an empty string, so an instance built with the parameterless constructor
		/// reports "" for PropertyName, while OldValue and NewValue stay null.
		/// </summary>
		private string propertyName = "";
		private string strOldValue;
		private string strNewValue;

		/// <summary>
		/// Leaves PropertyName empty and both values null.
		/// </summary>
		internal XYVAlueChangedEventArgs() { }

		/// <summary>
		/// Creates event parameters of YValueChanged event.
		/// </summary>
		/// <param name="propertyName">name of changed property.</param>
        /// <param name="oldValue">old value.</param>
        /// <param name="newValue">new value.</param>
		internal XYVAlueChangedEventArgs(string propertyName, string oldValue, string newValue)
		{
			// The three strings are stored as given without checks, so null is accepted for any of
			// them.
			this.propertyName = propertyName;
			this.strOldValue = oldValue;
			this.strNewValue = newValue;
		}

		/// <summary>
		/// Name of changed property.
		/// </summary>
		public string PropertyName
		{
			get { return this.propertyName; }
		}
		/// <summary>
		/// Old value of changed property.
		/// </summary>
		public string OldValue
		{
			get { return this.strOldValue; }
		}
		/// <summary>
		/// New value of changed property.
		/// </summary>
		public string NewValue
		{
			get { return this.strNewValue; }
		}
	}

	/// <summary>
	/// Base class of axis objects.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(AxisBaseTypeConverter))]
	public abstract class AxisBase : MouseEnabledComponent
	{
		#region enum type class

		/// <summary>
		/// Enum converter on the AxisType property. It filters the designer's standard values
		/// through InstanceDescriptorFactory and rejects types that clash with the owning series'
		/// categorical setting.
		/// </summary>
		internal class AxisTypeConverter : System.ComponentModel.EnumConverter
		{
			public AxisTypeConverter(System.Type enumType) : base (enumType) { }

			public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
			{
				return InstanceDescriptorFactory.FilterStandardValues(context, this, base.GetStandardValues(context));
			}

			public override bool IsValid(System.ComponentModel.ITypeDescriptorContext context, object value)
			{
				// The unbox throws when value is null or a boxed type other than AxisType or its
				// underlying type. context must also be non-null, because context.Instance is read
				// next.
				AxisType axisType = (AxisType)value;

				if (context.Instance is AxisBase)
				{
					// A single selected axis is checked directly.
					return IsAxisTypeAllowed((AxisBase)context.Instance, axisType);
				}
				else if (context.Instance is Array)
				{
					// A multi-selection is checked element by element. Every element must be an
					// AxisBase, or the cast throws. One refusal rejects the value for the whole
					// selection.
					foreach (object obj in (Array)context.Instance)
					{
						if (!IsAxisTypeAllowed((AxisBase)obj, axisType)) return false;
					}
				}
				// Any other Instance, including null, makes the value valid.
				return true;
			}

			private static bool IsAxisTypeAllowed(AxisBase ab,AxisType axisType)
			{
				// An axis with no parent has no series to check, so every type is allowed.
				if (ab.Parent == null) return true;

				// Walks every ancestor. Only a Series whose AxisX is this very axis imposes a
				// rule. Example: if such a series has IsCategorical true, Numerical returns false.
				// If IsCategorical is false, Categorical returns false.
				foreach (IGraphItem elm in ab.PathToRoot)
				{
					Series s = elm as Series;
					// The casts to object force a reference comparison, bypassing any == overload
					// on the axis types.
					if (s != null && (object)s.AxisX == (object)ab)
					{
						if (s.ChartConfig.IsCategorical)
						{
							if (axisType != AxisType.Categorical) return false;
						}
						else
						{
							if (axisType == AxisType.Categorical) return false;
						}
					}
				}
				return true;
			}
		}
		#endregion


		#region data member field
		private Core.Objects.AxisDirection direction;

		private string title = "";
		private FontInfo titleFont;
		private Tick majorTick;
		private Tick minorTick;
		private Graphics.Line line;
		private FontInfo labelFont;
		private int labelsGap = 1;
		/// <summary>
		/// The default label format is read from resources when the axis is constructed.
		/// </summary>
		private string labelFormat = ResourceStrings.GetString(29121);
		private LabelsCollection labels;
		private bool isLabelsInside = false;
		private bool areLabelsForceBottom = false;
		private AxisType axisType = AxisType.Numerical;
		/// <summary>
		/// NaN means automatic. CreateRenderer turns a NaN or infinite Min or Max into the matching
		/// AutoScaleType flag.
		/// </summary>
		private double min = double.NaN, max = double.NaN;
		/// <summary>
		/// Kept as a power of ten by the Scale setter. The start value 1 is 10^0.
		/// </summary>
		private double labelScale = 1;
		private bool displayScale = false;
		private bool visible = true;
		private bool labelsVisible = true;
		private ArrowType arrow;
		private AxisScroll scroll;
		private bool smartLabels = true;
		/// <summary>
		/// NaN by default. It is handed to the renderer as CustomInterval.
		/// </summary>
		private double pos = double.NaN;
		private double tickOffset = double.NaN;
		private bool staggerLabels = false;

		/// <summary>
		/// Excluded from serialization, so a deserialized axis starts with this field null.
		/// </summary>
		[NonSerialized] internal AxisBase2 renderer = null;
		#endregion

		/// <summary>
		/// Creates axis object.
		/// </summary>
		protected AxisBase()
		{
			// The collection is created and attached to this axis first, so Labels is never null
			// after construction.
			this.labels = new LabelsCollection();
			((IGraphItem)this.labels).AttachParent(this);
			// The sub-objects are set through the property setters, so each assignment raises a
			// change notification and the null handling of each setter applies.
			this.TitleFont = new FontInfo();
			this.MajorTick = new Tick();
            // The minor tick gets its own defaults, step 0.5 and length 5. The major tick keeps
            // those of a fresh Tick.
            Tick minor = new Tick();
            minor.Step = 0.5;
            minor.Length = 5;
			this.MinorTick = minor;
			this.Line = new Graphics.Line();
			this.LabelFont = new FontInfo();
			this.Scroll = new AxisScroll();
		}

		/// <summary>
		/// Clones this object and attaches it to given parent.
		/// </summary>
		/// <param name="clone">clone object to be copied.</param>
		protected void CloneTo(AxisBase clone)
		{
			// Deep-copies each sub-object so the clone shares no mutable instance with the source.
			// Scalar fields such as Min, Max and Title are not copied here. Every source
			// sub-object, including scroll, must be non-null or Clone throws.
			clone.TitleFont = (FontInfo)this.titleFont.Clone();
			clone.MajorTick = (Tick)this.majorTick.Clone();
			clone.MinorTick = (Tick)this.minorTick.Clone();
			clone.Line = (Graphics.Line)this.line.Clone();
			clone.LabelFont = (FontInfo)this.labelFont.Clone();
			clone.Scroll = (AxisScroll)this.scroll.Clone();
			// labels has no setter, so the field is assigned directly. It is then re-attached so
			// the copy's parent is the clone, not the source axis.
			clone.labels = (LabelsCollection)this.labels.Clone();
			((IGraphItem)clone.labels).AttachParent(clone);
		}
		
		/// <summary>
		/// XML representation.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[GraphXmlNonSerializable]
		public string Xml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				// The element name joins the runtime type's namespace and name with a resource
				// string, so each derived axis type writes its own element name.
				XmlNode node = this.ToXml(base.GetType().Namespace + ResourceStrings.GetString(29125) + base.GetType().Name, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false), new string[] { ResourceStrings.GetString(29178), ResourceStrings.GetString(29172) });
				doc.AppendChild(node);
				// The document holds only the axis node, so the result is just that element's
				// markup.
				return(doc.InnerXml);
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops Load from fetching external DTDs or entities referenced by
				// the input.
				doc.XmlResolver = null;
				// Malformed input throws XmlException here, before FromXml changes anything on the
				// axis.
				doc.Load(new StringReader(value));
				// Only the root element of the document is read, so the string must hold the axis
				// element as the root.
				this.FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
			}
		}

		/// <summary>
		/// Checks property value validity.
		/// </summary>
		/// <param name="control">sharp graph control.</param>
		protected override void CheckPropertiesValidityImpl(ISharpGraph control)
		{
			// A detached axis has no owner to validate against.
			if (this.Parent == null) return;
			
			// Validation is delegated to the last entry of PathToRoot when it is an Item. Any
			// other entry skips the check.
			Item axisParent = this.PathToRoot[this.PathToRoot.Length - 1] as Item;
			if (axisParent != null) axisParent.CheckPropertiesValidity();
		}


		/// <summary>
		/// Offset
		/// </summary>
		[LocalizedDescription("Description_Axis_TickOffset"), DefaultValue(double.NaN)]
		[System.ComponentModel.TypeConverter(typeof(DoubleConverterWithAuto))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double TickOffset
		{
			get { return this.tickOffset; }
			// Stored without a change notification. It reaches rendering only as TickOffset in
			// CreateRenderer.
			set { this.tickOffset = value; }
		}

		/// <summary>
		/// Position
		/// </summary>
		[LocalizedDescription("Description_Axis_Position"), DefaultValue(double.NaN)]
		[System.ComponentModel.TypeConverter(typeof(DoubleConverterWithAuto))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Position
		{
			get { return this.pos; }
			set
			{
				// NaN never equals NaN, so setting NaN over an existing NaN still passes this test
				// and notifies again. Min and Max behave the same way.
				if (pos != value)
				{
					this.pos = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// SmartLabels
		/// </summary>
		[LocalizedDescription("Description_Axis_SmartLabels"), DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SmartLabels
		{
			get { return this.smartLabels; }
			set
			{
				if (this.smartLabels != value)
				{
					this.smartLabels = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Arrow
		/// </summary>
		[LocalizedDescription("Description_Axis_Arrow"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ArrowType), "None")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrowType Arrow
		{
			get { return this.arrow; }
			set
			{
				// Rejects values cast from integers that have no named ArrowType member.
				if (!Enum.IsDefined(typeof(ArrowType), value))
					throw (new System.ComponentModel.InvalidEnumArgumentException(ResourceStrings.GetString(29163), (int)value, typeof(ArrowType)));
				if (this.arrow != value)
				{
					this.arrow = value;
					this.NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Type of axis.
		/// </summary>
		[LocalizedDescription("Description_Axis_AxisType")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(AxisType), "Numerical")]
		[System.ComponentModel.TypeConverter(typeof(AxisTypeConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AxisType AxisType
		{
			get { return this.axisType; }
			set
			{
				if (!Enum.IsDefined(typeof(AxisType), value))
					throw (new System.ComponentModel.InvalidEnumArgumentException(ResourceStrings.GetString(29080), (int)value, typeof(AxisType)));
				if (this.axisType != value)
				{
					// The old value is kept so the change can be undone. After notifying,
					// CheckPropertiesValidity asks the owning item to validate. An
					// ArgumentException restores the previous type and is rethrown to the caller.
					AxisType oldValue = this.axisType;
					this.axisType = value;
                    base.NotifyOnAnyPropertyChange((object)value);
					try
					{
						this.CheckPropertiesValidity();
					}
					catch (ArgumentException ex)
					{
						this.axisType = oldValue;
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// Minimum value of axis. If it is NaN, the value is set automatically. In this case, the non automatic label and scale are also set automatically.
		/// </summary>
		[LocalizedDescription("Description_Axis_Min"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(double.NaN)]
		[System.ComponentModel.TypeConverter(typeof(DoubleConverterWithAuto))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Min
		{
			get { return this.min; }
			set
			{
				if (this.min != value)
				{
					// A NaN or infinite Min is treated as automatic when the renderer is built.
					this.min = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Maximum value of axis. If it is NaN, the value is set automatically. In this case, the non automatic label and scale are also set automatically.
		/// </summary>
		[LocalizedDescription("Description_Axis_Max"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(double.NaN)]
		[System.ComponentModel.TypeConverter(typeof(DoubleConverterWithAuto))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Max
		{
			get { return this.max; }
			set
			{
				if (this.max != value)
				{
					this.max = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Direction of data.
		/// </summary>
		internal Core.Objects.AxisDirection Direction
		{
			// Internal only. It is passed to the renderer's constructor to set its orientation.
			get { return this.direction; }
			set
			{
				if (this.direction != value)
				{
					this.direction = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Axis title.
		/// </summary>
		[LocalizedDescription("Description_Axis_Title"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Title
		{
			get { return this.title; }
			set
			{
				if (this.title != value)
				{
					this.title = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Font of Title.
		/// </summary>
		[LocalizedDescription("Description_Axis_TitleFont"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(FontInfo), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FontInfo TitleFont
		{
			get { return this.titleFont; }
			set
			{
				// A null value is replaced with a default FontInfo, so TitleFont is never null.
				// The comparison is by reference: assigning the same instance again is silent,
				// while an equal but different instance notifies.
				FontInfo font = value;
				if (font == null) font = new FontInfo();
				if ((object)this.titleFont != (object)font)
				{
					this.titleFont = font;
					NotifyOnAnyPropertyChange(font);
				}
			}
		}

		/// <summary>
		/// MajorTickSetting.
		/// </summary>
		[LocalizedDescription("Description_Axis_MajorTick"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Tick), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Tick MajorTick
		{
			get { return this.majorTick; }
			set
			{
				// Unlike the font setters, null is rejected rather than replaced. A non-null value
				// always notifies, even when it is the current instance.
				if (value == null) throw (new ArgumentNullException(ResourceStrings.GetString(29097)));
				this.majorTick = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// MinorTickSetting.
		/// </summary>
		[LocalizedDescription("Description_Axis_MinorTick"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Tick), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Tick MinorTick
		{
			get { return this.minorTick; }
			set
			{
				// Same rules as MajorTick: null throws, and any other value notifies.
				if (value == null) throw (new ArgumentNullException(ResourceStrings.GetString(29091)));
				this.minorTick = value;
                NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Appearance of axis line.
		/// </summary>
		[LocalizedDescription("Description_Axis_Line"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Graphics.Line), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Graphics.Line Line
		{
			get { return this.line; }
			set
			{
                // Null becomes a default Line, and the same reference test decides whether to
                // notify.
                Graphics.Line l = value;
				if (l == null) l = new Graphics.Line();
				if ((object)this.line != (object)l)
				{
					this.line = l;
					NotifyOnAnyPropertyChange(l);
				}
			}
		}

		/// <summary>
		/// Font of labels.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelFont"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(FontInfo), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FontInfo LabelFont
		{
			get { return this.labelFont; }
			set
			{
				FontInfo font = value;
				if (font == null) font = new FontInfo();
				if ((object)this.labelFont != (object)font)
				{
					this.labelFont = font;
					NotifyOnAnyPropertyChange(font);
				}
			}
		}

		/// <summary>
		/// Grate interval of axis labels.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelsGap"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(1)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LabelsGap
		{
			get { return this.labelsGap; }
			set
			{
				// Only negative gaps throw. A gap of 0 is stored, but CreateRenderer raises it to
				// 1 while labels are visible.
				if (value < 0) throw new ArgumentException(string.Format(strings.LocalizedString332, value, ResourceStrings.GetString(29277)), ResourceStrings.GetString(29277));
				if (this.labelsGap != value)
				{
					this.labelsGap = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Format of axis labels.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelFormat"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue("{0}")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelFormat
		{
			get { return this.labelFormat; }
			set
			{
				if (this.labelFormat != value)
				{
					// The trial format with one argument throws FormatException for a malformed
					// pattern, or one naming an index above 0 such as "{1}". A null value throws
					// ArgumentNullException. Either way the old format is kept, because the throw
					// comes before the assignment.
					string.Format(value, new object());// format check
					this.labelFormat = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Labels of axis.
		/// </summary>
		[LocalizedDescription("Description_Axis_Labels")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LabelsCollection Labels
		{
			// Read-only. The collection instance itself is replaced only on a clone, by CloneTo.
			get { return this.labels; }
		}

		/// <summary>
		/// It true, the labels are placed inner side of scale line.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelsInside"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LabelsInside
		{
			get { return this.isLabelsInside; }
			set
			{
				if (this.isLabelsInside != value)
				{
					this.isLabelsInside = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// If true, the labels are always placed on the bottom of axis.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelsAtBottom"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LabelsAtBottom
		{
			get { return this.areLabelsForceBottom; }
			set
			{
				// Returns early when unchanged, so only a real change notifies.
				if (this.areLabelsForceBottom == value) return;
				this.areLabelsForceBottom = value;
                NotifyOnAnyPropertyChange((object)value);
			}
		}

		/// <summary>
		/// If true, the labels are visible.
		/// </summary>
		[LocalizedDescription("Description_Axis_LabelsVisible"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LabelsVisible
		{
			get { return this.labelsVisible; }
			set
			{
				if (this.labelsVisible != value)
				{
					this.labelsVisible = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Scale parameter of labels. The value must be 10^n.
		/// </summary>
		[LocalizedDescription("Description_Axis_Scale"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(1d)]
		[System.ComponentModel.TypeConverter(typeof(DoubleConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Scale
		{
			get { return this.labelScale; }
			set
			{
				// Log10 followed by a remainder of 1 is zero only for whole exponents. Example:
				// 100 gives 2 and is accepted, 0.01 gives -2 and is accepted, 50 gives about 1.699
				// and is rejected. Zero and negative values give a NaN remainder, which is not 0,
				// so they throw too.
				if (0 != Math.IEEERemainder(Math.Log10(value), 1))
					throw new ArgumentException(string.Format(strings.LocalizedString330, value, ResourceStrings.GetString(29257)), ResourceStrings.GetString(29257));
				if (this.labelScale != value)
				{
					this.labelScale = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// If true, the suffix indicating scale is appended to label.
		/// </summary>
		[LocalizedDescription("Description_Axis_DisplayScale"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DisplayScale
		{
			get { return this.displayScale; }
			set
			{
				if (this.displayScale != value)
				{
					this.displayScale = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Show/Hide Axis.
		/// </summary>
		[LocalizedDescription("Description_Axis_Visible"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
				{
					this.visible = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Stagger labels
		/// </summary>
		[LocalizedDescription("Description_Axis_StaggerLabels"), RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool StaggerLabels
		{
			get { return this.staggerLabels; }
			set
			{
				if (this.staggerLabels != value)
				{
					this.staggerLabels = value;
					NotifyOnAnyPropertyChange((object)value);
				}
			}
		}

		/// <summary>
		/// Axis scroll parameters.
		/// </summary>
		[LocalizedDescription("Description_Axis_Scroll"), RefreshProperties(RefreshProperties.All)]
		internal AxisScroll Scroll
		{
			get { return this.scroll; }
			set
			{
				// null is stored as is. ShouldSerializeScroll and CreateRenderer both test for it.
				this.scroll = value;
				NotifyOnAnyPropertyChange(value);
			}
		}
		/// <summary>
		/// Should serialize value to XML.
		/// </summary>
		/// <returns>True if serialize value.</returns>
		protected virtual bool ShouldSerializeScroll()
		{
			// A null scroll counts as needing serialization. Otherwise it is written only when
			// IsDefault reports a non-default state.
			if (this.scroll == null) return true;
			return !this.scroll.IsDefault();
		}

		/// <summary>
		/// A CustomAxis defers to its parent recursively. An axis held directly in an
		/// AxesCollection returns true only when its index maps to StandardAxis.AxisY or AxisY2.
		/// Anything else returns false.
		/// </summary>
		private static bool SharesStandardXAxis(AxisBase axis)
		{
			bool rv = false;
			if (axis is CustomAxis)
			{
				CustomAxis cs = (CustomAxis)axis;
				rv = (cs.Parent != null) && SharesStandardXAxis(cs.Parent);
			}
			else
			{
				AxesCollection axCol = ((IGraphItem)axis).Parent as AxesCollection;
				if (axCol == null) return false;
				StandardAxis whereIsIt = (StandardAxis)axCol.IndexOf(axis);
				rv = whereIsIt == StandardAxis.AxisY || whereIsIt == StandardAxis.AxisY2;
			}
			return rv;
		}

		internal AxisBase2 CreateRenderer(AxisBase2 parent, int index)
		{
			AxisBase2 rectAxis = null;
			// Numerical and logarithmic axes, plus categorical axes for which SharesStandardXAxis
			// is true, get the scale renderer. Other categorical axes get AxisLabelLayout.
			if (this.AxisType != AxisType.Categorical || (this.AxisType == AxisType.Categorical && SharesStandardXAxis(this)))
			{
				// LogBase is 2 for Logarithmic and 0 otherwise. ParentGraph is passed with "as",
				// so the formatter receives null when the graph is not a SharpGraphPropertyHolder.
				rectAxis = new LogarithmicAxisScale(parent, this.Direction, new ChartUtilities.CultureFormatter(ParentGraph as SharpGraphPropertyHolder)) {
					ShowScaleFactor = this.DisplayScale,
					ScaleFactor = this.Scale,
					LogBase = (this.AxisType == AxisType.Logarithmic ? 2 : 0)
				};
			}
			else
			{
				rectAxis = new AxisLabelLayout(parent, this.Direction, new ChartUtilities.CultureFormatter(ParentGraph as SharpGraphPropertyHolder));
			}

			rectAxis.RequestedMinimum = this.Min;
			rectAxis.RequestedMaximum = this.Max;
			rectAxis.Title = this.Title;
			rectAxis.TitleStyle = this.TitleFont.ToFontStyle(index);
			// Tick state comes from the per-index cache, but Step is then overwritten from the
			// live setting.
			rectAxis.MajorTicks = this.MajorTick.GetCachedState(index);
			rectAxis.MajorTicks.Step = this.MajorTick.Step;
			rectAxis.MinorTicks = this.MinorTick.GetCachedState(index);
			rectAxis.MinorTicks.Step = this.MinorTick.Step;
			rectAxis.AxisLine = this.Line;
			rectAxis.ArrowStyle = (Core.Objects.ArrowType)this.Arrow;
			rectAxis.LabelAppearance = this.LabelFont.ToFontStyle(index);
			// Example: LabelsGap 0 with visible labels gives interval 1, and gap 3 gives 3. Hidden
			// labels give 0 whatever the gap.
			rectAxis.LabelInterval = (this.LabelsVisible) ? Math.Max(this.LabelsGap, 1) : 0;
			rectAxis.LabelPattern = this.LabelFormat;
			if (this.Labels != null) rectAxis.Range.SetLabels(this.Labels.GetLabels());
			// The settings map onto renderer members by plain assignment: LabelsInside to
			// IsInverse, LabelsAtBottom to AllowOverlap, and later staggerLabels to MirrorLabels
			// and Position to CustomInterval.
			rectAxis.IsInverse = this.LabelsInside;
			rectAxis.AllowOverlap = this.LabelsAtBottom;
			rectAxis.Visible = this.Visible;
			// The flags start at None and are OR-ed in. Example: Min NaN, Max 100 and SmartLabels
			// true give Min | SmartLabels.
			rectAxis.AutoScaleType = Core.Objects.AutoScaleType.None;
			if (double.IsNaN(this.Min) || double.IsInfinity(this.Min)) rectAxis.AutoScaleType |= Core.Objects.AutoScaleType.Min;
			if (double.IsNaN(this.Max) || double.IsInfinity(this.Max)) rectAxis.AutoScaleType |= Core.Objects.AutoScaleType.Max;
			if (this.SmartLabels == true) rectAxis.AutoScaleType |= Core.Objects.AutoScaleType.SmartLabels;
			// With a null scroll, Layout2 is left at the renderer's own value.
			if (this.scroll != null) rectAxis.Layout2 = this.scroll.CreateLayout(index);
			rectAxis.CustomInterval = this.pos;
			rectAxis.TickOffset = this.tickOffset;
			rectAxis.MirrorLabels = this.staggerLabels;
			// When mouse handling is needed, this axis becomes the renderer's handler. The
			// renderer must then implement HandlerHost, or the cast throws.
			if (((IMouseEnabled)this).NeedMouseHandling())
			{
				((HandlerHost)rectAxis).Handler = this;
			}
			// The caller receives a new renderer object on each call. It is not stored in the
			// renderer field here.
			return rectAxis;
		}
	}
}
