using System;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
    /// <summary>
    /// Links one cell to the table that holds it. CellCollection creates the site on insert and
    /// retargets the table when the collection's table or row changes.
    /// </summary>
    internal class CellSite : GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ICellSite , System.IDisposable
    {
        #region Fields (3)

        protected bool Disposed;
        internal GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.BaseTable OwnerTable;
        private GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ITableCell tableCell;

        #endregion Fields

        #region Constructors (1)

        public CellSite( GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.BaseTable table , GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ITableCell cell )
        {
            this.OwnerTable = table;
            this.tableCell = cell;
        }
        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets and sets the table to which the cell belongs.
        /// </summary>
        public GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.BaseTable Table
        {
            get
            {
                return this.OwnerTable;
            }
            set
            {
                this.OwnerTable = value;
            }
        }

        /// <summary>
        /// Gets the cell.
        /// </summary>
        public GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ITableCell TableCell
        {
            get
            {
                return tableCell;
            }
        }
        #endregion Properties

        #region Methods (2)

        // Public Methods (1) 

        /// <summary>
        /// Releases all of the resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            System.GC.SuppressFinalize( this );
        }

        // Protected Methods (1) 

        /// <summary>
        /// Releases all of the resources used by this object.
        /// </summary>
        /// <param name='disposing'>Indicates whether class is being disposed.</param>
        protected virtual void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( ! this.Disposed )
                {
                    // Both references are dropped so a disposed site holds neither the table nor
                    // the cell. Table and TableCell return null afterwards.
                    this.OwnerTable = null;
                    this.tableCell = null;
                }
                // The flag is set even on a repeated call. It only guards against clearing the
                // references twice.
                this.Disposed = true;
            }
        }
        #endregion Methods
    }
} 
