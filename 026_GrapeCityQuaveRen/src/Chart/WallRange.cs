namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.ComponentModel;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using System.Xml;
	
	/// <summary>
	/// WallRange.
	/// </summary>
	[ SerializableAttribute() ]
	[ TypeConverterAttribute( typeof(InternalC.WallRangeTypeConverter) ) ]
	public sealed class WallRange : MouseEnabledComponent, IComparableByProperties
	{
		
		private Backdrop backdrop = null;
		private Border border = null;
		private bool  visible = true;
		private AxisBase	primaryAxis = null;
		private AxesCollection	adjacentAxes = null;
		private bool drawOnTopOfGridLines = false;
		private double startValue = 0.0;
		private double endValue = 0.0;



		#region Internal fields

		/// <summary>
		/// Core WallRange object
		/// </summary>
		[NonSerialized]
		private GrapeCity.QuaveRen.Chart.Core.Objects.WallRange  coreWallRange = null;
		/// <summary>
		/// Current core object generation
		/// </summary>
		[NonSerialized]
		private int  curGeneration = 0;

		#endregion //Internal fields


		#region Methods

		/// <summary>
		/// Copy this object
		/// </summary>
		/// <returns>Copied object</returns>
		public override object Clone()
		{
			// base.Clone copies the fields shallowly, so the backdrop, border and axes list are
			// replaced below to keep the copy from sharing them with this range.
			WallRange wr = (WallRange)base.Clone();
			wr.Backdrop = (Backdrop)this.backdrop.Clone();
			wr.Border = (Border)this.border.Clone();
			// Axes are shared by reference, not cloned, since they belong to the chart areas;
			// unlike the constructor this list is built with the default constructor.
			wr.adjacentAxes = new AxesCollection();
			((IGraphItem)wr.adjacentAxes).AttachParent(wr);
			foreach( AxisBase axis in this.adjacentAxes )
				wr.adjacentAxes.Add(axis);

			// The cached drawing object and its generation are reset so the copy builds its own
			// the first time it is drawn.
			wr.coreWallRange = null;
			wr.curGeneration = 0;
			return (object)wr;
		}//Clone

		protected override bool NeedMouseHandling()
		{
			// Always true, so every range hands itself to its drawing object as the mouse handler.
			return true;
		}//NeedMouseHandling

		#endregion //Methods


		#region Initializing and disposing

		/// <summary>
		/// Constructor
		/// </summary>
		public WallRange()
		{
			// The axes list is attached to this range before the properties are set, so later axis
			// edits mark the range dirty.
			adjacentAxes = new AxesCollection(false);
			((IGraphItem)adjacentAxes).AttachParent(this);
			Backdrop = new Backdrop();
			this.Border = new Border();
		}//WallRange

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="xml">XML string containing object properties</param>
		public WallRange(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Parses the XML on top of a default range; when no context is given a fresh one for
		/// reading is built from the same document.
		/// </summary>
		public WallRange(string xml, GraphXmlSerializationContext context)
			: this()
		{
			var xdoc = new XmlDocument();
			xdoc.Load(new System.IO.StringReader(xml));
			// Only the root element of the document is read, so the XML must hold the
			// WallRange element as its root.
			this.FromXml(xdoc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xdoc, true, false));
		}

		#endregion // Initializing and disposing


		#region Public properties

		/// <summary>
		/// If a WallRange should be attached to one of the axes passed in the
		/// WallRange.AdjacentAxes collection, you must set the 
		/// WallRange.PrimaryAxis property to point the chart engine to whether 
		/// it should be attached to the first or second axis specified 
		/// in the collection.
		/// For example set the WallRange.PrimaryAxis to chart.ChartAreas[0].AxesX.Primary if you want to attach
		/// the WallRange to the axis specified as the first item in the WallRange.AdjacentAxes
		/// collection.
		/// </summary>
		[ Editor(typeof(Editors.AxesSelectEditor), typeof(System.Drawing.Design.UITypeEditor) ) ]
		[DesignerSerializationVisibilityAttribute( DesignerSerializationVisibility.Content )]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_AdjacentAxes")]
		public AxesCollection AdjacentAxes
		{
			get
			{
				return adjacentAxes;
			}
		}

		/// <summary>
		/// If a WallRange should be attached to one only one of the axes you pass to the
		/// WallRange.AdjacentAxes collection, set this property to point the chart engine
		/// to whether is should be attached to the first or second axis specified in the
		/// collection - i.e. for the first AdjacentAxes item this property shoud be set to
		/// chart.ChartAreas[0].Axes.Primary (please see the appropriate code snippet below).
		/// Leave it unset if you select both axes.
		/// </summary>
		[ DefaultValue(null) ]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_PrimaryAxis")]
		public AxisBase PrimaryAxis
		{
			get
			{
				return this.primaryAxis;
			}
			set
			{
				// Compared by reference, so assigning the same axis again raises no change notice.
				if (!object.ReferenceEquals(this.primaryAxis,value))
				{
					this.primaryAxis = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Indicates whether Displayed WallRange should be interlaced by Gridlines.
		/// </summary>
		[DefaultValue( false )]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_DrawOnTopOfGridLines")]
		public bool DrawOnTopOfGridLines 
		{
			get 
			{
				return drawOnTopOfGridLines;
			}

			set 
			{
				if (drawOnTopOfGridLines != value)
				{
					drawOnTopOfGridLines = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		/// <summary>
		/// Specifies the WallRange starting value.
		/// </summary>
		[TypeConverter(typeof(DoubleConverter))]
		[DefaultValue( 0.0 )]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_StartValue")]
		public double StartValue 
		{
			get 
			{
				return startValue;
			}

			set 
			{
				if (startValue != value)
				{
					startValue = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		
		/// <summary>
		/// Specifies the WallRange ending.
		/// </summary>
		[TypeConverter(typeof(DoubleConverter))]
		[DefaultValue( 0.0 )]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_EndValue")]
		public double EndValue 
		{
			get 
			{
				return endValue;
			}

			set 
			{
				if (endValue != value)
				{
					endValue = value;
					NotifyOnAnyPropertyChange( value );
				}
			}
		}

		[ DefaultValue(typeof (Backdrop), "(Default)") ]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_Backdrop")]
		public Backdrop Backdrop
		{
			get 
			{
                return backdrop;

			}
			set
			{
				// Compared with the != operator; setting the same instance raises no notice, and a
				// null value is stored as is although Clone and ToCoreObject call into it.
				if( backdrop != value)
				{
					backdrop = value;
					this.NotifyOnAnyPropertyChange( value );
				}
			}
		}//Backdrop


		/// <summary>
		///  Specifies whether the WallRange is visible.
		/// </summary>
		[ DefaultValue(true)]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_Visible")]
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				if (visible != value)
				{
					this.visible = value;
					this.NotifyOnAnyPropertyChange( value );
				}
			}
		}
		/// <summary>
		/// Specifies the WallRange border.
		/// </summary>
		[ DefaultValue(typeof (Border), "(Default)") ]
		[RefreshPropertiesAttribute(RefreshProperties.All)]
		[GrapeCity.QuaveRen.Chart.Globalization.SRCategoryAttribute("WallRange"),
		GrapeCity.QuaveRen.Chart.Globalization.SRDescriptionAttribute("WallRange_Border")]
		public Border Border
		{
			get
			{
				return border;
			}
			set
			{
				if(border!=value)
				{
					border = value;
					this.NotifyOnAnyPropertyChange( value );
				}
			}
		}

		#endregion // Public properties


		#region Internal properties

		/// <summary>
		/// Returns core rasterizeable element
		/// <seealso cref="GrapeCity.QuaveRen.Chart.Core.Objects.CoreObject"/>
		/// </summary>
		/// <param name="generation">Core object generation index</param>
		/// <returns>Core WallRange object</returns>
		internal override Core.Objects.CoreObject ToCoreObject( int generation )
		{
			// Rebuilds when dirty, when nothing is cached yet, or when a nonzero generation
			// differs from the cached one; generation 0 reuses the cache when nothing has changed.
			if( ((IGraphItem)this).IsDirty || this.coreWallRange==null || (generation!=0 && generation!=this.curGeneration) )
			{
				this.coreWallRange = new GrapeCity.QuaveRen.Chart.Core.Objects.WallRange();
				
				this.coreWallRange.Border = this.Border.getCoreBorder(generation);
				this.coreWallRange.Backdrop = (GrapeCity.QuaveRen.Chart.Core.Objects.Backdrop)Backdrop.GetCoreObject( generation );
				this.coreWallRange.Visible = this.Visible;
				this.coreWallRange.AdjacentAxes = this.AdjacentAxes.getCoreAxesCollection(generation);
				this.coreWallRange.DrawOnTopOfGridLines = this.DrawOnTopOfGridLines;
				this.coreWallRange.EndValue = this.EndValue;
				// A null primary axis is passed on as null, meaning the range is not tied to one
				// adjacent axis.
				this.coreWallRange.PrimaryAxis = this.PrimaryAxis==null ? null : (Core.Objects.Axis)(this.PrimaryAxis.GetCoreObject( generation ));
				this.coreWallRange.StartValue = this.StartValue;
				
				if( ((IMouseEnabled)this).NeedMouseHandling() )
					this.coreWallRange.ControlMouseHandler = this;

				this.ApplyAASettingsToCoreObject( this.coreWallRange );

				((IGraphItem)this).IsDirty = false;
				this.curGeneration = generation;
			}
			return this.coreWallRange;
		}//ToCoreObject

		#endregion // Internal properties

		#region IComparableByProperties Members

		bool IComparableByProperties.EqualsByProperties(object obj)
		{
			if (obj is WallRange)
			{
				WallRange wallRange = (WallRange)obj;
				bool inequal = false;
				// Despite its name, inequal is true when every plain property matches; only then
				// are the axes compared.
				if (!AASettingsEqual(wallRange) ||
					!this.Backdrop.Equals(wallRange.Backdrop) ||
					!this.Border.Equals(wallRange.Border) ||
					this.Visible != wallRange.Visible ||
					!object.Equals(this.PrimaryAxis, wallRange.PrimaryAxis) ||
					this.DrawOnTopOfGridLines != wallRange.DrawOnTopOfGridLines ||
					!this.StartValue.Equals(wallRange.StartValue) ||
					!this.EndValue.Equals(wallRange.EndValue))
					inequal = false;
				else
					inequal = true;

				if (inequal)
				{
					// Axes are compared as a set in any order: same count and each of this range's
					// axes found in the other.
					if (this.AdjacentAxes.Count != wallRange.AdjacentAxes.Count)
						return false;

					foreach (AxisBase axis in this.AdjacentAxes)
					{
						if (!wallRange.AdjacentAxes.Contains(axis))
							return false;
					}
				}
					
				return inequal;
			}
			else
			{
				// A non-WallRange argument falls back to reference equality.
				return base.Equals(obj);
			}
		}

		#endregion
	}//WallRange
}//GrapeCity.QuaveRen.Chart
