/*
 * Holds the user-facing settings shared by chart axes (range, title, ticks, line, label layout and
 * format, scale, scroll and visibility) and turns them into a core-layer axis for rendering. Most
 * setters ignore a value equal to the current one and otherwise call NotifyOnAnyPropertyChange;
 * some first validate and throw on bad input. convertToCore chooses a numerical or categorical
 * core axis, copies each setting onto it, and derives auto-scale flags from NaN or infinite
 * limits. Xml round-trips the object through the XML serializer. The nested FilteredTypeConverter
 * limits the AxisType values a designer accepts to those that fit the series using the axis.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Core.CoreUtil;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using ChartGraphics = GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// This class provides abstract base for <see cref="Axis"/> class and is provided just for a convenience.
	/// You cannot inherit AxisBase in user code.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( AxisBaseTypeConverter ) )]

	public abstract class AxisBase: MouseEnabledComponent
	{
		#region constructors
		/// <summary>
		/// Creates each owned sub-object so the getters start out non-null. The minor tick defaults
		/// to step 0.5 and length 5, and the labels collection is attached to this axis as its
		/// parent.
		/// </summary>
		protected AxisBase()
		{
			_labels = new LabelsCollection();
			( (IGraphItem)_labels ).AttachParent( this );
			TitleFont = new FontInfo();
			MajorTick = new Tick();
			MinorTick = new Tick { Step = 0.5, Length = 5 };
			Line = new ChartGraphics.Line();
			LabelFont = new FontInfo();
			Scroll = new AxisScroll();
		}

		/// <summary>
		/// Assigns the copies through the property setters, so the clone receives the same change
		/// notifications a user assignment would cause. The cloned labels are attached to the clone
		/// as their parent.
		/// </summary>
		protected void CloneTo( AxisBase clone )
		{
			clone.TitleFont = (FontInfo)_titleFont.Clone();
			clone.MajorTick = (Tick)_majorTick.Clone();
			clone.MinorTick = (Tick)_minorTick.Clone();
			clone.Line = (ChartGraphics.Line)_line.Clone();
			clone.LabelFont = (FontInfo)_labelFont.Clone();
			clone.Scroll = (AxisScroll)_scroll.Clone();

			clone._labels = (LabelsCollection)_labels.Clone();
			( (IGraphItem)clone._labels ).AttachParent( clone );
		}
		#endregion


		/// <summary>
		/// XML representation of the general description of object.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		[GraphXmlNonSerializable]
		public string Xml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				// The root element is named with the namespace-qualified type name, and the Parent
				// and Name properties are left out of the output.
				XmlNode node = ToXml( GetType().Namespace + "." + GetType().Name, new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false ), new string[] { "Parent", "Name" } );
				doc.AppendChild( node );
				return doc.InnerXml;
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				doc.Load( new StringReader( value ) );
				// Only the root element of the document is read, so the string must hold a single
				// root element.
				FromXml( doc.DocumentElement, new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) );
			}
		}

		/// <summary>
		/// Does nothing for an axis with no parent. Otherwise, if the last entry in Parents is an
		/// Item, validation runs on that Item rather than on the axis alone.
		/// </summary>
		protected override void CheckPropertiesValidityImpl( SharpGraph control )
		{
			if( Parent == null )
				return;

			Item item = Parents[Parents.Length - 1] as Item;
			if( item != null )
				item.CheckPropertiesValidity();
		}

		[TypeConverter(typeof(DoubleConverterWithAuto))]
		[DefaultValue( double.NaN )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription( "Axis_TickOffset" )]
		public double TickOffset
		{
			get
			{
				return _tickOffset;
			}
			// Unlike the other setters, this one stores the value without comparing it and without
			// calling NotifyOnAnyPropertyChange.
			set
			{
				_tickOffset = value;
			}
		}

		[SRDescription( "Axis_Position" )]
		[DefaultValue( double.NaN )]
		[TypeConverter( typeof( DoubleConverterWithAuto ) )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public double Position
		{
			get { return _position;	}
			set
			{
				// NaN never equals itself, so assigning NaN while the value is already NaN still
				// counts as a change and sends a notification.
				if( _position != value )
				{
					_position = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}
		[SRDescription("Axis_SmartLabels")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool SmartLabels
		{
			get
			{
				return _smartLabels;
			}
			set
			{
				if ( _smartLabels != value )
				{
					_smartLabels = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DefaultValue( typeof( ArrowType ), "None" )]
		[SRDescription( "Axis_Arrow" )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrowType Arrow
		{
			get { return _arrow; }
			set
			{
				// Rejects any value outside the enum's defined members, such as an arbitrary
				// integer cast to ArrowType, before comparing it with the current value.
				if ( !Enum.IsDefined( typeof( ArrowType ), value ) )
					throw new InvalidEnumArgumentException( "Arrow", (int)value, typeof( ArrowType ) );
				if ( _arrow != value )
				{
					_arrow = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties( RefreshProperties.All )]
		[TypeConverter( typeof( FilteredTypeConverter ) )]
		[SRDescription( "Axis_AxisType" )]
		[DefaultValue( typeof( AxisType ), "Numerical" )]
		public AxisType AxisType
		{
			get { return _axisType; }
			set
			{
				if ( !Enum.IsDefined( typeof( AxisType ), value ) )
					throw new InvalidEnumArgumentException( "Type", (int)value, typeof( AxisType ) );

				if ( _axisType != value )
				{
					var oldValue = _axisType;
					_axisType = value;
					NotifyOnAnyPropertyChange( value );
					// Validity is checked only after the new type is stored and the change
					// notified. If that check throws ArgumentException, the old type is restored
					// and the exception rethrown, but the notification already sent is not undone.
					try
					{
						CheckPropertiesValidity();
					}
					catch ( ArgumentException e )
					{
						_axisType = oldValue;
						throw e;
					}
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter( typeof( DoubleConverterWithAuto ) )]
		[DefaultValue( double.NaN )]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_Min" )]
		public double Min
		{
			get { return _min; }
			set
			{
				// A NaN or infinite minimum makes convertToCore add AutoScaleType.Min. As with
				// Position, assigning NaN over NaN still notifies.
				if ( _min != value )
				{
					_min = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( double.NaN )]
		[TypeConverter( typeof( DoubleConverterWithAuto ) )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription( "Axis_Max" )]
		public double Max
		{
			get { return _max; }
			set
			{
				// A NaN or infinite maximum makes convertToCore add AutoScaleType.Max. Assigning
				// NaN over NaN still notifies.
				if ( _max != value )
				{
					_max = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Internal only, and passed to the core axis constructor in convertToCore.
		/// </summary>
		internal AxisDirection Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				if( _direction != value )
				{
					_direction = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DefaultValue( "" )]
		[Localizable( true )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_Title" )]
		public string Title
		{
			get { return _title; }
			set
			{
				if ( _title != value )
				{
					_title = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_TitleFont" )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( typeof( FontInfo ), "(Default)" )]
		public FontInfo TitleFont
		{
			get { return _titleFont; }
			set
			{
				// Null is replaced by a new default font. The comparison is by reference, so
				// assigning the same instance does nothing, while an equal but distinct instance
				// still notifies.
				var font = value;
				if( null == font )
					font = new FontInfo();
				if( (object)_titleFont != (object)font )
				{
					_titleFont = font;
					NotifyOnAnyPropertyChange( font );
				}
			}
		}

		[DefaultValue( typeof( Tick ), "(Default)" )]
		[SRDescription( "Axis_MajorTick" )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Tick MajorTick
		{
			get { return _majorTick; }
			set
			{
				// Rejects null. Unlike the font and line setters, it does not compare values and
				// notifies on every assignment, even of the same instance.
				if( null == value )
					throw new ArgumentNullException( "MajorTick" );

				_majorTick = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( typeof( Tick ), "(Default)" )]
		[SRDescription( "Axis_MinorTick" )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Tick MinorTick
		{
			get { return _minorTick; }
			set
			{
				if( null == value )
					throw new ArgumentNullException( "MinorTick" );

				_minorTick = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_Line" )]
		[DefaultValue( typeof( ChartGraphics.Line ), "(Default)" )]
		public ChartGraphics.Line Line
		{
			get { return _line; }
			set
			{
				// Follows the same rule as the font setters: null becomes a new default Line, and
				// the change test is by reference.
				var line = value;
				if( null == line )
					line = new ChartGraphics.Line();
				if( (object)_line != (object)line )
				{
					_line = line;
					NotifyOnAnyPropertyChange( line );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription( "Axis_LabelFont" )]
		[DefaultValue( typeof( FontInfo ), "(Default)" )]
		[RefreshProperties( RefreshProperties.All )]
		public FontInfo LabelFont
		{
			get { return _labelFont; }
			set
			{
				var font = value;
				if( null == font )
					font = new FontInfo();
				if( (object)_labelFont != (object)font )
				{
					_labelFont = font;
					NotifyOnAnyPropertyChange( font );
				}
			}
		}

		[SRDescription( "Axis_LabelsGap" )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( 1 )]
		public int LabelsGap
		{
			get { return _labelsGap; }
			set
			{
				// Zero is accepted. convertToCore raises any gap to at least 1 while labels are
				// visible and sends 0 when they are hidden.
				if ( value < 0 )
					throw new ArgumentException( SR.GetString( "Exception_Argument_InvalidValueNegative",
						value, "LabelsGap" ), "LabelsGap" );
				if ( _labelsGap != value )
				{
					_labelsGap = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_LabelFormat" )]
		[DefaultValue( "{0}" )]
		public string LabelFormat
		{
			get { return _labelFormat; }
			set
			{
				if ( _labelFormat != value )
				{
					// check that format is correct
					string.Format( value, new object() );

					_labelFormat = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription( "Axis_Labels" )]
		public LabelsCollection Labels
		{
			// Read-only. The collection is created in the constructor and replaced only by CloneTo
			// on a clone.
			get { return _labels; }
		}

		[DefaultValue( false )]
		[SRDescription( "Axis_LabelsInside" )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LabelsInside
		{
			get { return _isLabelsInside; }
			set
			{
				if ( _isLabelsInside != value )
				{
					_isLabelsInside = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_LabelsAtBottom" )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( false )]
		public bool LabelsAtBottom
		{
			get { return _areLabelsForceBottom; }
			set
			{
				if( _areLabelsForceBottom != value )
				{
					_areLabelsForceBottom = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[SRDescription( "Axis_LabelsVisible" )]
		[RefreshProperties( RefreshProperties.All )]
		[DefaultValue( true )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LabelsVisible
		{
			get { return _labelsVisible; }
			set
			{
				if ( _labelsVisible != value )
				{
					_labelsVisible = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DefaultValue( 1.0 )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter( typeof( DoubleConverter ) )]
		[SRDescription( "Axis_Scale" )]
		public double Scale
		{
			get { return _labelScale; }
			set
			{
				// Accepts only exact powers of ten. Log10(100) is 2 with remainder 0, so 100
				// passes, while Log10(50) is about 1.699 and throws. Zero and negative values give
				// a NaN remainder, which is not 0, so they throw too.
				if ( 0 != Math.IEEERemainder( Math.Log10( value ), 1 ) )
					throw new ArgumentException(
						SR.GetString( "Exception_Argument_InvalidAxisScaleValue", value, "Scale" ),
						"Scale" );

				if ( _labelScale != value )
				{
					_labelScale = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( false )]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_DisplayScale" )]
		public bool DisplayScale
		{
			get { return _displayScale; }
			set
			{
				if ( _displayScale != value )
				{
					_displayScale = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[SRDescription( "Axis_Visible" )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( true )]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if ( _visible != value )
				{
					_visible = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( false )]
		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_StaggerLabels" )]
		public bool StaggerLabels
		{
			get { return _staggerLabels; }
			set
			{
				if ( _staggerLabels != value )
				{
					_staggerLabels = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[RefreshProperties( RefreshProperties.All )]
		[SRDescription( "Axis_Scroll" )]
		internal AxisScroll Scroll
		{
			get { return _scroll; }
			// Accepts null without checking. convertToCore then skips the scroll, and
			// ShouldSerializeScroll reports that it should be serialized.
			set
			{
				_scroll = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <summary>
		/// The ShouldSerialize prefix lets component-model serialization find this method by name.
		/// It returns true when the scroll is null or differs from its defaults.
		/// </summary>
		protected virtual bool ShouldSerializeScroll()
		{
			if( null == _scroll )
				return true;
			return !_scroll.IsDefault();
		}

		/// <summary>
		/// A custom axis takes the answer from its parent axis, recursively, and is false when it
		/// has no parent. A standard axis is a Y axis when its index in the parent AxesCollection,
		/// cast to StandardAxis, is AxisY or AxisY2. An axis outside any AxesCollection is false.
		/// </summary>
		private static bool IsYAxis( AxisBase axis )
		{
			bool isYAxis = false;
			CustomAxis customAxis = axis as CustomAxis;
			if( null != customAxis )
				// we resolve the case when customAxis.Parent is null in IsValid
				isYAxis = customAxis.Parent != null && IsYAxis( customAxis.Parent );
			else
			{
				AxesCollection ac = ( (IGraphItem)axis ).Parent as AxesCollection;
				if( ac == null )
					return false;
				StandardAxis index = (StandardAxis)ac.IndexOf( axis );
				isYAxis = index == StandardAxis.AxisY || index == StandardAxis.AxisY2;
			}
			return isYAxis;
		}

		internal Core.Objects.Axis convertToCore( Core.Objects.Axis parentAxis, int generation )
		{
			Core.Objects.Axis core;
			// Categorical is honored only for axes that are not Y axes. For example, a Categorical
			// AxisY still gets a NumericalAxis. LogBase is 2 for Logarithmic and 0 for every other
			// type.
			if ( AxisType != Chart.AxisType.Categorical || ( AxisType == Chart.AxisType.Categorical && IsYAxis( this ) ) )
			{
				core = new NumericalAxis( parentAxis, Direction, new LabelFormatter( Root as SharpGraphPropertyHolder ) )
				{
					IsDisplayScale = ( DisplayScale ),
					LabelScale = ( Scale ),
					LogBase = AxisType == Chart.AxisType.Logarithmic ? 2 : 0
				};
			}
			else
			{
				// The categorical core axis gets none of the scale or log-base settings.
				core = new CategoricalAxis( parentAxis, Direction, new LabelFormatter( Root as SharpGraphPropertyHolder ) );
			}

			core.ActualMin = Min;
			core.ActualMax = Max;
			core.Title = ( Title );
			core.TitleFont = ( TitleFont.getCoreFont( generation ) );
			core.MajorTick = ( MajorTick.getCoreTick( generation ) );
			// The step is copied again onto the core tick returned by getCoreTick.
			core.MajorTick.Step = ( MajorTick.Step );
			core.MinorTick = ( MinorTick.getCoreTick( generation ) );
			core.MinorTick.Step = ( MinorTick.Step );
			core.Line = ( Line );
			core.ArrowType = ( (Core.Objects.ArrowType)Arrow );
			core.LabelFont = ( LabelFont.getCoreFont( generation ) );
			// For example, a gap of 0 with visible labels becomes 1, a gap of 3 stays 3, and
			// hidden labels always give 0.
			core.LabelsGap = ( LabelsVisible ? Math.Max( LabelsGap, 1 ) : 0 );
			core.LabelFormat = ( LabelFormat );
			if ( Labels != null )
				core.Labels.CopyFrom( Labels.GetLabels() );
			core.IsAxisInside = ( LabelsInside );
			core.LabelsAtBottom = ( LabelsAtBottom );
			core.Visible = ( Visible );
			// Starts with no flags and adds one for each automatic part. For example, Min NaN, Max
			// 100 and SmartLabels true give Min | SmartLabels.
			core.AutoScale = AutoScaleType.None;
			if ( Double.IsNaN( Min ) || Double.IsInfinity( Min ) )
				core.AutoScale |= AutoScaleType.Min;
			if ( Double.IsNaN( Max ) || Double.IsInfinity( Max ) )
				core.AutoScale |= AutoScaleType.Max;
			if ( SmartLabels )
				core.AutoScale |= AutoScaleType.SmartLabels;
			if ( _scroll != null )
				core.Scroll = ( _scroll.GetCoreScroll( generation ) );
			core.Position = ( _position );
			core.TickOffset = ( _tickOffset );
			core.IsStaggerLabels = ( _staggerLabels );
			// The axis is registered as the core object's mouse handler only when it reports that
			// it needs mouse handling.
			if ( ( (IMouseEnabled)this ).NeedMouseHandling() )
				core.ControlMouseHandler = this;
			return core;
		}

		/// <summary>
		/// Enum converter for AxisType. It passes the base values through
		/// Util.filterStandardValuesByValidity, and its IsValid checks a suggested type against one
		/// axis or against every axis in a multi-selection.
		/// </summary>
		internal class FilteredTypeConverter: EnumConverter
		{
			public FilteredTypeConverter( Type type ) : base( type ) { }

			public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
			{
				return Util.filterStandardValuesByValidity( context, this, base.GetStandardValues( context ) );
			}

			public override bool IsValid( ITypeDescriptorContext context, object value )
			{
				// The cast throws if the value is not an AxisType. Instances that are neither an
				// axis nor an array are treated as valid.
				AxisType axisType = (AxisType)value;
				if ( context.Instance is AxisBase )
				{
					return IsValidAxisType( (AxisBase)context.Instance, axisType );
				}
				else if ( context.Instance is Array )
				{
					foreach ( AxisBase axisBase in (Array)context.Instance )
					{
						if ( !IsValidAxisType( axisBase, axisType ) )
							return false;
					}
				}
				return true;
			}

			/// <summary>
			/// For each series among the axis's parents that uses this axis as AxisX, a categorical
			/// chart requires Categorical and a non-categorical chart forbids it. An axis with no
			/// parent, or one that no series uses as its X axis, accepts any type.
			/// </summary>
			static bool IsValidAxisType( AxisBase axis, AxisType suggestedAxisType )
			{
				if ( axis.Parent == null )
					return true;

				foreach ( IGraphItem parent in axis.Parents )
				{
					Series series = parent as Series;

					if ( series != null && (object)series.AxisX == (object)axis )
					{
						if ( series.ChartConfig.IsCategorical )
						{
							if ( suggestedAxisType != AxisType.Categorical )
								return false;
						}
						else if ( suggestedAxisType == AxisType.Categorical )
							return false;
					}
				}

				return true;
			}
		}

		#region private fields
		/// <summary>
		/// NaN limits mean the range is chosen automatically; see the auto-scale flags in
		/// convertToCore.
		/// </summary>
		private double _min = Double.NaN;
		private double _max = Double.NaN;
		private AxisDirection _direction;
		private string _title = "";
		private FontInfo _titleFont;
		private Tick _majorTick;
		private Tick _minorTick;
		private ChartGraphics.Line _line;
		private FontInfo _labelFont;
		private int _labelsGap = 1;
		private string _labelFormat = "{0}";
		private LabelsCollection _labels;
		private bool _isLabelsInside;
		private bool _areLabelsForceBottom;
		private double _labelScale = 1;
		private bool _displayScale;
		private AxisType _axisType = AxisType.Numerical;
		private bool _visible = true;
		private bool _labelsVisible = true;
		private ArrowType _arrow;
		private bool _smartLabels = true;
		private AxisScroll _scroll;
		/// <summary>
		/// NaN defaults match the DefaultValue attributes on Position and TickOffset.
		/// </summary>
		private double _position = Double.NaN;
		private double _tickOffset = Double.NaN;
		private bool _staggerLabels;
		#endregion

		/// <summary>
		/// Cached core object managed by Axis.ToCoreObject. It is excluded from serialization and
		/// cleared on Axis.Clone.
		/// </summary>
		[NonSerialized]
		internal Core.Objects.Axis coreAxis;
	}
}
