namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Xml;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.Core.Document.Support;

    /// <summary>
    /// A class encapsulating a table column.
    /// </summary>
    [ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class Column : IComponent, IDisposable, ISite, IServiceProvider
    {
        /// <summary>
        /// Set only internally; the column never raises it itself, so whoever attaches a handler
        /// also decides when it runs.
        /// </summary>
        internal PropertyChangedEventHandler ChangedHandler;
        private BaseTable mTable;
        private ColumnAttributes mAttributes;
        private bool mCopied = false;
        private bool disposed = false;
        private EventHandler onDisposed;
        private ISite mSite = null;
        /// <summary>
        /// Default site name, returned through ISite.Name until a caller assigns another.
        /// </summary>
        private string m_name = ResourceStrings.GetString(34647);

        /// <summary>
        /// The Disposed event of the column object.
        /// </summary>
        [Browsable(false)]
        public event EventHandler Disposed
        {
            add => onDisposed += value;
            remove => onDisposed -= value;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Column()
        {
            // A new column starts as a fixed width in inches; the Width setter switches the type
            // to Auto only for the value -1.
            Attributes.Width.Type = UnitType.Inches;
            // The handler is empty, but it is subscribed here so that Dispose can unsubscribe it
            // from attributes this column owns.
            this.Attributes.AttributesChanged += new PropertyChangedEventHandler(Attributes_PropertyChanged);
        }

        /// <summary>
        /// Releases resources associated with the object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources used by the <see cref="Column"/>.
        /// </summary>
        /// <param name="disposing">If true, releases all managed and unmanaged resources.
        /// If false, releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this.disposed)
            {
                if (this.mAttributes != null)
                {
                    // A shallow clone shares its attributes with the column it came from, so only
                    // the owner unsubscribes and disposes them; the copy just drops its reference.
                    if (!mCopied)
                    {
                        this.mAttributes.AttributesChanged -= new PropertyChangedEventHandler(Attributes_PropertyChanged);
                        this.mAttributes.Dispose();
                    }
                    this.mAttributes = null;
                }

                // Raised only on the first Dispose(true); the disposed flag keeps later calls from
                // raising it again.
                if (null != onDisposed)
                    onDisposed(this, EventArgs.Empty);

                disposed = true;
            }
        }

        internal virtual ISite ParentSite
        {
            get { return this.mSite; }
            set { this.mSite = value; }
        }

        #region IComponent Members

        /// <summary>
        /// The column acts as its own site, so the setter ignores any site assigned from outside;
        /// the real parent site is held in ParentSite.
        /// </summary>
        ISite IComponent.Site
        {
            get { return this; }
            set { }
        }

        #endregion

        #region ISite Members

        IComponent ISite.Component
        {
            get { return this; }
        }

        /// <summary>
        /// With no parent site there is no container, and design mode reads as false.
        /// </summary>
        IContainer ISite.Container
        {
            get
            {
                if (this.mSite != null)
                    { return this.mSite.Container; }
                return null;
            }
        }

        bool ISite.DesignMode
        {
            get
            {
                if (this.mSite != null)
                    { return this.mSite.DesignMode; }
                return false;
            }
        }

        string ISite.Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Service requests go to the parent site; with none assigned, every request returns null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (this.mSite != null)
            {
                return this.mSite.GetService(serviceType);
            }
            return null;
        }

        #endregion

        #region Attribute delegates

        /// <summary>
        /// Gets or sets the font for all of the columns cells.
        /// </summary>
        /// <value>The font as a <see cref="System.Drawing.Font"/> object.</value>
        [DefaultValue(typeof(Font), "Arial"), Category("Appearance")]
        public Font Font
        {
            get { return this.Attributes.Font; }
            set { this.Attributes.Font = value; }
        }

        /// <summary>
        /// Gets or sets the background color for all of the columns cells.
        /// </summary>
        /// <value>The background color as a <see cref="System.Drawing.Color"/> object.</value>
        [DefaultValue(typeof(Color), "Transparent"), Category("Appearance")]
        public Color BackColor
        {
            get { return this.Attributes.BackColor; }
            set { this.Attributes.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color for all of the columns cells.
        /// </summary>
        /// <value>The fore color as a <see cref="System.Drawing.Color"/> object.</value>
        [DefaultValue(typeof(Color), "Black"), Category("Appearance")]
        public Color ForeColor
        {
            get { return this.Attributes.ForeColor; }
            set { this.Attributes.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the default column width.
        /// </summary>
        /// <value>The width as a float value.</value>
        [DefaultValue(0.25f), Category("Layout")]
        public float Width
        {
            get { return this.Attributes.Width.Value; }
            set
            {
                // -1 is the marker for auto width: it sets the unit type to Auto and keeps -1 as
                // the value.
                if (value == -1) // Auto width.
                {
                    this.Attributes.Width.Type = UnitType.Auto;
                    this.Attributes.Width.Value = -1;
                    return;
                }
                else
                {
                    // Any other value, including 0 or a negative other than -1, is taken as a
                    // width in inches.
                    this.Attributes.Width.Type = UnitType.Inches;
                }
                this.Attributes.Width.Value = value;
            }
        }
        #endregion

        #region Border

        /// <summary>
        /// Border Definition of all Column cells.
        /// </summary>
        [Category("Appearance")]
        public Border Border
        {
            get { return this.Attributes.Border; }
            set { this.Attributes.Border = value; }
        }

        #endregion

        /// <summary>
        /// Table control to which this column object belongs.
        /// </summary>
        internal BaseTable OwnerTable
        {
            set
            {
                this.mTable = value;
                // Updates the attributes only if they already exist; attributes created later copy
                // the table from mTable when they are first read.
                if (mAttributes != null)
                {
                    mAttributes.OwnerTable = this.mTable;
                }
            }
        }

        /// <summary>
        /// Gets an instance of the attributes object.
        /// </summary>
        [Browsable(false)]
        public ColumnAttributes Attributes
        {
            get
            {
                // Created on first access, so simply reading a property creates attributes wired
                // to this column and its table.
                if (this.mAttributes == null)
                {
                    this.mAttributes = new ColumnAttributes();
                    this.mAttributes.OwnerColumn = this;
                    this.mAttributes.OwnerTable = this.mTable;
                }
                return this.mAttributes;
            }
        }

        internal void SaveBinary(BinaryWriter writer, short version)
        {
            this.Attributes.SaveBinary(writer,version);
        }

        internal void LoadBinary(BinaryReader reader, short version)
        {
            this.Attributes.LoadBinary(reader,version);
        }

        internal bool WriteXml(XmlElement node)
        {
            this.Attributes.WriteXml(node);
            return true;
        }

        internal bool ReadXml(XmlNode node)
        {
            this.Attributes.ReadXml(node);
            return true;
        }

        #region Copy
        internal Column ShallowClone()
        {
            Column column = new Column();
            if (this.mAttributes != null)
            {
                // The copy shares the very same attributes object, so a style change on either
                // column shows on both.
                column.mAttributes = this.mAttributes;
            }
            column.mTable = this.mTable;
            // Marks the copy as not owning the attributes, so disposing it leaves the shared
            // object in place.
            column.mCopied = true;
            return column;
        }

        internal Column Clone()
        {
            Column column = new Column();
            if (this.mAttributes != null)
            {
                // The cloned attributes are wired to the copy and its table, so style changes on
                // the copy are passed on to table cells.
                column.mAttributes = this.mAttributes.Clone();
                column.mAttributes.OwnerColumn = column;
                column.mAttributes.OwnerTable = this.mTable;
            }
            column.mTable = this.mTable;
            // Width is set again after the attribute clone, which makes the type Inches, or Auto
            // for -1, so the source type is restored afterwards.
            column.Width = this.Width;
            column.Attributes.Width.Type = this.Attributes.Width.Type;
            return column;
        }
        #endregion

        private void Attributes_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
