using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.InternalC;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
    #region Title

    /// <summary>
    /// Represents text displayed at the top of a single chart area
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TitleConverter))]
    [DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class Title : MouseEnabledComponent, IDockable
    {
        #region fields

        /// <summary>
        /// The text of the title
        /// </summary>
        string text;

        /// <summary>
        /// The backdrop for the title
        /// </summary>
        Backdrop backdrop;

        /// <summary>
        /// True if the label is visible
        /// </summary>
        bool visible;

        /// <summary>
        /// The border for title
        /// </summary>
        Border border;

        /// <summary>
        /// The font for the label
        /// </summary>
        FontInfo font;

        /// <summary>
        /// Alignment of title within DockArea
        /// </summary>
        Alignment alignment;

        /// <summary>
        /// The area to which this title is attached and which it affects 
        /// (if Docking == DockType.Fill this property will be ignored and calculated from title position)
        /// </summary>
        [NonSerialized]
        private ChartArea dockArea;
        /// <summary>
        /// The side to which the title is attached and which it affects 
        /// (if Docking == DockType.Fill this property is automatically set to Left and will be ignored)
        /// </summary>
        DockType docking;

        /// <summary>
        /// Specifies the object responsible for drawing title's border
        /// </summary>
        [NonSerialized] private ICustomBorderDrawer customBorderDrawer;

        /// <summary>
        /// Indicates that in <see cref="TitlesCollection.OnInsertComplete"/> the <see cref="DockArea"/> was not changed.
        /// </summary>
        internal bool dockAreaSetExplicitly;

        [NonSerialized]
        internal IconLabel renderCache;
        [NonSerialized]
        private int lastRasterizationCode;

        #endregion fields

        #region constructor/destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Title"/> class using the values provided.
        /// </summary>
        public Title()
        {
            Backdrop = new Backdrop();
            Visible = true;
            Border = new Border();
            Font = new FontInfo();
            Alignment = Alignment.TopLeft;
            Docking = DockType.Top;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Title"/> class using the values provided.
        /// </summary>
        /// <param name="xml">XML string representation title's state</param>
        public Title(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Title"/> class using the values provided.
        /// </summary>
        /// <param name="xml">XML string representation title's state</param>
        /// <param name="context">The context.</param>
        public Title(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new System.IO.StringReader(xml));
            // Runs after the default constructor, so properties missing from the XML keep their
            // defaults.
            this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        #endregion constructor/destructor

        #region public properties

        /// <summary>
        /// If Chart.UseXmlSerializationForClone == true this implementation returns an
        /// instance with a copy of all supported Property in this Object. 
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public override object Clone()
        {
            // base.Clone copies the fields shallowly; the reference-type members below are
            // replaced so the clone does not share them.
            Title obj = (Title)base.Clone();


            // Cloned through the setters, so the clone is notified of each new value.
            obj.Backdrop = (Backdrop)this.backdrop.Clone();
            obj.Border = (Border)this.border.Clone();
            obj.Font = (FontInfo)this.font.Clone();
            // Clones drop the custom border drawer and the render cache, so they never share
            // drawing state with the original.
            obj.CustomBorderDrawer = null; // OK, для клонов убираем пользовательский ICustomBorderDrawer. 
            obj.renderCache = null;
            obj.lastRasterizationCode = 0;
            return obj;
        }

        /// <summary>
        /// Gets a string representation of this object.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Name))
                return Name;

            // Unnamed titles are shown by type name and text, for example "Title 'Sales'".
            return string.Format("{0} '{1}'", GetType().Name, Text);
        }

        /// <summary>
        /// Returns a reference of XML string representing this Title. 
        /// </summary>
        /// <remarks> 
        /// This property exists only for internal use and to enable Copy/Paste (if only one title at the time). 
        /// Do not use properties, methods and/or events directly.
        /// <para style="color:red"> 
        /// Warning: This property may change in future versions and break all dependent code! 
        /// </para>
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GraphXmlNonSerializable]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        // Warning: Don`t change Setter implementation. This code excludes component search while copying via clipboard.
        public string Xml
        {
            get
            {
                var doc = new XmlDocument();
                // The root element is named with the full type name; properties carrying either
                // non-serializable marker are excluded.
                var node = this.ToXml(GetType().Namespace + '.' + GetType().Name, 
                    new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false), 
                    new string[] { SerializationHelper.GraphXmlNonSerializable, SerializationHelper.SharpGraphXmlNonSerializable });
                doc.AppendChild(node);
                return doc.InnerXml;
            }

            set
            {
                var doc = new XmlDocument();
                doc.Load(new System.IO.StringReader(value));
                // Deserializes into this existing instance rather than creating a new one; only
                // the root element of the document is read.
                FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
            }
        }
        #endregion public properties

        #region ITitle Members

        /// <summary>
        /// The text of the title
        /// </summary>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Text")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// A <see cref="Backdrop"/> object describing the style in which to draw the title.
        /// </summary>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Backdrop")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Backdrop), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Backdrop Backdrop
        {
            get { return backdrop; }
            set
            {
                // A null assignment is replaced with a default Backdrop, so backdrop is never
                // null; Clone and rendering rely on this.
                if (value == null)
                {
                    value = new Backdrop();
                }
                if (backdrop != value)
                {
                    backdrop = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Whether the title is visible in this chart. This is useful for preventing scaling 
        /// of chart contents when adding/remvoving legends.
        /// </summary>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        /// Indicates the side in which to attach the title to the chart area
        /// </summary>
        [LocalizedCategory("Category_Layout")]
        [LocalizedDescription("Description_Title_Docking")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(DockType.Top)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockType Docking
        {
            get { return docking; }
            set
            {
                if (docking != value)
                {
                    docking = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// The area to which the title is attached and which it affect 
        /// (if <see cref="Docking"/> == DockType.Fill the property will be ignored and calculated from title position)
        /// </summary>
        [LocalizedCategory("Category_Layout")]
        [LocalizedDescription("Description_Title_DockArea")]
        [RefreshProperties(RefreshProperties.All)]
        public ChartArea DockArea
        {
            get { return dockArea; }
            set
            {
                // Set even when the value is unchanged, so assigning the current area still marks
                // it explicit.
                dockAreaSetExplicitly = true;

                if (dockArea != value)
                {
                    dockArea = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// The <see cref="Border"/> object describing the border in which to draw the title.
        /// </summary>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Border")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Border), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Border Border
        {
            get { return border; }
            set
            {
                // Null becomes a default Border, so border is never null.
                if (value == null)
                {
                    value = new Border();
                }

                if (border != value)
                {
                    border = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// A <see cref="FontInfo"/> object describing the font to display the title in.
        /// </summary>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Font")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(FontInfo), "(Default)")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FontInfo Font
        {
            get { return font; }
            set
            {
                // Null becomes a default FontInfo, so font is never null.
                if (value == null)
                {
                    value = new FontInfo();
                }
                if (font != value)
                {
                    font = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the alignment of the <see cref="Title"/> within a <see cref="ChartArea"/>
        /// </summary>
        /// <value>
        ///     One of the <see cref="Alignment"/> enumeration values.
        /// </value>
        [LocalizedCategory("Category_Title_TextItem")]
        [LocalizedDescription("Description_Title_Alignment")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(Alignment.TopLeft)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Alignment Alignment
        {
            get { return alignment; }
            set
            {
                // Undefined numeric values cast to Alignment are rejected before they are stored.
                if (!Enum.IsDefined(typeof(Alignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(Alignment));
                }

                if (alignment != value)
                {
                    alignment = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        #endregion ITitle Members
        /// <summary>
        /// Computed once per type: every public instance property without GraphXmlNonSerializable,
        /// whatever the context.
        /// </summary>
        private static readonly PropertyInfo[] AllProperties =
            (from PropertyInfo propertyInfo in typeof(Title).GetProperties(BindingFlags.Instance | BindingFlags.Public)
             where Attribute.GetCustomAttribute(propertyInfo, typeof(GraphXmlNonSerializableAttribute)) == null
             select propertyInfo).ToArray();

        internal override PropertyInfo[] GetSerializableProperties(GraphXmlSerializationContext context)
        {
            return AllProperties;
        }

        #region Properties of ChartElement

        /// <inheritdoc />
        [LocalizedDescription("Description_Title_Name")]
        [DefaultValue(null)]
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // The old name is kept so a rejected name can be restored before the exception is
                // rethrown.
                string oldName = base.Name;
                try
                {
                    base.Name = value;
                    if (Parent != null)
                    {
                        foreach (IGraphItem obj in this.AttachedParents)
                        {
                            TitlesCollection titles = obj as TitlesCollection;
                            if (titles != null)
                            {
                                // Blank names are rejected only while the title sits in a
                                // TitlesCollection; a detached title may have an empty name.
                                if (base.Name == null || base.Name.Trim().Length == 0)
                                {
                                    throw new ArgumentException(string.Format(Globalization.strings.LocalizedString333, strings.ParameterName), strings.ParameterName);
                                }
                                // Runs after the name is assigned, so the new name is checked
                                // against the rest of the collection, and a duplicate rolls the
                                // assignment back.
                                titles.ValidateUniqueNames();
                            }
                        }
                    }
                }
                catch (ArgumentException ex)
                {
                    base.Name = oldName;
                    // Rethrowing through the variable resets the stack trace to this point.
                    throw ex;
                }
                // Reached only when validation passed; a rejected name raises no change
                // notification.
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets object responsible for drawing title's border. Possibility to specify.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomBorderDrawer CustomBorderDrawer
        {
            get
            {
                return customBorderDrawer;
            }

            set
            {
                ((IGraphItem)this).IsDirty = true;
                customBorderDrawer = value;
            }
        }
        #endregion Properties of ChartElement

        #region IChartElement overrides

        internal override ElementBase GetRenderData(int rasterizationCode)
        {
            // The cache is rebuilt when the title is dirty, nothing is cached yet, or a nonzero
            // rasterization code differs from the last one. A code of zero reuses whatever cache
            // exists, so switching from code 5 to code 0 keeps the code-5 data until something
            // marks the title dirty.
            if (((IGraphItem)this).IsDirty || renderCache == null || rasterizationCode != 0 && rasterizationCode != lastRasterizationCode)
            {
                renderCache = new IconLabel();
                PopulateRenderData(renderCache, rasterizationCode);
                ((IGraphItem)this).IsDirty = false;
                lastRasterizationCode = rasterizationCode;
            }
            // Appearance is applied on every call, cache hit or not, so it always reflects the
            // current appearance definition.
            ApplyAppearanceDefinition(renderCache);
            return renderCache;
        }

        #endregion IChartElement overrides

        internal void PopulateRenderData(IconLabel ctitle, int rasterizationCode)
        {
            ctitle.back = (BackdropElement)this.Backdrop.GetRasterization(rasterizationCode);
            ctitle.border = this.border.GetCachedItem(rasterizationCode);
            ctitle.font = this.Font.GetRasterization(rasterizationCode);
            ctitle.text = this.Text;
            ctitle.visible = this.Visible;
            ctitle.alignment = (Core.Objects.Alignment)this.alignment;

            // The element reference is attached only when mouse handling is needed, for hit
            // testing.
            if (((IMouseEnabled)this).NeedMouseHandling())
            {
                ctitle.chartElement = this;
            }

            if (customBorderDrawer != null)
            {
                ctitle.customDrawer = new BorderDrawerAdapter(customBorderDrawer);
            }
        }

        #region IDockable Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        DockType IDockable.Docking
        {
            get { return this.docking; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        ChartArea IDockable.DockArea
        {
            get { return this.dockArea; }
        }
        #endregion
    }

    #endregion Title

    #region TitlesCollection

    /// <summary>
    /// A <see cref="CollectionBase"/> class wrapper around a collection of <see cref="Title"/> objects.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(StdCollectionTypeConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
        "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class TitlesCollection : System.Collections.CollectionBase, IGraphItem, ICloneable
    {
        #region fields

        [NonSerialized]
        private IGraphItem parent;
        /// <summary>
        /// Handlers raised when collection was changed (an item has been added, removed or changed).
        /// </summary>
        EventHandler Change;
        private bool isAttachable = true;

        private const int MAX_NAME_COUNT = 1000;

        #endregion fields

        #region constructor/destructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="TitlesCollection"/> class.
        /// </summary>
        public TitlesCollection()
        {
        }

        #endregion constructor/destructor

        #region ICloneable Members

        /// <summary>
        /// Creates a new TitlesCollection instance holding deep copies of all contained Title objects.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            TitlesCollection result = new TitlesCollection();
            foreach (Title item in this)
            {
                result.Add((Title)item.Clone());
            }
            return result;
        }

        #endregion ICloneable Members

        #region events

        /// <summary>
        /// This event is raised when collection was changed (an item has been added, removed or changed).
        /// </summary>
        internal event EventHandler ContentChanged
        {
            add { Change += value; }
            remove { Change -= value; }
        }

        #endregion events

        #region public properties

        /// <summary>
        /// Enables usage like myGraph.Titles[0].Text = "A new name"
        /// </summary>
        public Title this[int index]
        {
            get { return ((Title)List[index]); }
            set
            {
                // The indexer attaches the parent again after OnSetComplete has already done so.
                List[index] = value;
                ((IGraphItem)value).AttachParent(this);
            }
        }

        /// <summary>
        /// Enables usage like myGraph.Titles["TitleName"].Text = "A new name"
        /// </summary>
        public Title this[string titleName]
        {
            get
            {
                // Returns the first title whose name matches, or null if none does.
                foreach (Title title in List)
                {
                    if (title.Name == titleName)
                    {
                        return (title);
                    }
                }
                return null;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Inserts a Title at the end of a collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns the index value of the Title on success, -1 on failure.</returns>
        public int Add(Title value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Adds an array of Title to the collection.
        /// </summary>
        /// <param name="value">
        /// One or more <see cref="Title"></see> objects to add.
        /// </param>
        public void AddRange(Title[] value)
        {
            if ((value != null) && (value.Length) > 0)
            {
                foreach (Title val in value)
                {
                    Add(val);
                }
            }
        }

        /// <summary>
        /// Determines whether a Title is in the collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if the Title is in the collection; 
        /// otherwise false.</returns>
        public bool Contains(Title value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies the collection to a one dimensional array beginning at the 
        /// specified index.
        /// </summary>
        /// <param name="array">
        /// The one dimensional array to which the collection will be copied.
        /// </param>
        /// <param name="index">
        /// The index of the array at which to begin copying.
        /// </param>
        public void CopyTo(Title[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Locates the specified Title and returns the zero-based index of the 
        /// first occurrence within the collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>The zero-based index of the first occurrence of value 
        /// within the entire collection, if found; otherwise, –1.</returns>
        public int IndexOf(Title value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts a Title into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where the Title will be inserted.</param>		
        /// <param name="value">The Title to insert.</param>
        public void Insert(int index, Title value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes a Title from the collection.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(Title value)
        {
            // Dirtiness is signalled here as well as in OnRemoveComplete, so removing an item
            // notifies twice.
            if (List.Contains(value))
            {
                List.Remove(value);
                ((IGraphItem)this).IsDirty = true;
            }
        }

        #endregion public methods

        #region protected methods

        /// <summary>
        /// Wired up to the CollectionBase's OnSetComplete which handles notification
        /// within the CollectionBase when a particular item is updated in the
        /// collection.
        /// </summary>
        /// <param name="index">Zero-based index of the element to set.</param>
        /// <param name="oldValue">The value to replace with newValue</param>
        /// <param name="newValue">The new value of the element at index.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            Title newTitle = (Title)newValue;
            SetSuitableNewItemName(newTitle);
            ((IGraphItem)newTitle).AttachParent(this);
        }

        /// <summary>
        /// Wired up to the CollectionBase's <see cref="System.Collections.CollectionBase.OnInsertComplete"/> which handles notification
        /// within the CollectionBase after inserting a title to the collection.  Unless it was set explicitly, the 
        /// <see cref="Title.DockArea"/> property is set to the first chart area.
        /// </summary>
        /// <param name="index">Zero-based index of the element to insert.</param>
        /// <param name="value">The value of the item.</param>
        /// <returns>None.</returns>
        protected override void OnInsertComplete(int index, object value)
        {
            Title title = (Title)value;
            SetSuitableNewItemName(title);
            ((IGraphItem)title).AttachParent(this);

            // Docking defaults are applied only when the collection belongs to a chart; otherwise
            // the title keeps its DockArea.
            ISharpGraph chart = this.OwnerGraph;
            if (chart != null)
            {
                // set the DockArea within the charting area
                if (!title.dockAreaSetExplicitly)
                {
                    // A title not docked explicitly goes to the first chart area; with no areas,
                    // DockArea stays unset.
                    ChartArea ca = chart.ChartAreas.Count > 0 ? chart.ChartAreas[0] : null;
                    if (ca  != null)
                    {
                        // This assignment also sets dockAreaSetExplicitly, so later inserts leave
                        // this title's DockArea alone.
                        title.DockArea = ca;
                        return;
                    }
                }
                else if (chart.IsDesignMode && title.DockArea  !=  null && !chart.ChartAreas.Contains(title.DockArea))
                {
                    // Нужно обеспечить присутствие ChartArea с указанным именем Title.DockArea в родительском ChartElement. Это нужно для десериализации (восстановления Title.DockArea в FromXml) 
                    title.DockArea = chart.ChartAreas[title.DockArea.Name];
                }
            }
        }

        private void SetSuitableNewItemName(Title newTitle)
        {
            // Titles that already have a non-blank name keep it, even if it duplicates another
            // title's name.
            if ((newTitle.Name == null) || (newTitle.Name.Trim().Length == 0))
            {
                // Tries AutoName1 up to AutoName999; if all 999 are taken, an ArgumentException is
                // thrown.
                for (int nameCounter = 1; nameCounter < MAX_NAME_COUNT; ++nameCounter)
                {
                    string tryName = ChartMls.AutoName + nameCounter.ToString();
                    if (this[tryName] == null)
                    {
                        newTitle.Name = tryName;
                        return;
                    }
                }
                throw new ArgumentException(ChartMls.NameError, ChartMls.NameErrorDetails);
            }
        }

        /// <summary>
        /// Wired up to the CollectionBase's OnClearComplete which handles notification
        /// within the CollectionBase when the collection is cleared.  
        /// </summary>
        protected override void OnClearComplete()
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnClearComplete();
        }

        /// <summary>
        /// Wired up to the CollectionBase's OnRemoveComplete which handles notification
        /// within the CollectionBase when a particular item is removed from the
        /// collection.  
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnRemoveComplete(index, value);
        }

        #endregion protected methods

        #region internal methods

        internal void ValidateUniqueNames()
        {
            // Any duplicate throws, including two null names.
            ArrayList titles = new ArrayList();
            foreach (var obj in this)
            {
                string s = ((Title)obj).Name;
                if (titles.Contains(s))
                {
                    throw new ArgumentException(string.Format(Globalization.strings.LocalizedString341, Globalization.strings.TitleCollection, s), ChartMls.Titles);
                }
                titles.Add(s);
            }
        }

        /// <summary>
        /// Gets the owning chart (if there is no chart returns null)
        /// </summary>
        internal ISharpGraph OwnerGraph
        {
            get
            {
                // There is an owning chart only when the parent is a SharpGraphPropertyHolder; any
                // other parent yields null.
                SharpGraphPropertyHolder propertyHolder = this.parent as SharpGraphPropertyHolder;
                if (propertyHolder != null)
                    return propertyHolder.Chart;
                return null;
            }
        }

        #endregion internal methods

        #region IGraphItem

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsAttachable
        {
            get { return this.isAttachable; }
            set { this.isAttachable = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        IGraphItem IGraphItem.Parent
        {
            get { return this.parent; }
        }

        void IGraphItem.AttachParent(IGraphItem parent)
        {
            // When not attachable, the parent stays as it was and no change notification is
            // raised.
            if (!this.isAttachable) return;
            this.parent = parent;
            ((IGraphItem)this).IsDirty = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsDirty
        {
            get
            {
                // Always reports dirty, so callers never treat this collection as up to date;
                // setting true only forwards to the parent and raises the change event.
                return true;
            }
            set
            {
                // Setting false is a no-op; dirtiness travels upward only.
                if (value && this.parent != null)
                    this.parent.IsDirty = true;
                if (value && Change != null)
                    Change(this, EventArgs.Empty);
            }
        }
        #endregion
    }

    #endregion TitlesCollection
}
