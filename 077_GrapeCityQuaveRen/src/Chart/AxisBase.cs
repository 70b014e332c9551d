/*
 * Holds the user-facing settings shared by standard and custom chart axes, and turns them into a
 * core rendering axis. Property setters validate their input, skip most assignments that change
 * nothing, and report each real change through NotifyOnAnyPropertyChange. The AxisType setter also
 * re-runs the owner's validity check and reverts on failure. convertToCore reads the current
 * values, chooses a numerical or categorical core axis, and copies fonts, ticks, labels, scroll
 * and auto-scale flags onto it, forwarding the caller's generation to sub-objects. The Xml
 * property round-trips the axis through the graph XML serializer, and FilteredTypeConverter limits
 * the AxisType choices a designer offers to those the owning series accept.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Render;
using GrapeCity.QuaveRen.Chart.Core.CoreUtil;
using GrapeCity.Chart.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents general axis class. Provide common properties for
	/// standard axes (X, X2, Y, Y2) and user custom axes.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(InternalC.AxisBaseTypeConverter))]
	abstract public class AxisBase : MouseEnabledComponent
	{
		/// <summary>
		/// Set only internally; convertToCore passes it to the core axis constructor.
		/// </summary>
		AxisDirection _direction;

		/// <summary>
		/// NaN means no fixed bound: convertToCore turns a NaN or infinite Min or Max into the
		/// matching AutoScale flag.
		/// </summary>
		private double _min = double.NaN;
		private double _max = double.NaN;
		private string _title = "";
		private FontInfo _titleFont;
		private Tick _majorTick;
		private Tick _minorTick;
		private Line _line;
		/// <summary>
		/// The stored gap may be 0; convertToCore sends at least 1 to the core axis while labels
		/// are visible.
		/// </summary>
		private int _labelsGap = 1;
		private string _labelFormat = "{0}";
		private FontInfo _labelFont;
		
		/// <summary>
		/// Core axis built by a derived class and cached across renders. It is excluded from
		/// serialization.
		/// </summary>
		[NonSerialized]
		internal GrapeCity.QuaveRen.Chart.Core.Objects.Axis coreAxis;
		private LabelsCollection _labels;
		private bool _isLabelsInside = false;
		private bool _areLabelsForceBottom = false;
		private AxisType _axisType = AxisType.Numerical;
		private double _labelScale = 1.0;
		private bool _displayScale = false;
		private ArrowType _arrow;
		private bool _visible = true;
		private bool _labelsVisible = true;

		// This is additional scroll parameters, that not founded in chart control.
		private AxisScroll _scroll;

		/// <summary>
		/// Defaults to on; while on, convertToCore adds the SmartLabels auto-scale flag.
		/// </summary>
		private bool _smartLabels=true;

		/// <summary>
		/// NaN defaults for Position and TickOffset are passed unchanged to the core axis by
		/// convertToCore.
		/// </summary>
		private double _position=double.NaN;
		private double _tickOffset=double.NaN;

		private bool _staggerLabels;

		/// <summary>
		/// Initialize an instance of the AxisBase class.
		/// </summary>
		protected AxisBase()
		{
			// The labels collection is created once and attached with this axis as its parent.
			// Labels has no setter, so only CloneTo replaces this collection.
			_labels = new LabelsCollection();
			((IGraphItem)_labels).AttachParent(this);

			// Defaults are assigned through the properties rather than the fields, so each one
			// passes through its setter and notification.
			TitleFont= new FontInfo();
			MajorTick = new Tick();
			// The minor tick differs from the major default: it has step 0.5 and length 5.
			Tick minorTick = new Tick();
			minorTick.Step = 0.5;
			minorTick.Length = 5f;
			MinorTick = minorTick;
			Line = new Line();
			LabelFont = new FontInfo();
			Scroll = new AxisScroll();
		}



		/// <summary>
		/// Copy all fields from self to another instance
		/// </summary>
		/// <param name="clone">Object for which fields will be assigned</param>
		protected void CloneTo( AxisBase clone )
		{
			// Each sub-object is cloned rather than shared, so editing the copy leaves the
			// original untouched.
			clone.TitleFont = (FontInfo)_titleFont.Clone();
			clone.MajorTick = (Tick)_majorTick.Clone();
			clone.MinorTick = (Tick)_minorTick.Clone();
			clone.Line = (Line)_line.Clone();
			clone.LabelFont = (FontInfo)_labelFont.Clone();
			clone.Scroll = (AxisScroll)_scroll.Clone();
			// The cloned collection is re-attached so that its parent is the clone rather than
			// this axis.
			clone._labels = (LabelsCollection)_labels.Clone();
			((IGraphItem)clone._labels).AttachParent(clone);
		}

		#region [Xml loading/saving]

		/// <summary>
		/// Calculate axis xml representation
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[GraphXmlNonSerializable]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Xml 
				{
					get 
					{
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						
						// Parent and Name are excluded, so the XML holds only the axis's own
						// settings. The root element is named after the runtime type's
						// namespace-qualified name.
						System.Xml.XmlNode axisNode = ToXml(
							GetType().Namespace+"."+GetType().Name,
							new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml,doc,true,false),
							new string[]{
										"Parent",
										"Name"
										});
						doc.AppendChild(axisNode);
						return doc.InnerXml;
					}
			
					set 
					{
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						
						// Each assignment uses a fresh document and FromXml context; malformed
						// text fails inside XmlDocument.Load before any property is touched.
						doc.Load(new System.IO.StringReader(value));
						
						FromXml(
							doc.DocumentElement,
							new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
					}
				}

		#endregion

		/// <summary>
		/// Interrelations check of axis properties
		/// </summary>
		/// <param name="control"></param>
		protected override void CheckPropertiesValidityImpl(SharpGraph control)
		{
			// An axis that is not attached to a parent is not checked at all.
			if (this.Parent == null)
				return; // Can't check validity without parent
			// The last entry of Parents is taken as the top-level owner, and its validity check
			// runs only when that owner is an Item.
			IGraphItem grandParent = this.Parents[this.Parents.Length - 1];
			if (grandParent is Item)
				((Item)grandParent).CheckPropertiesValidity();
		}

		#region [Chart properties]

		/// <summary>
		/// Position of tick start on the axis
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [DefaultValue(double.NaN)]
        [SRDescription("Axis_TickOffset")]
		public double TickOffset
		{
			get { return _tickOffset; }
			// Unlike the other chart setters, this one stores the value without comparing it to
			// the old one and without calling NotifyOnAnyPropertyChange.
			set
			{
				_tickOffset = value;
			}
		}

		/// <summary>
		/// Position of the axis
		/// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [DefaultValue(double.NaN)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("Axis_Position")]
		public double Position
		{
			get
			{
				return _position;
			}
			set
			{
                // NaN never equals itself, so assigning NaN while Position is already NaN still
                // counts as a change and notifies.
                if (_position != value)
                {
                    _position = value;
                    NotifyOnAnyPropertyChange(value);
                }
			}
		}

        /// <summary>
        /// Gets or sets value indicating whether axis from different parents should shold labels each other.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRDescription("Axis_SmartLabels")]
        public bool SmartLabels
		{
			get
			{
				return _smartLabels;
			}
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
        /// Determines axis arrow type
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ArrowType.None)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_Arrow")]
		public ArrowType Arrow
		{
			get
			{
				return _arrow;
			}
			set
			{
                // Undefined numeric values are rejected before any comparison; for example,
                // (ArrowType)99 throws InvalidEnumArgumentException.
                if (!Enum.IsDefined(typeof(ArrowType), value))
                    throw new InvalidEnumArgumentException("Arrow", (int)value, typeof(ArrowType));
                if (_arrow != value)
                {
                    _arrow = value;
                    this.NotifyOnAnyPropertyChange(value);
                }
			}
		}

		/// <summary>
		/// Determines axis format
		/// </summary>
        [Browsable(true)]
        [DefaultValue(AxisType.Numerical)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(AxisBase.FilteredTypeConverter))]
        [SRDescription("Axis_AxisType")]
		public AxisType AxisType
		{
			get
			{
				return _axisType;
			}
			set
			{
                if (!Enum.IsDefined(typeof(AxisType), value))
                    throw new InvalidEnumArgumentException("Type", (int)value, typeof(AxisType));
                if (_axisType != value)
                {
                    // The old type is kept so the assignment can be undone if the owner's
                    // cross-property check rejects the new type.
                    AxisType oldTypeValue = _axisType;
                    _axisType = value;
                    NotifyOnAnyPropertyChange(value);
                    // interrelated properties check 
                    try
                    {
                        CheckPropertiesValidity();
                    }
                    catch (ArgumentException err)
                    {
                        // Only an ArgumentException triggers the revert: the field returns to the
                        // old type and the error propagates to the caller.
                        _axisType = oldTypeValue;
                        throw err;
                    }
                }
            }
		}

        /// <summary>
        /// Determines axis minimum value
        /// </summary>
        [Browsable(true)]
        [DefaultValue(double.NaN)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [SRDescription("Axis_Min")]
		public double Min
		{
			get
			{
				return _min;
			}
			set
			{
                // As with Position and Max, assigning NaN to an already automatic Min still passes
                // this test and notifies.
                if (Min != value)
                {
                    _min = value;
                    NotifyOnAnyPropertyChange(value);
                }
			}
		}

		/// <summary>
		/// Determines axis maximum value
		/// </summary>
        [Browsable(true)]
        [DefaultValue(double.NaN)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [SRDescription("Axis_Max")]	
		public double Max
		{
			get
			{
				return _max;
			}
			set
			{
				if (_max != value)
				{
					_max = value;
					NotifyOnAnyPropertyChange(value);		
				}
			}
		}

		/// <summary>
		/// Axis direction
		/// </summary>
		internal AxisDirection Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				if (_direction != value)
				{
					_direction = value;
					NotifyOnAnyPropertyChange(value);	
				}
			}
		}

		/// <summary>
		/// Axis title caption
		/// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        [SRDescription("Axis_Title")]	
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				if (_title != value)
				{
					_title = value;
					NotifyOnAnyPropertyChange(value);	
				}
			}
		}

		/// <summary>
		/// Title font
		/// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(FontInfo), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_TitleFont")]	
		public FontInfo TitleFont
		{
			get
			{
				return _titleFont;
			}
			set
			{
                // A null font is replaced by a new default FontInfo, so TitleFont is not null
                // after any assignment. The change test uses FontInfo's != operator.
                FontInfo font = value;
                if (font == null)
                    font = new FontInfo();
                if (_titleFont != font)
                {
                    _titleFont = font;
                    NotifyOnAnyPropertyChange(font);
                }
			}
		}

		/// <summary>
		/// Determine axis major tick parameter
		/// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Tick), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_MajorTick")]	
		public Tick MajorTick
		{
			get
			{
				return _majorTick;
			}
			set
			{
				// Unlike TitleFont and Line, null ticks are rejected. Any non-null assignment
				// notifies, even when the same instance is assigned again.
				if( value == null )
					throw new ArgumentNullException("MajorTick");
				_majorTick= value;
				NotifyOnAnyPropertyChange(value);	
			}
		}

		/// <summary>
		/// Determine axis minor tick parameter
		/// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Tick), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_MinorTick")]	
		public Tick MinorTick
		{
			get
			{
				return _minorTick;
			}
			set
			{
				if( value == null )
					throw new ArgumentNullException("MinorTick");
				_minorTick= value;
				NotifyOnAnyPropertyChange(value);	
			}
		}

		/// <summary>
		/// Axis line
		/// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_Line")]	
		public Line Line
		{
			get
			{
				return _line;
			}
			set
			{
                // Same rule as the font setters: null becomes a new default Line.
                GrapeCity.QuaveRen.Chart.Graphics.Line line = value;
                if (line == null)
                    line = new GrapeCity.QuaveRen.Chart.Graphics.Line();
                if (_line != line)
                {
                    _line = line;
                    NotifyOnAnyPropertyChange(line);
                }
			}
		}

		/// <summary>
		/// Font used for drawing axis labels
		/// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(FontInfo), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelFont")]	
		public FontInfo LabelFont
		{
			get
			{
				return _labelFont;
			}
			set
			{
                FontInfo font = value;
                if (font == null)
                    font = new FontInfo();
                if (_labelFont != font)
                {
                    _labelFont = font;
                    NotifyOnAnyPropertyChange(font);
                }
			}
		}

		/// <summary>
		/// Gets or sets space between labels on the axis
		/// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelsGap")]	
		public int LabelsGap
		{
			get
			{
				return _labelsGap;
			}
			set
			{
				// Zero is accepted; a negative gap throws with a localized message.
				if (value < 0)
					throw new ArgumentException(
						SR.GetString("Exception_Argument_InvalidValueNegative", value, "LabelsGap"), "LabelsGap");
				if (_labelsGap != value)
				{
					_labelsGap = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets string.Format string for axis labels.
		/// </summary>
        [Browsable(true)]
        [DefaultValue("{0}")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelFormat")]
		public string LabelFormat
		{
			get
			{
				return _labelFormat;
			}
			set
			{
				if (_labelFormat != value)
				{
					// The format is tried with a single plain object argument before it is stored.
					// A string that string.Format rejects therefore throws and leaves the old
					// format in place; for example, "{1}" fails because only index 0 exists.
					string.Format(value, new object());
					_labelFormat = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

        /// <summary>
        /// Gets user labels collection.
        /// </summary>
        [SRDescription("Axis_Labels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LabelsCollection Labels
		{
			get
			{
				return _labels;
			}
		}

		/// <summary>
		/// Determine if labels should be placed inside dataview
		/// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelsInside")]	
		public bool LabelsInside
		{
			get
			{
				return _isLabelsInside;
			}
			set
			{
				if (_isLabelsInside != value)
				{
					_isLabelsInside = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Determine if axis labels should be forced on the bottom position of axis
		/// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelsAtBottom")]	
		public bool LabelsAtBottom
		{
			get
			{
				return _areLabelsForceBottom;
			}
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
		/// Determine if axis labels should be visible on the axis
		/// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_LabelsVisible")]	
		public bool LabelsVisible
		{
			get
			{
				return _labelsVisible;
			}
			set
			{
                if (_labelsVisible != value)
                {
                    _labelsVisible = value;
                    NotifyOnAnyPropertyChange(value);
                }
			}
		}

		/// <summary>
		/// Determine the axis labels scale - possible values: +- 1, +-100, +-1000 etc.
		/// Value should be double for PropertyGrid indication purposes.
		/// </summary>
        [Browsable(true)]
        [DefaultValue(1.0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        [SRDescription("Axis_Scale")]	
		public double Scale
		{
			get
			{
				return _labelScale;
			}
			set
			{
				// Only values whose base-10 logarithm is a whole number pass. Log10(1000) = 3
				// leaves remainder 0, while Log10(50) ≈ 1.699 leaves about -0.301 and throws. For
				// 0, Log10 gives -Infinity, whose remainder is NaN, so it also throws.
				if (0 != Math.IEEERemainder(Math.Log10(value), 1))
					throw new ArgumentException(
						SR.GetString("Exception_Argument_InvalidAxisScaleValue", value, "Scale"),
						"Scale");
				if (_labelScale != value)
				{
					_labelScale = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Determine if scale for axis labels should be automatically displayed as axis title or
		/// should be added as a separate label to axis title.
		/// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_DisplayScale")]	
		public bool DisplayScale
		{
			get
			{
				return _displayScale;
			}
			set
			{
				if (_displayScale != value)
				{
					_displayScale = value;
                    NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Determine if axis should be not visible
		/// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_Visible")]	
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				if (_visible != value)
				{
					_visible = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// IAxis labels are staggered each other
		/// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_StaggerLabels")]	
		public bool StaggerLabels
		{
			get
			{
				return _staggerLabels;
			}
			set
			{
				if (_staggerLabels != value)
				{
					_staggerLabels = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}


		#endregion

		#region [Parameters that are not founded in chart control]

		/// <summary>
		/// Determine scroll parameters of axis
		/// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("Axis_Scroll")]	
		internal AxisScroll Scroll
		{
			get { return _scroll; }
			set
			{
				// There is no null or change check here, so every assignment notifies.
				_scroll = value;
				NotifyOnAnyPropertyChange(value);
			}
		}
		/// <summary>
		/// Follows the ShouldSerialize naming convention used by designers: a null scroll counts as
		/// worth serializing, and otherwise only a non-default one does.
		/// </summary>
		protected virtual bool ShouldSerializeScroll()
		{
			if (_scroll == null)
				return true;
			return !_scroll.IsDefault();
		}

		#endregion

		#region Interanl implementations
		/// <summary>
		/// Decides whether an axis is vertical from where it sits. A custom axis takes the answer
		/// from its parent, and a standard axis is judged by its index in the owning
		/// AxesCollection; any other parent yields false.
		/// </summary>
		private static bool IsYAxis(AxisBase axis)
		{
			bool result = false;
			if (axis is CustomAxis)
			{
				CustomAxis customAxis = axis as CustomAxis;
				// The recursion ends at the first axis that is not a CustomAxis, or at a missing
				// parent, which yields false.
				result = customAxis.Parent != null && IsYAxis(customAxis.Parent);
			}
			else
			{
				AxesCollection parentCollection = axis.Parent as AxesCollection;
				if (parentCollection == null)
					return false;
				// The cast relies on the collection holding the standard axes in StandardAxis
				// order. Index 2 maps to AxisY and 3 to AxisY2, both true, while 0 and 1 are X
				// axes.
				StandardAxis x = (StandardAxis)parentCollection.IndexOf(axis);
				result = x == StandardAxis.AxisY || x == StandardAxis.AxisY2;
			}
			return result;
		}

		/// <summary>
		/// Builds a new core axis from the current property values on every call. parentAxis goes
		/// to the core constructor, and generation is forwarded to the font, tick and scroll
		/// conversions.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Core.Objects.Axis convertToCore(GrapeCity.QuaveRen.Chart.Core.Objects.Axis parentAxis, int generation)
		{
			GrapeCity.QuaveRen.Chart.Core.Objects.Axis axis = null;
			// Only a Direct axis that is not vertical becomes categorical. For example, an X axis
			// of type Direct yields CategoricalAxis, while the same type on AxisY, or any other
			// type anywhere, yields NumericalAxis.
			if (AxisType != AxisType.Direct || ( AxisType == AxisType.Direct && IsYAxis(this) ) )
			{
				// LogBase is 2 for Logarithmic and 0 for every other type.
				axis = new NumericalAxis(parentAxis, Direction, new LabelFormatter(Root as SharpGraphPropertyHolder))
				{
					IsDisplayScale = DisplayScale,
					LabelScale = Scale,
					LogBase = (AxisType == AxisType.Logarithmic) ? 2 : 0
				};
			}
			else
			{
				axis = new CategoricalAxis(parentAxis, Direction, new LabelFormatter(Root as SharpGraphPropertyHolder));
			}

			axis.ActualMin = Min;
			axis.ActualMax = Max;
			axis.Title = Title;
			axis.TitleFont = TitleFont.getCoreFont(generation);
			axis.MajorTick = MajorTick.getCoreTick(generation);
            // Step is assigned explicitly after the core tick is obtained, so the core tick
            // carries this axis's current step whatever getCoreTick returned.
            axis.MajorTick.Step = MajorTick.Step;
			axis.MinorTick = MinorTick.getCoreTick(generation);
            axis.MinorTick.Step = MinorTick.Step;
			axis.Line = Line;
			axis.ArrowType = (GrapeCity.QuaveRen.Chart.Core.Objects.ArrowType)(int)Arrow;
			axis.LabelFont = LabelFont.getCoreFont(generation);
			// Hidden labels are expressed as a gap of 0. Visible labels use at least 1, so a
			// stored gap of 0 becomes 1 and a gap of 3 stays 3.
			axis.LabelsGap = LabelsVisible ? Math.Max(LabelsGap, 1) : 0;
			axis.LabelFormat = LabelFormat;
			// User labels are copied from Labels.GetLabels() into the core axis's own collection.
			if (Labels != null)
				axis.Labels.CopyFrom(Labels.GetLabels());
			axis.IsAxisInside = LabelsInside;
			axis.LabelsAtBottom = LabelsAtBottom;
			axis.Visible = Visible;
			axis.AutoScale = AutoScaleType.None;
			// AutoScale starts empty and gains one flag per open setting. For example, Min = NaN,
			// Max = 100 and SmartLabels on gives Min | SmartLabels.
			if (double.IsNaN(Min) || double.IsInfinity(Min))
				axis.AutoScale |= AutoScaleType.Min;
			if (double.IsNaN(Max) || double.IsInfinity(Max))
				axis.AutoScale |= AutoScaleType.Max;
			if (this.SmartLabels)
				axis.AutoScale |= AutoScaleType.SmartLabels;

			// A null scroll leaves the core axis's Scroll unassigned.
			if (_scroll != null)
				axis.Scroll = _scroll.GetCoreScroll(generation);

			axis.Position = _position;
			axis.TickOffset = _tickOffset;

			axis.IsStaggerLabels = this._staggerLabels;

			// Mouse Handling
			if (((IMouseEnabled)this).NeedMouseHandling())
				axis.ControlMouseHandler = this;

			return axis;

		}
		#endregion
		#region [ class FilteredTypeConverter]

		/// <summary>
		/// Enum converter for AxisType that lets a designer list only the types valid for the
		/// selected axis or axes.
		/// </summary>
		internal class FilteredTypeConverter : EnumConverter
		{
			/// <summary>
			///		Initializes an instance of TypeConverter.
			/// </summary>
			public FilteredTypeConverter(Type type) : base(type)
			{
			}
			/// <summary>
			///		Retrieves a collection containing a set of standard values
			///		for the data type this validator is designed for.
			/// </summary>
			/// <param name="context">
			///		A formatter context.
			///		This object may be null.
			/// </param>
			/// <returns>
			///		A collection containing a standard set of valid values,
			///		or null.
			///		The default is null, which indicates that a type does not
			///		support a standard set of values.
			/// </returns>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// The full AxisType list is narrowed by Util.filterStandardValuesByValidity, which
				// receives this converter and the designer context.
				return Util.filterStandardValuesByValidity(context,this,base.GetStandardValues(context));
			}
			/// <summary>
			/// Handles a single selected axis, or an array from a multi-selection where every axis
			/// must accept the type. Any other instance accepts every value.
			/// </summary>
			public override bool IsValid(ITypeDescriptorContext context, object value)
			{
				AxisType axisType=(AxisType)value;
				
				if (context.Instance is AxisBase)
				{
					return IsValidAxisType( (AxisBase)context.Instance, axisType );
				}
				else if (context.Instance is Array)
				{
					foreach(object axis in (Array)context.Instance)
					{
						if (!IsValidAxisType((AxisBase)axis, axisType))
							return false;
					}
				}
				return true; 
			}

			private static bool IsValidAxisType( AxisBase axis, AxisType suggestedAxisType )
			{
				// An axis that is not attached to a parent accepts any type.
				if (axis.Parent == null)
				{
					//can't check validity without a parent
					return true;
				}

				// Each Series among the axis's Parents that uses this axis as its AxisX constrains
				// the type: a categorical chart config requires Direct, and any other config
				// forbids it. A series that uses the axis only as a Y axis imposes nothing here.
				foreach(IGraphItem sibling in axis.Parents )
				{
					if( sibling is Series )
					{
						Series series=(Series)sibling;
					
						if( series.AxisX == axis )
						{
							if( series.ChartConfig.IsCategorical )
							{
								if( suggestedAxisType != AxisType.Direct )
									return false;
							}
							else
							{
								if( suggestedAxisType == AxisType.Direct )
									return false;
							}
						}
					}
				}
				return true;
			}
		}
		#endregion


	}
}
