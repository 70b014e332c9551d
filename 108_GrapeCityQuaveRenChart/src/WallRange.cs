using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	///     Defines a <see cref="WallRange"/> of a chart that contains irregular axis value ranges.
	/// </summary>
	[TypeConverter(typeof(WallRangeConverter))]
    [Serializable]
    public sealed class WallRange : MouseEnabledComponent, IComparableByProperties
	{
		#region Fields

		/// <summary>
		/// The backdrop of the wall range
		/// </summary>
		Backdrop backdrop;

		/// <summary>
		/// The border for the wall range
		/// </summary>
		Border border;

		/// <summary>
		/// The primary <see cref="AxisBase"/> axis to connect the <see cref="WallRange"/> to.
		/// </summary>
		AxisBase primaryAxis;

		/// <summary>
		/// The <see cref="AxesCollection"/> which affect the <see cref="WallRange"/>.
		/// </summary>
		AxesCollection adjacentAxes;

		/// <summary>
		/// Draw on top of gridlines
		/// </summary>
		bool drawOnTopOfGridLines;

		/// <summary>
		/// The starting value for the wall range.
		/// </summary>
		double startValue;

		/// <summary>
		/// The ending value for the wall range.
		/// </summary>
		double endValue;

		/// <summary>
		/// True if the wall range is visible
		/// </summary>
		bool visible = true;


        [NonSerialized]
        private WallPoint cachedWallRange;
        [NonSerialized]
        private int lastRasterizationCode;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WallRange"/> class using th evalues provided.
        /// </summary>
        public WallRange()
		{
			// The constructor's collection is built with false; the clone's is built with the
			// default constructor.
			this.adjacentAxes = new AxesCollection(false);
            ((IGraphItem)this.adjacentAxes).AttachParent(this);
			this.Backdrop = new Backdrop();
			this.Border = new Border();
		}


        /// <summary>
        /// Initializes a new instance of the <see cref="WallRange"/> class using th evalues provided.
        /// </summary>
        /// <param name="xml"><see cref="WallRange"/> serialized to xml</param>
        public WallRange(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WallRange"/> class using th evalues provided.
        /// </summary>
        /// <param name="xml"><see cref="WallRange"/> serialized to xml</param>
        /// <param name="context">The context.</param>
        public WallRange(string xml, GraphXmlSerializationContext context) : this()
        {
           
            XmlDocument doc = new XmlDocument();
            doc.Load(new System.IO.StringReader(xml));
            this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

		#endregion Constructors and destructor

		#region Public Properties

        /// <summary>
        /// If Chart.UseXmlSerializationForClone == true this implementation returns an
        /// instance with a copy of all supported Property in this Object. 
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            WallRange obj = (WallRange)base.Clone();

            obj.Backdrop = (Backdrop)this.backdrop.Clone();
            obj.Border = (Border)this.border.Clone();
            // The clone gets a fresh collection that holds the same axis instances, not copies of
            // them.
            obj.adjacentAxes = new AxesCollection();
            ((IGraphItem)obj.adjacentAxes).AttachParent(obj);
            foreach (AxisBase item in this.adjacentAxes)
            {
                obj.adjacentAxes.Add(item);
            }

            obj.cachedWallRange = null;
            obj.lastRasterizationCode = 0;
            return obj;
        }

        /// <summary>
        /// Wall ranges always take part in mouse handling.
        /// </summary>
        protected override bool NeedMouseHandling()
        {
            // Always true, so every cached WallPoint carries a reference back to this range.
            return true;
        }

        /// <summary>
		///  Gets a collection of <see cref="AxisBase"/> objects which affect this <see cref="WallRange"/>
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_AdjacentAxes")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.AxesSelectEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public AxesCollection AdjacentAxes
		{
			get
			{
				return this.adjacentAxes;
			}
		}

		/// <summary>
		/// Gets or sets the primary <see cref="AxisBase"/> which this <see cref="WallRange"/> will be rendered relative to.
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_PrimaryAxis")]
		[DefaultValue(null)]
		public AxisBase PrimaryAxis
		{
			get { return primaryAxis; }
			set
			{
				if (primaryAxis != value)
				{
					primaryAxis = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the <see cref="WallRange"/> should be rendered over the top of gridlines.
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_DrawOnTopOfGridLines")]
		[DefaultValue(false)]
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
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the start value of the <see cref="WallRange"/> - the value where the 
		/// <see cref="WallRange"/> begins on the axis represented.
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_StartValue")]
		[DefaultValue(0d)]
		[TypeConverter(typeof(DoubleConverter))]
		public double StartValue
		{
			get { return startValue; }
			set
			{
				if (startValue != value)
				{
					startValue = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the end value of the <see cref="WallRange"/> - the value where the 
		/// <see cref="WallRange"/> ends on the axis represented.
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_EndValue")]
		[DefaultValue(0d)]
		[TypeConverter(typeof(DoubleConverter))]
		public double EndValue
		{
			get { return endValue; }
			set
			{
				if (endValue != value)
				{
					endValue = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// A <see cref="Backdrop"/> object describing the style/graphical image to paint 
		/// the interior of the <see cref="WallRange"/> area.
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Backdrop), "(Default)")]
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set
			{
				// Unlike Title, null is stored as is here; GetRenderData and Clone would then
				// dereference it.
				if (backdrop != value)
				{
					backdrop = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

        /// <summary>
        /// Gets or sets whether the wall range is visible in the chart area.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

		/// <summary>
		/// Gets a <see cref="Border"/> defining the border of the <see cref="WallRange"/>
		/// </summary>
		[LocalizedCategory("Category_WallRange")]
		[LocalizedDescription("Description_WallRange_Border")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Border), "(Default)")]
		public Border Border
		{
			get { return border; }
			set
			{
				if (border != value)
				{
					border = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}
		#endregion

		#region Public methods

        internal override ElementBase GetRenderData(int rasterizationCode)
        {
            // Same rule as for titles: rebuild when dirty, uncached, or when a nonzero
            // rasterization code differs from the last one used.
            if (((IGraphItem)this).IsDirty || cachedWallRange == null || rasterizationCode != 0 && rasterizationCode != lastRasterizationCode)
            {
                cachedWallRange = new WallPoint
                {
                    border = this.Border.GetCachedItem(rasterizationCode),
                    back = (BackdropElement)this.Backdrop.GetRasterization(rasterizationCode),
                    visible = this.Visible,
                    adjAxes = this.AdjacentAxes.GetAxisData(rasterizationCode),
                    drawInFront = this.DrawOnTopOfGridLines,
                    endValue = this.EndValue,
                    primAxis = this.PrimaryAxis == null ? null : (AxisBase2)this.PrimaryAxis.GetRasterization(rasterizationCode),
                    startValue = this.StartValue,
                };

                if (((IMouseEnabled)this).NeedMouseHandling())
                {
                    cachedWallRange.chartElement = this;
                }
                // Unlike Title, appearance is applied only when the cache is rebuilt, so a cache
                // hit returns the previously applied appearance.
                ApplyAppearanceDefinition(cachedWallRange);
                ((IGraphItem)this).IsDirty = false;
                // Stored after the rebuild so later calls with the same code hit the cache.
                lastRasterizationCode = rasterizationCode;
            }
            return cachedWallRange;
        }

		#endregion

        /// <summary>
        /// Computed once per type: every public instance property without GraphXmlNonSerializable;
        /// Name is included through inheritance.
        /// </summary>
        private static readonly PropertyInfo[] AllProperties =
            (from PropertyInfo propertyInfo in typeof(WallRange).GetProperties(BindingFlags.Instance | BindingFlags.Public)
             where Attribute.GetCustomAttribute(propertyInfo, typeof(GraphXmlNonSerializableAttribute)) == null
             select propertyInfo).ToArray();

        internal override PropertyInfo[] GetSerializableProperties(GraphXmlSerializationContext context)
        {
            return AllProperties;
        }

        bool IComparableByProperties.IsEquivalentTo(object obj)
        {
            WallRange o;
            if (obj is WallRange)
            {
                o = (WallRange)obj;
                // PrimaryAxis is compared with object.Equals so two null axes count as equal.
                if (this.AASettingsEqual(o) &&
                    this.Backdrop.Equals(o.Backdrop) &&
                    this.Border.Equals(o.Border) &&
                    this.Visible.Equals(o.Visible) &&
                    object.Equals(this.PrimaryAxis, o.PrimaryAxis) &&
                    this.DrawOnTopOfGridLines.Equals(o.DrawOnTopOfGridLines) &&
                    this.StartValue.Equals(o.StartValue) &&
                    this.EndValue.Equals(o.EndValue))
                {
                    // Compares adjacent axes as sets by containment; order is ignored, and
                    // duplicates can make unequal lists compare equal when counts match.
                    if (this.AdjacentAxes.Count != o.AdjacentAxes.Count)
                    {
                        return false;
                    }
                    foreach (AxisBase item in this.AdjacentAxes)
                    {
                        if (!o.AdjacentAxes.Contains(item))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            else
            {
                // Non-WallRange arguments fall back to reference equality from the base.
                return base.Equals(obj);
            }
        }
    }
}
