/*
 * Holds the cells of one table row and keeps them linked to the owning table. Each inserted cell
 * gets a CellSite pointing at the current table. A cell added without a border gets a copy of the
 * row's border. In non-border-layout tables the table is told of inserts and removals, and cell
 * property changes are forwarded through PropertyChangedHandler. Cells are saved as binary, quick
 * binary or XML, with a type name written before each cell so loading can recreate it by
 * reflection. CellPadding adds a "same as whole table" flag, stored after the base padding data.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Designers;
using GrapeCity.QuaveRen.Design.Drag;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.SectionDocument;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    /// <summary>
    /// This class represents the collection of the cells of a table row.<br />
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class CellCollection : System.Collections.CollectionBase , GrapeCity.QuaveRen.Core.Document.Support.IQuickSerializable , System.IDisposable
    {
        #region Fields (7)
        private const string SectionNamespace = "GrapeCity.QuaveRen.Document.Section";
        /// <summary>
        /// Change callback set by the owner and invoked directly. It is raised on insert, remove
        /// and clear, and for forwarded cell property changes; a null value turns all of these
        /// notifications off.
        /// </summary>
        internal System.ComponentModel.PropertyChangedEventHandler PropertyChangedHandler;
        /// <summary>
        /// Table used for new cell sites and for insert and remove notifications; while it is null,
        /// OnInsertComplete neither notifies nor subscribes to cell changes.
        /// </summary>
        private BaseTable table;
        /// <summary>
        /// Owning row; its Border is the source copied into cells that arrive without one.
        /// </summary>
        private Row row;
        /// <summary>
        /// Represents whether this object is disposed.
        /// </summary>
        protected bool disposed ;
        /// <summary>
        /// Specifies whether object is being disposed.
        /// </summary>
        protected bool disposing;
        /// <summary>
        /// Assembly used to create cells from stored type names; each load method sets it to the
        /// executing assembly the first time it is needed.
        /// </summary>
        private System.Reflection.Assembly cellAssembly;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// The constructor of the class
        /// </summary>
        public CellCollection()
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Releases all of the resources used by this object.
        /// </summary>
        /// <param name='disposing'>Indicates whether class is being disposed.</param>
        protected virtual void Dispose( bool disposing )
        {
            // Work happens only on the explicit Dispose path, and only once; a second call finds
            // disposed set and does nothing.
            if ( disposing )
            {
                if ( ! disposed )
                {
                    // Raising this flag before List.Clear makes OnClear and OnClearComplete return
                    // early, so disposing neither reports each cell as removed to the table nor
                    // raises the clear notification.
                    this.disposing = true;
                    for ( int i = 0 ; i < this.List.Count ; i++ )
                    {
                        ( this.List[ i ] as ITableCell ).Dispose();
                    }
                    // Each cell is disposed first and then dropped from the list, so the
                    // collection never holds disposed cells after this point.
                    this.List.Clear();
                    disposed = true;
                    this.disposing = false;
                }
            }
        }

        // Public Methods (1) 

        /// <summary>
        /// Releases all of the resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // Runs the shared cleanup with disposing set to true, which is the only branch that
            // releases the cells.
            Dispose( true );
            System.GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Write-only. It stores the table and repoints the site of every cell already present,
        /// because those sites were created with whatever table was current when each cell was
        /// inserted.
        /// </summary>
        internal BaseTable Table
        {
            set
            {
                this.table = value;
                // Casting to CellSite relies on each site having been created by OnInsertComplete.
                for ( int i = 0 ; i < List.Count ; i++ )
                {
                    ( ( GrapeCity.QuaveRen.Core.Document.Support.CellSite )( List[ i ] as IInternalTableCell ).Site ).Table = this.table;
                }
            }
        }

        /// <summary>
        /// Sets the row and takes the table from it. Value must not be null, since its Table is
        /// read at once. Later Insert, InsertRange and AddRange read this row's Border, so the row
        /// should be set before those are used.
        /// </summary>
        internal Row OwnerRow
        {
            set
            {
                this.row = value;
                // Keeps table and row consistent, so a cell inserted after this gets a site bound
                // to the row's table.
                this.table = this.row.Table;
                for ( int i = 0 ; i < List.Count ; i++ )
                {
                    ( ( GrapeCity.QuaveRen.Core.Document.Support.CellSite )( List[ i ] as IInternalTableCell ).Site ).Table = this.table;
                }
            }
        }

        /// <summary>
        /// Binary layout is an Int32 count followed, for each cell, by its type name string and
        /// then the cell's own data for the given version. Load reads the same sequence.
        /// </summary>
        internal void Save( System.IO.BinaryWriter writer , short version )
        {
            int count = List.Count;
            writer.Write( count );
            for ( int i = 0 ; i < count ; i++ )
            {
                IInternalTableCell cell = List[ i ] as IInternalTableCell;
                // The name must come before the cell data, because Load reads it first to choose
                // which class to create.
                writer.Write( GetCellTypeName( cell ) );
                cell.Save( writer , version );
            }
        }

        /// <summary>
        /// Maps a cell to the type name that is stored. A cell whose class comes from another
        /// assembly is stored under PageCell's name, so loading always creates a type from this
        /// assembly.
        /// </summary>
        private string GetCellTypeName( IInternalTableCell cell )
        {
            System.Type cellType = cell.GetType();
            // Example: a cell class defined in a different assembly fails this test and is written
            // as the full name of PageCell.
            if ( cellType.Assembly.FullName != System.Reflection.Assembly.GetExecutingAssembly().FullName )
            {
                cellType = typeof( GrapeCity.QuaveRen.Document.Section.PageCell);
            }
            return cellType.FullName;
        }

        /// <summary>
        /// Clears the list, then recreates each cell from its stored name and lets the cell read
        /// its own data. Adding through List runs OnInsertComplete, so every loaded cell gets a
        /// site and a notification like any other insert.
        /// </summary>
        internal void Load( System.IO.BinaryReader reader , short version , IImagePersistenceService imageService)
        {
            this.List.Clear();
            int count = reader.ReadInt32();
            if ( this.cellAssembly == null )
            {
                this.cellAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            }
            for ( int i = 0 ; i < count ; i++ )
            {
                string storedTypeName = reader.ReadString();
                // Keeps only the last dotted segment of the stored name, dot included, and appends
                // it to a resource prefix. For example, stored "X.Y.PageCell" contributes
                // ".PageCell", so the namespace written by Save does not decide where the class is
                // looked up.
                string typeName = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString( 34546 ) + storedTypeName.Substring( storedTypeName.LastIndexOf( '.' ) );
                // CreateInstance needs a public parameterless constructor on the named type; the
                // result is then used as IInternalTableCell.
                IInternalTableCell cell = cellAssembly.CreateInstance( typeName ) as IInternalTableCell;
                cell.Load( reader , version , imageService );
                this.List.Add( cell );
            }
        }

        /// <summary>
        /// Same layout as Save, but with the full type name and a fixed version of 13. QuickLoad
        /// must read with the same version to stay aligned.
        /// </summary>
        void GrapeCity.QuaveRen.Core.Document.Support.IQuickSerializable.QuickSave( System.IO.BinaryWriter writer )
        {
            int count = List.Count;
            writer.Write( count );
            for ( int i = 0 ; i < count ; i++ )
            {
                IInternalTableCell cell = List[ i ] as IInternalTableCell;
                writer.Write( GetCellTypeName( cell ) );
                // The fixed version here must match the 13 used in QuickLoad, or the cell data
                // would be read with different rules than it was written.
                cell.Save( writer , 13 );
            }
        }

        /// <summary>
        /// Reverses QuickSave: count, then for each cell the full type name and cell data at
        /// version 13, with no image service.
        /// </summary>
        void GrapeCity.QuaveRen.Core.Document.Support.IQuickSerializable.QuickLoad(DeviceInfo deviceInfo, System.IO.BinaryReader reader )
        {
            this.List.Clear();
            int count = reader.ReadInt32();
            if ( this.cellAssembly == null )
            {
                this.cellAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            }
            for ( int i = 0 ; i < count ; i++ )
            {
                // Unlike Load, the stored name is used as written, so it must name a type inside
                // cellAssembly.
                string typeName = reader.ReadString();
                IInternalTableCell cell = cellAssembly.CreateInstance( typeName ) as IInternalTableCell;
                cell.Load( reader , 13, null);
                this.List.Add( cell );
            }
        }

        /// <summary>
        /// Writes the cell count as an attribute, then one child element per cell, in list order,
        /// carrying a type-name attribute and the cell's own XML.
        /// </summary>
        internal bool WriteXml(System.Xml.XmlElement element)
        {
            int count = List.Count;
            {
                GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.SetIntAttribute(element, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34509), count);
                for (int i = 0; i < count; i++)
                {
                    // Child names are a resource prefix followed by the position, for example
                    // prefix plus "0", prefix plus "1". ReadXml walks children in sibling order
                    // rather than by name.
                    string elementName = GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34503) + i.ToString();
                    {
                        XmlElement cellElement = element.OwnerDocument.CreateElement(elementName);
                        element.AppendChild(cellElement);
                        IInternalTableCell cell = List[i] as IInternalTableCell;
                        GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.SetStringAttribute(cellElement, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34618), GetCellTypeName(cell));
                        cell.WriteXml(cellElement);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the list from XML. It reads the count, then visits that many children in order,
        /// creating each cell from its type-name attribute and letting it read its own content.
        /// </summary>
        internal bool ReadXml(System.Xml.XmlNode node)
        {
            List.Clear();
            int count = 0;
            // count starts at 0, so if the helper leaves it unchanged no children are read and the
            // collection ends up empty.
            GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.TryGetIntAttribute(node, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34601), ref count);
            {
                string typeName = string.Empty;
                // The loop assumes at least count child nodes exist, since each step moves on to
                // NextSibling.
                System.Xml.XmlNode cellNode = node.FirstChild;
                if (this.cellAssembly == null) this.cellAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                for (int i = 0; i < count; i++)
                {
                    GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.TryGetStringAttribute(cellNode, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34595), ref typeName);
                    {
                        // The type name from the attribute is passed to CreateInstance unchanged,
                        // so it must be a full name inside cellAssembly.
                        IInternalTableCell cell = cellAssembly.CreateInstance(typeName) as IInternalTableCell;
                        cell.ReadXml(cellNode);
                        List.Add(cell);
                    }
                    // Advances by document order, so any extra non-cell child nodes would shift
                    // which node is treated as the next cell.
                    cellNode = cellNode.NextSibling;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the cell by its index.
        /// </summary>
        /// <param name='index'>The specified cell index.</param>
        public ITableCell this[int index]
        {
            get
            {
                // Casts directly, so a stored item that is not an ITableCell would throw here
                // rather than return null.
                return ( ITableCell )(base.List[ index ]);
            }
        }

        /// <summary>
        /// Determines whether the specified value is in the collection.
        /// </summary>
        /// <param name='value'>The value to be determined.</param>
        public bool Contains( ITableCell value )
        {
            return List.Contains( value );
        }

        /// <summary>
        /// Copies the value to the specified index.
        /// </summary>
        /// <param name='values'>The values to be coped.</param>
        /// <param name='index'>The index of the specified location.</param>
        public void CopyTo( ITableCell [ ] values , int index )
        {
            // Lock on the inner list, which the other collection methods also lock on.
            lock ( List )
            {
                List.CopyTo( values , index );
            }
        }

        /// <summary>
        /// Determines the index of the specified value.
        /// </summary>
        /// <param name='value'>The value to be determined.</param>
        public int IndexOf( ITableCell value )
        {
            int i = -1;
            lock ( List )
            {
                i = List.IndexOf( value );
            }
            return i;
        }

        /// <summary>
        /// Adds a new cell to the collection.
        /// </summary>
        /// <param name='value'>The value to be added.</param>
        public int Add( ITableCell value )
        {
            // Returns the index from List.Add, or -1 if that line is not reached.
            int i = -1;
            lock( List )
            {
                // The border is copied only when a row with a border is set and the cell has none.
                // A fresh Border receives the row's values, so existing cell borders are never
                // overwritten.
                if ( this.row != null && this.row.Border != null )
                {
                    if ( value.Attributes.Border == null )
                    {
                        value.Attributes.Border = new Border();
                        this.row.Border.CopyTo( value.Attributes.Border );
                    }
                }
                i = List.Add( value );
            }
            return i;
        }

        /// <summary>
        /// Adds range values to the collection.
        /// </summary>
        /// <param name='cells'>The range to be added.</param>
        public void AddRange( ITableCell [ ] cells )
        {
            // Same border rule as Add, applied to each cell in array order. Unlike Add, this reads
            // row.Border without checking row, so OwnerRow must be set first.
            lock ( List )
            {
                foreach ( ITableCell cell in cells )
                {
                    if ( this.row.Border != null && cell.Attributes.Border == null )
                    {
                        cell.Attributes.Border = new Border();
                        this.row.Border.CopyTo( cell.Attributes.Border );
                    }
                    List.Add( cell );
                }
            }
        }

        /// <summary>
        /// Adds the range values to the collection.
        /// </summary>
        public void AddRange( CellCollection cells )
        {
            lock ( List )
            {
                foreach ( ITableCell cell in cells )
                {
                    if ( this.row.Border != null && cell.Attributes.Border == null )
                    {
                        cell.Attributes.Border = new Border();
                        this.row.Border.CopyTo( cell.Attributes.Border );
                    }
                    List.Add( cell );
                }
            }
        }

        /// <summary>
        /// Inserts a new cell.
        /// </summary>
        /// <param name='index'>The index of the new cell.</param>
        /// <param name='value'>The value to be added.</param>
        public void Insert( int index , ITableCell value )
        {
            // Requires OwnerRow to be set, because row.Border is read directly.
            lock ( List )
            {
                if ( this.row.Border != null )
                {
                    if ( value.Attributes.Border == null )
                    {
                        value.Attributes.Border = new Border();
                        this.row.Border.CopyTo( value.Attributes.Border );
                    }
                }
                List.Insert( index , value );
            }
        }

        /// <summary>
        /// Inserts the range values by index to the collection.
        /// </summary>
        public void InsertRange( int index , CellCollection cells )
        {
            // Inserts the given collection's cells one by one, starting at index, after applying
            // the row-border rule to each.
            lock ( List )
            {
                foreach ( ITableCell cell in cells )
                {
                    if ( this.row.Border != null && cell.Attributes.Border == null )
                    {
                        cell.Attributes.Border = new Border();
                        this.row.Border.CopyTo( cell.Attributes.Border );
                    }
                    // The post-increment keeps the source order. Example: inserting A then B at
                    // index 2 puts A at 2 and B at 3.
                    List.Insert( index ++ , cell );
                }
            }
        }

        /// <summary>
        /// Inserts the range values by index to the collection.
        /// </summary>
        /// <param name='index'>The index of location.</param>
        /// <param name='cells'>The cells to be added.</param>
        public void InsertRange( int index , ITableCell [ ] cells )
        {
            lock ( List )
            {
                foreach ( ITableCell cell in cells )
                {
                    if ( this.row.Border != null && cell.Attributes.Border == null )
                    {
                        cell.Attributes.Border = new Border();
                        this.row.Border.CopyTo( cell.Attributes.Border );
                    }
                    List.Insert( index ++ , cell );
                }
            }
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        public void Remove( object value )
        {
            // Looks the value up first, so removing a cell that is not in the list does nothing
            // instead of raising the error that CollectionBase's Remove gives for a missing item.
            int i = -1;
            lock ( List )
            {
                i = List.IndexOf( value );
                if ( -1 != i )
                {
                    List.Remove( value );
                }
            }
        }

        /// <summary>
        /// Adds the cell value to collection and set the cell table to this table.
        /// </summary>
        protected override void OnInsertComplete( int index , object value )
        {
            // CollectionBase calls this after every insert made through List, including those from
            // the load and clone paths.
            IInternalTableCell internalCell = value as IInternalTableCell;
            ITableCell cell = value as ITableCell;
            // Any exception from the table notification or site creation is swallowed. Because
            // both are in one try block, a failure in OnCellInserted also skips creating the site.
            try
            {
                if ( this.table != null)
                {
                    if ( ! this.table.UseBorderLayout )
                    {
                        this.table.OnCellInserted(cell);
                    }
                }
                // The site records the table as it is at insert time; the Table and OwnerRow
                // setters later repoint it.
                internalCell.Site = new GrapeCity.QuaveRen.Core.Document.Support.CellSite( this.table , cell );
            }
            catch ( Exception )
            {
            }
            // With no table set, the cell is neither given a row border here nor subscribed for
            // change forwarding.
            if ( this.table != null )
            {
                if (this.table.UseBorderLayout)
                {
                    // In border layout the cell takes the row attributes' Border object, and only
                    // if it has none of its own.
                    if (cell.Attributes.Border == null)
                        cell.Attributes.Border = this.row.Attributes.Border;
                }
                else
                {
                    // Subscribing here is what lets OnCellPropertyChanged forward this cell's
                    // changes to PropertyChangedHandler.
                    cell.PropertyChanged += new PropertyChangedEventHandler(OnCellPropertyChanged);
                    if (this.PropertyChangedHandler != null)
                        this.PropertyChangedHandler(this, new PropertyChangedEventArgs(GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34590)));
                }
            }
        }

        /// <summary>
        /// Removes the cell from the collection.
        /// </summary>
        protected override void OnRemoveComplete( int index , object value )
        {
            // In non-border-layout tables, the table is told after a cell is removed, then the
            // cell's change subscription is detached and the collection change is raised.
            if ( this.table != null)
            {
                if ( ! this.table.UseBorderLayout)
                {
                    this.table.OnCellRemoved((ITableCell)value);
                }
            }
            (( ITableCell )value).PropertyChanged -= new PropertyChangedEventHandler( OnCellPropertyChanged );
            // Raised whether or not a table is set.
            if ( this.PropertyChangedHandler != null )
                this.PropertyChangedHandler( this, new System.ComponentModel.PropertyChangedEventArgs( GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString( 34583 ) ) );
        }

        /// <summary>
        /// Notifies the table that all cells of the collection are being removed.
        /// </summary>
        protected override void OnClear()
        {
            // Skipped during Dispose, since the cells are being discarded and not edited.
            if ( disposing )
                return;
            if ( this.table != null)
            {
                if ( ! this.table.UseBorderLayout)
                {
                    // Runs before CollectionBase empties the list, while the cells are still
                    // present to be reported one by one.
                    for (int i = 0; i < List.Count; i++)
                    {
                        ITableCell cell = List[i] as ITableCell;
                        this.table.OnCellRemoved(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the change notification after the collection is cleared.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Raises the clear notification unless the clear came from Dispose.
            if ( disposing )
                return;
            if ( this.PropertyChangedHandler != null )
                this.PropertyChangedHandler( this, new System.ComponentModel.PropertyChangedEventArgs( GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString( 34572 ) ) );
        }

        // Public Methods (2) 

        /// <summary>
        /// Gets the text of all cells which belong to the collection.
        /// </summary>
        public override string ToString()
        {
            // Joins each cell's text with no separator; an empty collection returns "".
            string s = "";
            {
                for (int i = 0; i < List.Count; i++)
                {
                    ITableCell cell = List[i] as ITableCell;
                    s += cell.ToString();
                }
            }
            return s;
        }

        /// <summary>
        /// Clones itself.
        /// </summary>
        public CellCollection Clone()
        {
            // Deep copy: each cell is cloned and added through Add. The copy shares the table but
            // has no row, so Add copies no row border and the clones keep whatever border they
            // already had.
            CellCollection copy = new CellCollection();
            // Set before the adds so that OnInsertComplete builds each clone's site against this
            // table.
            copy.table = this.table;
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                ITableCell cell = List[ i ] as ITableCell;
                copy.Add( cell.Clone() );
            }
            return copy;
        }
        // Private Methods (1) 

        private void OnCellPropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // Forwards a cell's change, with the cell still as sender, only when a handler exists,
            // a table is set and the table does not report HasLayoutLock.
            if ( this.PropertyChangedHandler != null )
            {
                if ( this.table != null && ! this.table.HasLayoutLock )
                {
                    PropertyChangedHandler( sender , e );
                }
            }
        }
        #endregion Methods

        #region Others
        /// <summary>
        /// Same as Clone but uses each cell's ShallowClone, so the shared table and the way sites
        /// and notifications are created work the same way.
        /// </summary>
        internal CellCollection ShallowCopy()
        {
            CellCollection copy = new CellCollection();
            copy.table = this.table;
            for ( int i = 0 ; i < List.Count ; i++ )
            {
                IInternalTableCell cell = List[ i ] as IInternalTableCell;
                copy.Add( cell.ShallowClone() as ITableCell );
            }
            return copy;
        }

        #endregion
    }

    /// <summary>
    /// This class represents the padding between cells.<br />
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class CellPadding : Padding
    {
        #region Fields (1)
        /// <summary>
        /// Starts as true, matching the DefaultValue attribute on SameAsWholeTable.
        /// </summary>
        private bool sameAsWholeTable = true;
        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// The constructor of the class.
        /// </summary>
        public CellPadding() : base()
        {
        }
        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets or sets whether the cell padding is same as table padding.
        /// </summary>
        [DefaultValue(true)]
        public bool SameAsWholeTable
        {
            get
            {
                return this.sameAsWholeTable ;
            }
            set
            {
                // Only a real change updates the field and raises PropertyChanged; setting the
                // current value again raises nothing.
                if (sameAsWholeTable != value)
                {
                    this.sameAsWholeTable = value;
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34562)));
                }
            }
        }
        #endregion Properties

        #region Methods (4)

        // Internal Methods (4) 

        internal bool WriteXml2(System.Xml.XmlElement element)
        {
            // The base padding is written first, then the flag is added as one more attribute on
            // the same element.
            WriteXml(element);
            GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.SetBoolAttribute(element, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34677), this.sameAsWholeTable);
            return true;
        }

        internal bool ReadXml2(System.Xml.XmlNode node)
        {
            ReadXml(node);
            // The field is passed by ref, so the helper updates it in place from the attribute;
            // the base padding is read first, as in WriteXml2.
            GrapeCity.QuaveRen.Core.Document.Support.XmlAttributeHelper.TryGetBoolAttribute(node, GrapeCity.QuaveRen.Core.Document.Support.ResourceStrings.GetString(34660), ref this.sameAsWholeTable);
            return true;
        }

        /// <summary>
        /// The flag is appended after the base binary data, so ReadBinary must read the base data
        /// first to stay aligned.
        /// </summary>
        internal override void WriteBinary( System.IO.BinaryWriter writer , short version )
        {
            base.WriteBinary( writer , version );
            writer.Write( this.sameAsWholeTable );
        }

        internal override void ReadBinary( System.IO.BinaryReader reader , short version )
        {
            base.ReadBinary( reader , version );
            // Reads the single boolean that WriteBinary wrote right after the base fields.
            this.sameAsWholeTable = reader.ReadBoolean();
        }

        #endregion Methods
    }
} 
