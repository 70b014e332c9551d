/*
 * Holds the style of one table column: its width, border, back and fore colors, and font. When a
 * color or the font changes, the value is copied to every cell in the owning table's column layout
 * at this column's index, and then AttributesChanged is raised. Border edits reach listeners
 * through OnPropertyChanged. The binary and XML methods write and read the same fields in a fixed
 * order. OwnerColumn and OwnerTable must be set by the owner for changes to reach cells.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Xml;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.Core.Document.Support;

    /// <summary>
    /// Column attributes class.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ColumnAttributes : IDisposable
    {
        /// <summary>
        /// These defaults match the DefaultValue attributes on the properties, and ReadXml falls
        /// back to the same two colors when its attributes are missing.
        /// </summary>
        private Color mBackColor = Color.Transparent;
        private Color mForeColor = Color.Black;
        /// <summary>
        /// Each instance creates its own font, and ReadXml builds a font of the same size when the
        /// node has no font attribute.
        /// </summary>
        private Font mFont = new Font(ResourceStrings.GetString(34770), 10f);
        /// <summary>
        /// Both owner fields must be non-null for the color and font setters to update cells;
        /// otherwise the value is only stored and announced.
        /// </summary>
        internal BaseTable OwnerTable;
        internal Column OwnerColumn;
        private PropertyChangedEventHandler mOnAttributeChanged;
        /// <summary>
        /// Created lazily by the Width getter and released by Dispose.
        /// </summary>
        private NumericUnit mWidth;
        /// <summary>
        /// Whenever this object creates or is given a border, OnPropertyChanged is subscribed to
        /// it, so edits inside the border raise AttributesChanged.
        /// </summary>
        private Border mBorder;
        protected bool disposed = false;

        /// <summary>
        /// Width of the column.
        /// </summary>
        [Category("Layout")]
        public NumericUnit Width
        {
            get
            {
                // Because of this lazy creation, reading Width never returns null, which
                // SaveBinary, WriteXml and ReadXml rely on.
                if (mWidth == null) mWidth = new NumericUnit();
                return this.mWidth;
            }
            set
            {
                // This compares references, so assigning the same instance raises nothing;
                // assigning null is stored and the next read creates a fresh unit.
                if (this.mWidth != value)
                {
                    this.mWidth = value;
                    if (this.mOnAttributeChanged != null)
                        this.mOnAttributeChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34636)));
                }
            }
        }

        /// <summary>
        /// Releases the resources used by the <see cref="ColumnAttributes"/>.
        /// </summary>
        /// <param name="disposing">If true, releases all managed and unmanaged resources.
        /// If false, releases only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call sets the flag, later calls do nothing, and a call with false
            // releases nothing.
            if (disposing && !disposed)
            {
                if (this.mWidth != null)
                {
                    this.mWidth.Dispose();
                    mWidth = null;
                }

                if (this.mBorder != null)
                {
                    // Removing a newly built delegate works because delegates compare equal when
                    // target and method match.
                    this.mBorder.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    mBorder = null;
                }

                disposed = true;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases resources associated with the object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Column subscribes to this in its constructor; it fires for width, border, color and font
        /// changes and for relayed border events.
        /// </summary>
        internal event PropertyChangedEventHandler AttributesChanged
        {
            add { this.mOnAttributeChanged += value; }
            remove { this.mOnAttributeChanged -= value; }
        }

        #region Border

        /// <summary>
        /// Border Definition.
        /// </summary>
        [Category("Appearance")]
        public Border Border
        {
            get
            {
                if (this.mBorder == null)
                {
                    this.mBorder = new Border();
                    this.mBorder.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
                return this.mBorder;
            }
            set
            {
                // The old border is unhooked so its later edits no longer raise this object's
                // event.
                if (this.mBorder != null)
                {
                    mBorder.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                }
                this.mBorder = value;
                if (this.mBorder != null)
                {
                    mBorder.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }

                // Unlike the other setters, this raises the event on every assignment, even for
                // the same instance or null.
                if (this.mOnAttributeChanged != null)
                    this.mOnAttributeChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34626)));
            }
        }
        #endregion
        
        #region BackColor

        /// <summary>
        /// Column Background color
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent"), Category("Appearance")]
        public Color BackColor
        {
            get { return mBackColor; }
            set
            {
                // Setting an equal color neither touches cells nor raises the event.
                if (this.mBackColor != value)
                {
                    this.mBackColor = value;
                    
                    if (this.OwnerColumn != null && this.OwnerTable != null)
                    {
                        // The result is -1 when the owner column is not in the table's Columns,
                        // for example a copy not yet added, and then no cell is updated.
                        int idx = this.OwnerTable.Columns.IndexOf(this.OwnerColumn);
                        // Only an index that has a matching layout is passed on to the cells;
                        // listeners are notified in either case. For example, with 4 layouts
                        // indexes 0 to 3 are passed on.
                        if (idx != -1 && idx < this.OwnerTable.ColumnLayouts.Count)
                        {
                            ColumnLayout coll = this.OwnerTable.ColumnLayouts[idx];
                            // Each entry of the layout is treated as a table cell, and its own
                            // attributes receive the new value.
                            int count = coll.Count;
                            for (int cnt = 0; cnt < count; cnt++)
                            {
                                (coll[cnt] as ITableCell).Attributes.BackColor = BackColor;
                            }
                        }
                    }
                    if (this.mOnAttributeChanged != null)
                        this.mOnAttributeChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34747)));
                }
            }
        }
        #endregion
        
        #region ForeColor

        /// <summary>
        /// Column Foreground color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black"), Category("Appearance")]
        public Color ForeColor
        {
            get { return mForeColor; }
            set
            {
                if (this.mForeColor != value)
                {
                    this.mForeColor = value;

                    if (this.OwnerColumn != null && this.OwnerTable != null)
                    {
                        int idx = this.OwnerTable.Columns.IndexOf(this.OwnerColumn);
                        // The same range rule as BackColor applies: every column layout, the last
                        // included, is updated.
                        if (idx != -1 && idx < this.OwnerTable.ColumnLayouts.Count)
                        {
                            ColumnLayout coll = this.OwnerTable.ColumnLayouts[idx];
                            int count = coll.Count;
                            for (int cnt = 0; cnt < count; cnt++)
                            {
                                (coll[cnt] as ITableCell).Attributes.ForeColor = ForeColor;
                            }
                        }
                    }
                    if (this.mOnAttributeChanged != null)
                        this.mOnAttributeChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34741)));
                }
            }
        }
        #endregion

        #region Font

        /// <summary>
        /// Column Font.
        /// </summary>
        [DefaultValue(typeof(Font), "Arial"), Category("Appearance")]
        public Font Font
        {
            get { return this.mFont; }
            set
            {
                // Font does not overload the equality operator, so this compares references; a new
                // Font with identical settings still counts as a change and is pushed to the
                // cells.
                if (this.mFont != value)
                {
                    this.mFont = value;
                    if (this.OwnerColumn != null && this.OwnerTable != null)
                    {
                        int idx = this.OwnerTable.Columns.IndexOf(this.OwnerColumn);
                        if (idx != -1 && idx < this.OwnerTable.ColumnLayouts.Count)
                        {
                            ColumnLayout coll = this.OwnerTable.ColumnLayouts[idx];
                            int count = coll.Count;
                            for (int cnt = 0; cnt < count; cnt++)
                            {
                                (coll[cnt] as ITableCell).Attributes.Font = Font;
                            }
                        }
                    }
                    if (this.mOnAttributeChanged != null)
                        this.mOnAttributeChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(34735)));
                }
            }
        }
        #endregion

        /// <summary>
        /// Save property.
        /// </summary>
        internal void SaveBinary(BinaryWriter writer, short version)
        {
            // The field order is width, border flag and border, back color, fore color, font;
            // LoadBinary reads in exactly this order, so both must change together.
            this.Width.WriteBinary(writer);
            if (this.mBorder != null)
            {
                writer.Write(true);
                // The border is written with the fixed value 4, the same value LoadBinary passes
                // to Read, rather than with the version argument.
                this.mBorder.Write(writer, 4);
            }
            else
            {
                writer.Write(false);
            }
            // Colors are stored as 32-bit ARGB integers; FromArgb on load restores the components
            // but not a named color's name.
            writer.Write(this.mBackColor.ToArgb());
            writer.Write(this.mForeColor.ToArgb());
            FontSerializer.WriteFont(this.mFont, writer);
        }

        /// <summary>
        /// Load property.
        /// </summary>
        internal void LoadBinary(BinaryReader reader, short version)
        {
            this.Width.ReadBinary(reader);
            // When the flag is false the existing border, if any, is left as it is rather than
            // cleared.
            bool flag = reader.ReadBoolean();
            if (flag)
            {
                if (this.mBorder == null)
                {
                    this.mBorder = new Border();
                    this.mBorder.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
                this.mBorder.Read(reader, 4);
            }
            // Loading assigns the fields directly, so cells are not updated and AttributesChanged
            // is not raised.
            this.mBackColor = Color.FromArgb(reader.ReadInt32());
            this.mForeColor = Color.FromArgb(reader.ReadInt32());
            this.mFont = FontSerializer.ReadFont(reader);
        }

        #region Save
        internal bool WriteXml(XmlElement node)
        {
            this.Width.WriteXml(ResourceStrings.GetString(34722), node);
            if (this.mBorder != null)
            {
                // The flag is false when a border exists and true when there is none; ReadXml
                // reads a border only when it finds false.
                XmlAttributeHelper.SetBoolAttribute(node, ResourceStrings.GetString(34712), false);
                this.Border.WriteXml(node);
            }
            else
            {
                XmlAttributeHelper.SetBoolAttribute(node, ResourceStrings.GetString(34712), true);
            }
            // Transparent and Empty colors are left out of the node. On load a missing back color
            // becomes Transparent but a missing fore color becomes Black, so a Transparent fore
            // color comes back as Black.
            if ((this.mBackColor != Color.Transparent) && (this.mBackColor != Color.Empty))
                XmlAttributeHelper.SetArgbColorAttribute(node, ResourceStrings.GetString(34709), this.mBackColor);
            if ((this.mForeColor != Color.Transparent) && (this.mForeColor != Color.Empty))
                XmlAttributeHelper.SetArgbColorAttribute(node, ResourceStrings.GetString(34703), this.mForeColor);
            if (this.mFont != null)
                XmlAttributeHelper.SetFontAttribute(node, this.mFont);

            return true;
        }
        #endregion

        #region Load

        internal bool ReadXml(XmlNode node)
        {
            this.Width.ReadXml(ResourceStrings.GetString(34809), node);
            bool b = true;
            // The flag starts true, so a node without the attribute is read as having no border.
            XmlAttributeHelper.TryGetBoolAttribute(node, ResourceStrings.GetString(34815), ref b);
            if (!b)
            {
                if (this.mBorder == null)
                {
                    this.mBorder = new Border();
                    this.mBorder.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }

                this.mBorder.ReadXml(node);
            }
            // The same variable serves both color reads; each read takes the value only when its
            // attribute is found.
            int color = 0;
            if (XmlAttributeHelper.TryGetIntAttribute(node, ResourceStrings.GetString(34792), ref color))
            {
                this.mBackColor = Color.FromArgb(color);
            }
            else
            {
                this.mBackColor = Color.Transparent;
            }
            if (XmlAttributeHelper.TryGetIntAttribute(node, ResourceStrings.GetString(34786), ref color))
            {
                this.mForeColor = Color.FromArgb(color);
            }
            else
            {
                this.mForeColor = Color.Black;
            }
            // On success the helper replaces mFont through the reference; otherwise a default font
            // is created.
            if (!XmlAttributeHelper.TryGetFontAttribute(node, ref mFont))
            {
                this.mFont = new Font(ResourceStrings.GetString(34780), 10f);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// The copy shares the same Border and width unit instances with this object, so edits
        /// through either affect both. Colors and font keep the field defaults, owners and
        /// listeners are not copied, and the shared border is not subscribed to the copy's
        /// OnPropertyChanged.
        /// </summary>
        internal ColumnAttributes ShallowClone()
        {
            return new ColumnAttributes
            {
                mBorder = mBorder,
                mWidth = mWidth
            };
        }

        /// <summary>
        /// Copy.
        /// </summary>
        internal ColumnAttributes Clone()
        {
            // Colors and font are not copied here either; the new object keeps the field defaults.
            ColumnAttributes attrs = new ColumnAttributes();
            if (this.mBorder != null)
            {
                // The Border getter on the copy creates and subscribes a new border, and CopyTo
                // fills it, so the copy owns its own border.
                this.mBorder.CopyTo(attrs.Border);
            }
            // Width is copied only when it has been created; otherwise the copy creates its own
            // on first read.
            if (this.mWidth != null)
                attrs.mWidth = this.mWidth.Clone();
            return attrs;
        }

        #region OnPropertyChanged
        /// <summary>
        /// Border events are passed on with this object as the sender and the border's original
        /// event arguments.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (mOnAttributeChanged != null)
                mOnAttributeChanged(this, e);
        }
        #endregion
    }
}
