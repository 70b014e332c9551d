using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
    // FORMAT OF FLAGS BYTE
    //
    // bit      field
    //  { bits 0-2 are semantically different in the AR case per the note here;
    //
    //  0   rgbOutlineLevel indicates the level of outlining for the row.
    //  1   Levels have the following meaning:(innermost outline)...
    //  2   (outermost outline)
    //  3   rgbCollapsed is 1 for if the outline this row belongs to is currently 
    //      collapsed; 0 if the outline this row belongs to is expanded.
    //
    //  { bit 3 is semantically different in the AR case per the note here;
    //  4   rowZero height is zero
    //     
    //  { bit 4 is semantically different in the AR case per the note here; it
    //    indicates the user modified the row (and hence Excel should ignore
    //    the auto height on load);
    //    
    //  5   rgbUnSynced is 1 if the row is formatted, but not all cells are 
    //      explicitly formatted and no CELL records are written. and 0 otherwise.
    //      This area is redundant; it can be derived by oparsers. FG1906-2084: 
    //      The Excel group changed this bit for BIFF8 only to 0 if unsynced (so 
    //      that older docs still worked with Excel), but we still write it as 
    //      is written as 1 if unsynced for backwards compatability with older
    //      versions of Excel.
    //
    //  6   rgbGhostDirty bit got deprecated in Excel record documentation ..,
    //      but apparently still in VBA files : See Page 269 of Excel 8 SDK ...
    //  7
    //  }
    //
    /// <summary>
    /// Summary description for BiffRow.
    /// </summary>
    internal class BiffRow
    {
        #region private members
        private DDSheet		m_parentSheet;   // Sheet object where this row belongs
        private readonly BiffCellTable m_biffCellTable;

        /// <summary>
        /// -1 marks a row with no number; the constructor always assigns one.
        /// </summary>
        private int		    m_row = -1;		// Row number in the Sheet
        internal short      m_rowHeight;
        internal ushort     m_xfIndex;
        internal byte       m_flags;
        internal byte       reservedFlag;

        internal const int  DEFAULT_EXCEL_ROW_HEIGHT = 255;
        internal const int  DEFAULT_CELL_XF = 15;

        #region [ FLAGS ]
        /// <summary>
        /// Level of outlining (low 3 bits)
        /// </summary>
        private const byte		ROWFLAG_OUTLINELEVELMASK       = 0x07;

        /// <summary>
        /// If set, outline containing this row is collapsed
        /// </summary>
        private const byte		ROWFLAG_COLLAPSED       = 0x10;

        /// <summary>
        /// If set, row height is zero
        /// </summary>
        private const byte		ROWFLAG_ROWHEIGHTZERO   = 0x20;

        /// <summary>
        /// If set, the row has been modified and the auto height setting should be ignored. This flag
        /// should be set by the end-user in the customizeSheet and reset by AR when the specific 
        /// file to load is provided.
        /// </summary>
        internal const byte		ROWFLAG_UNSYNCH        = 0x40;

        /// <summary>
        /// FG1906-1920.  When writing to Excel, the auto height should be ignored.
        /// </summary>
        internal const byte		ROWFLAG_UNSYNCH_INVERSE = 0xBF;

        /// <summary>
        /// set if this row is formatted, and ANY cell in the
        /// sheet contains this row has been formatted (i.e.
        /// cells with different formatting can be formatted using
        /// CELL records on load)
        /// </summary>
        private const byte		ROWFLAG_GHOSTDIRTY     = 0x80;

        #endregion

        #region [ FLAG OPERATIONS ]
        /// <summary>
        /// Returns <i>true</i> if 'ROW' is formatted (i.e. has size or color information), 
        /// <i>false</i> otherwise.
        /// </summary>
        /// <returns></returns>
        internal bool IsRowFormatted()
        {
            // Only the formatted bit is tested.
            return ((m_flags & ROWFLAG_GHOSTDIRTY) != 0);
        }

        internal void SetRowUserModified()
        {
            // Bit 0x40 makes GetAutoHeight return false.
            m_flags |= ROWFLAG_UNSYNCH;
        }

        internal void SetRowFormatted()
        {
            // Sets bit 0x80 and reservedFlag to 1; this class never clears either.
            m_flags |= ROWFLAG_GHOSTDIRTY;
            reservedFlag = 0x1;
        }
        #endregion

        #endregion

        #region ACCESSOR
        internal DDSheet ParentSheet
        {
            get
            {
                return m_parentSheet;
            }
            set 
            {
                m_parentSheet = value;
            }
        }

        internal int Row
        {
            get
            {
                return m_row;
            }
            set
            {
                m_row = value;
            }
        }

        public BiffCellTable BiffCells
        {
            get
            {
                return m_biffCellTable;
            }
        }
        #endregion

        #region Methods (1)

        #region [ PUBLIC ]
        internal void Clear()
        {
            BiffCells.Clear();
        }

        internal bool GetAutoHeight()
        {
            // Auto height holds until SetRowUserModified. Example: m_flags 0x40 gives false.
            return (m_flags & ROWFLAG_UNSYNCH) == 0;
        }
        #endregion
        #endregion

        /// <summary>
        /// Every row starts at height 255, XF 15, with no flags and an empty cell table.
        /// </summary>
        public BiffRow(DDSheet parentSheet, int iRow)
        {
            m_parentSheet = parentSheet;
            m_row = iRow;
            // The cell table gets this row as owner, so cells it creates reference this row.
            m_biffCellTable = new BiffCellTable(this);
            m_rowHeight = DEFAULT_EXCEL_ROW_HEIGHT;
            m_xfIndex = DEFAULT_CELL_XF;
            reservedFlag = 0;
            m_flags = 0;
        }
    }
}
