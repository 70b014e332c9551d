using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Represents the wall range present on a <see cref="Graph"/>.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(WallRangeConverter))]
	public sealed class WallRange : MouseEnabledComponent, IComparableByProperties
    {
        Backdrop backdrop;
        Border border;
        AxesCollection adjacentAxes;
        AxisBase primaryAxis;
        bool drawOnTopOfGridLines;
        double startValue;
        double endValue;
        bool visible = true;

        [NonSerialized]
        private TickMarkAnnotation cachedSerieInfo;

        [NonSerialized]
        private int cachedDrawingTag;

        /// <summary>
        /// Clones the range with its own backdrop and border copies and a fresh adjacent-axes
        /// collection bound to the clone. The axes themselves are shared, not copied, and the
        /// render cache is reset so the clone rebuilds its snapshot on first draw.
        /// </summary>
        public override object Clone()
        {
            var clonedWallRange = (WallRange) base.Clone();

            clonedWallRange.Backdrop = (Backdrop)backdrop.Clone();

            clonedWallRange.Border = (Border)border.Clone();

            // A new collection is required because the base clone would leave the copy pointing at
            // this instance's collection, whose parent is the original range.
            clonedWallRange.adjacentAxes = new AxesCollection(false);
            ((IGraphItem)clonedWallRange.adjacentAxes).AttachParent(clonedWallRange);

            // Axes are added by reference, so the clone and the original refer to the same axis
            // objects.
            foreach (AxisBase axisBase in adjacentAxes)
                clonedWallRange.adjacentAxes.Add(axisBase);

            // Clearing the cache forces the first render of the clone to build its own annotation
            // instead of reusing the original's.
            clonedWallRange.cachedSerieInfo = null;
            clonedWallRange.cachedDrawingTag = 0;

            return clonedWallRange;
        }

        /// <summary>
        /// Wall ranges always take part in mouse handling, so every render snapshot carries this
        /// range as its mouse handler.
        /// </summary>
        protected override bool NeedMouseHandling()
        {
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WallRange"/> class.
        /// </summary>
        public WallRange()
        {
            // The collection is attached to this range so that changes to the adjacent axes can
            // reach the range.
            this.adjacentAxes = new AxesCollection(false);
            ((IGraphItem)this.adjacentAxes).AttachParent(this);
            
            // Backdrop and Border are never null after construction. Clone, the render snapshot
            // and MatchesProperties all dereference them without a check.
            this.Backdrop = new Backdrop();
            this.Border = new Border();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="WallRange"/> based on an XML string.
        /// </summary>
        /// <param name="xml">XML string that represents the ranges on a <see cref="Graph"/>.</param>
		public WallRange(string xml)
			: this(xml, null)
		{
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WallRange"/> class with the <see cref="GraphXmlSerializationContext"/> setting.
        /// </summary>
        /// <param name="xml">XML string that represents the chart wall range.</param>
        /// <param name="context">The <see cref="GraphXmlSerializationContext"/> object to add to the <see cref="WallRange"/> object.</param>
		public WallRange(string xml, GraphXmlSerializationContext context)
			: this()
		{
            // The XML is parsed in full before any state is read. Malformed input throws from Load
            // and leaves no half-built range.
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(new System.IO.StringReader(xml));

            // Only the document's root element is read. When no context is passed, a from-XML
            // context is created over this document.
            this.FromXml(xmlDoc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDoc, true, false));
        }

        /// <summary>
        /// Gets the collection of axes that are adjacent to the <see cref="WallRange"/>.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_AdjacentAxes")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.AxesSelectEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public AxesCollection AdjacentAxes
        {
            get { return this.adjacentAxes; }
        }

        /// <summary>
        /// Gets or sets the reference <see cref="Axis"/> object for this <see cref="WallRange"/> object.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_PrimaryAxis")]
        [DefaultValue(null)]
        public AxisBase PrimaryAxis
        {
            get
            {
                return primaryAxis;
            }
            set
            {
                // Each setter raises a change notification only when the value actually differs,
                // so assigning the current value does not invalidate the cached snapshot.
                if (primaryAxis != value)
                {
                    primaryAxis = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Boolean value indicating whether to draw the <see cref="WallRange" />
        /// over a grid line or under a grid line.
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
        /// Gets or sets the minimum value of the <see cref="WallRange" /> that's accordingly
        /// drawn at the start and along the corresponding axis.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_StartValue")]
        [DefaultValue(0.0)]
        [TypeConverter(typeof(DoubleConverter))]
        public double StartValue
        {
            get
            {
                return startValue;
            }
            set
            {
                // The comparison is plain double inequality. Assigning NaN when the field already
                // holds NaN still notifies, because NaN never equals itself.
                if (startValue != value)
                {
                    startValue = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the <see cref="WallRange" /> that's accordingly
        /// drawn at the end of the minimum value and along the corresponding axis.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_EndValue")]
        [DefaultValue(0.0)]
        [TypeConverter(typeof(DoubleConverter))]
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
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="Backdrop"/> object that controls how the content behind the <see cref="Graph"/> area is filled.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_Backdrop")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Backdrop), "(Default)")]
        public Backdrop Backdrop
        {
            get
            {
                return backdrop;
            }
            set
            {
                // This is a reference comparison, so assigning an equal but separate Backdrop
                // still notifies.
                if (backdrop != value)
                {
                    backdrop = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Boolean value indicating whether the <see cref="WallRange"/> object is visible.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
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
                    visible = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Border"/> object that controls how the <see cref="WallRange"/> object's border looks.
        /// </summary>
        [LocalizedCategory("Category_WallRange")]
        [LocalizedDescription("Description_WallRange_Border")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Border), "(Default)")]
        public Border Border
        {
            get
            {
                return border;
            }
            set
            {
                if (border != value)
                {
                    border = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Returns the cached render annotation for this range and rebuilds it only when the range
        /// is dirty, nothing is cached yet, or a nonzero drawing tag differs from the tag the cache
        /// was built for. A tag of 0 reuses any existing cache. For example, a cache built for tag
        /// 5 is rebuilt for tag 7 but is returned as-is for tag 0.
        /// </summary>
        internal override ElementBase DrawCore(int drawingTag)
        {
            if (((IGraphItem)this).IsDirty || cachedSerieInfo == null || (drawingTag != 0 && drawingTag != cachedDrawingTag))
            {
                cachedSerieInfo = new TickMarkAnnotation();
                cachedSerieInfo.Layout = Border.GetSnapshot(drawingTag);
                cachedSerieInfo.Background = (BackdropElement)Backdrop.__nbc07fdc0d074166add6118ab(drawingTag);
                cachedSerieInfo.IsVisible = Visible;
                cachedSerieInfo.Axes = AdjacentAxes.CollectItems(drawingTag);
                cachedSerieInfo.IsEnabled = (DrawOnTopOfGridLines);
                cachedSerieInfo.RangeEnd = (EndValue);
                // A null primary axis yields a null annotation axis rather than an exception.
                cachedSerieInfo.Axis = PrimaryAxis == null ? null : (AxisBase2)PrimaryAxis.__nbc07fdc0d074166add6118ab(drawingTag);
                cachedSerieInfo.RangeStart = (StartValue);

                if (((IMouseEnabled)this).NeedMouseHandling())
                {
                    cachedSerieInfo.MouseHandler = this;
                }

                // The dirty flag is cleared and the tag recorded only after the snapshot is
                // complete. If a step throws, the next call rebuilds it.
                ApplyAntiAliasMode(cachedSerieInfo);
                ((IGraphItem)this).IsDirty = false;
                cachedDrawingTag = drawingTag;
            }
            return cachedSerieInfo;
        }

        /// <summary>
        /// Compares two ranges property by property. Adjacent axes are matched as a set by count
        /// and membership, ignoring order. If the other object is not a WallRange, the result falls
        /// back to reference-based Equals.
        /// </summary>
        bool IComparableByProperties.MatchesProperties(object obj)
        {
            var wr = obj as WallRange;
            if (wr != null)
            {
                var eq = AASettingsEqual(wr) &&
                         Backdrop.Equals(wr.Backdrop) &&
                         Border.Equals(wr.Border) &&
                         Visible.Equals(wr.Visible) &&
                         Equals(PrimaryAxis, wr.PrimaryAxis) &&
                         DrawOnTopOfGridLines.Equals(wr.DrawOnTopOfGridLines) &&
                         StartValue.Equals(wr.StartValue) &&
                         EndValue.Equals(wr.EndValue);

                if (eq)
                {
                    // Count plus one-way containment can still match lists that hold duplicates in
                    // different proportions. For example, [A, A, B] matches [A, B, B].
                    if (AdjacentAxes.Count != wr.AdjacentAxes.Count)
                        return false;

                    foreach (AxisBase axis in AdjacentAxes)
                    {
                        if (!wr.AdjacentAxes.Contains(axis))
                            return false;
                    }
                }

                return eq;
            }

            return base.Equals(obj);
        }
    }
}
