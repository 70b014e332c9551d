/*
 * Cell types for a sheet row, plus a merge-area list and a shared string table. CellBase holds the
 * owning row, the column and a format index. Each subclass reports a cell type, a value type and a
 * text form of its value through Value. CellLabel stores only an index into the workbook's
 * SharedStrings, reached through the chain row, sheet, sheet collection, workbook. SharedStrings
 * keeps each distinct text once, so equal strings share one index. MergeAreasRecord keeps merged
 * ranges in insertion order and addresses them by position.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Globalization;

namespace GrapeCity.SpreadBuilder.Cells
{
  
    /// <summary>
    /// Subclasses must supply CellType and CellValueType; Value falls back to an empty string
    /// unless overridden.
    /// </summary>
    internal abstract class CellBase 
    {
        /// <summary>
        /// CellBase does not apply this constant itself: the constructor stores whatever format
        /// index it is given.
        /// </summary>
        public const int DEFAULT_CELL_XF = 15;

        #region		private field

        BiffRow m_parentRow;
        /// <summary>
        /// The -1 starting values are always overwritten by the only constructor, so they reappear
        /// only if a caller sets them back.
        /// </summary>
        int m_column = -1;
        int m_xfIndex = -1;

        #endregion

        #region		constructor

        public CellBase(BiffRow parent, int iColumn, int iXFIndex) 
        {
            this.m_parentRow = parent;
            this.m_column = iColumn;
            this.m_xfIndex = iXFIndex;
        }

        #endregion

        #region		public property

        public BiffRow ParentRow 
        { 
            get  { return this.m_parentRow; }
            set { this.m_parentRow = value; }
        }

        public int Column 
        {
            get { return this.m_column; }
            set { this.m_column = value; }
        }
        public int XFIndex 
        {
            get { return this.m_xfIndex; }
            set { this.m_xfIndex = value; }
        }

        public abstract CellTypes CellType {get;}
        public abstract CellValueTypes CellValueType {get;}
        /// <summary>
        /// Text form of the cell's value; blank cells keep this empty default.
        /// </summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        #endregion
    }

    //**************************************************************
    // CellNumber
    //==============================================================
    internal class CellNumber : CellBase 
    {
        #region		constructor

        public CellNumber(BiffRow parent, int iColumn, int iXFIndex) : base(parent, iColumn, iXFIndex) 
        {
        }

        #endregion

        #region		public property

        public override  string Value 
        {
            // Formatting uses the invariant culture, so 1.5 always becomes "1.5" and never "1,5",
            // whatever the current culture.
            get { return m_value.ToString(CultureInfo.InvariantCulture); }
        }

        public override CellTypes CellType { get { return CellTypes.Number; } }
        /// <summary>
        /// Numbers report the same kind for both the cell type and the value type, unlike labels,
        /// booleans and errors.
        /// </summary>
        public override CellValueTypes CellValueType { get { return CellValueTypes.Number; } }

        #endregion

        #region		field

        double m_value = 0.0;

        #endregion

        #region		public property

        public double ValueNumber 
        {
            get { return this.m_value; } 
            set { m_value = value;}
        }

        #endregion
    }



    //**************************************************************
    // CellString
    //==============================================================
    internal class CellLabel : CellBase
    {
        #region		constructor

        public CellLabel(BiffRow parentRow, int iColumn, int iXFIndex) : base(parentRow, iColumn, iXFIndex) 
        {
        }

        #endregion

        #region		field

        /// <summary>
        /// -1 marks a label with no text assigned; Value then returns an empty string.
        /// </summary>
        int _stringIndex = -1;

        #endregion

        #region		public property

        public override CellTypes CellType { get { return CellTypes.Label; } }
        public override CellValueTypes CellValueType { get { return CellValueTypes.SharedString; } }
        public override string Value
        {
            get
            {
                // Returns the shared string index as text, not the string itself; for example
                // index 3 gives "3", which fits the SharedString value type.
                return (0 <= _stringIndex) ? _stringIndex.ToString() : string.Empty;
            }
        }
        public string ValueText
        {
            get
            {
                // Looks the text up through ParentWorkbook, so ParentRow and the whole chain to
                // the workbook must be set before reading.
                return (-1 != _stringIndex) ? ParentWorkbook.SharedStrings[_stringIndex] : string.Empty;
            }
            set
            {
                // The old index is released before the new text is added. Add returns the existing
                // index for equal text, so assigning "A" twice leaves the same index.
                if (-1 != this._stringIndex)
                    this.ParentWorkbook.SharedStrings.Release(_stringIndex);
                this._stringIndex = this.ParentWorkbook.SharedStrings.Add(value);
            }
        }
        internal int StringIndex
        {
            get
            {
                return this._stringIndex;
            }
        }
        public Workbook ParentWorkbook 
        { 
            get 
            { 
                // A null link anywhere in row, sheet, sheet collection or workbook makes this
                // throw NullReferenceException.
                return this.ParentRow.ParentSheet.ParentSheets.OwnerBook; 
            } 
        }

        #endregion
    }

    /// <summary>
    /// A blank cell has no value; Value stays the empty default.
    /// </summary>
    internal class CellBlank : CellBase 
    { 

        #region	constructor

        public CellBlank(BiffRow parentRow, int iColumn, int iXFIndex) : base(parentRow, iColumn, iXFIndex) 
        {
        }

        #endregion


        #region	property

        public override CellTypes CellType { get { return CellTypes.Blank; } }
        public override CellValueTypes CellValueType { get { return CellValueTypes.Blank; } }

        #endregion

    }

    //**************************************************************
    // CellError
    //==============================================================
    internal class CellError : CellBase 
    {
        /// <summary>
        /// Until set, this holds the enum's default value.
        /// </summary>
        BiffCellBoolErrValues _error;

        #region	constracutor

        public CellError(BiffRow parentRow, int iColumn, int iXFIndex) : base(parentRow, iColumn, iXFIndex) 
        {
        }

        #endregion

        #region	property

        public override CellTypes CellType { get { return CellTypes.BoolErr; } }
        public override CellValueTypes CellValueType { get { return CellValueTypes.Error; } }
        public BiffCellBoolErrValues ValueError 
        { 
            get { return _error; } 
            set
            {
                // Booleans share the BoolErr cell type with errors, so the two boolean values are
                // refused here and belong in CellBool.
                if (BiffCellBoolErrValues.False == value || BiffCellBoolErrValues.True == value)
                    throw new ArgumentException("Cannot set to a bool value.");
                _error = value;
            }
        }
        public override string Value { 
            // The text form comes from SpreadUtility's conversion of the stored error value.
            get { return SpreadUtility.ErrorValueToString(_error); }
        }

        #endregion
    }

    //**************************************************************
    // CellBool
    //==============================================================
    internal class CellBool : CellBase 
    {
        bool _bool = false;

        #region	 constructor

        public CellBool(BiffRow parentRow, int iColumn, int iXFIndex) : base(parentRow, iColumn, iXFIndex) 
        {
        }

        #endregion

        #region	 property

        /// <summary>
        /// The cell type is the same as CellError's; only CellValueType tells booleans from errors.
        /// </summary>
        public override CellTypes CellType { get { return  CellTypes.BoolErr; } }
        public override CellValueTypes CellValueType { get { return CellValueTypes.Boolean; } }

        public bool ValueBool
        {
            get { return _bool; }
            set { _bool = value;}
        }

        public override string Value
        {
            // true gives "1" and false gives "0", rather than words.
            get { return _bool ? "1" :"0";}
        }
        #endregion
    }

    #region "Sheet Protection"

    #region "Merged Cell"

    /// <summary>
    /// Ordered list of merged ranges with a record identifier; enumeration yields MergeArea items
    /// in insertion order.
    /// </summary>
    internal class MergeAreasRecord : System.Collections.IEnumerable
    {

        #region		public const field

        /// <summary>
        /// Record identifier printed by ToString.
        /// </summary>
        public static readonly short sid = (short)0x00E5;

        #endregion

        #region		constructor

        public MergeAreasRecord() : base()	
        {
            this._areas = new System.Collections.Generic.List<MergeArea>();
        }

        #endregion

        #region		public method

        public int Count
        {
            get { return this._areas.Count; }
        }

        /// <summary>
        /// Appends a new area and returns its zero-based position; the first call returns 0. The
        /// list is recreated if it has become null. Bounds are not checked, so from may exceed to.
        /// </summary>
        public int AddNew (ushort rowFrom, ushort rowTo, ushort columnFrom, ushort columnTo)
        {	
            if (null == this._areas)
                this._areas = new System.Collections.Generic.List<MergeArea>();
            MergeArea area = new MergeArea (rowFrom, rowTo, columnFrom, columnTo);
            this._areas.Add( area );
            return this._areas.Count - 1;
        }

        public MergeArea this[int index]
        {
            get { return this._areas[index]; }
        }

        /// <summary>
        /// Removing shifts later areas down by one, so positions returned earlier by AddNew for
        /// those areas no longer match.
        /// </summary>
        public void RemoveAt(int index)
        {	
            this._areas.RemoveAt(index);
        }

        /// <summary>
        /// Builds a text dump: header, sid, area count, then each area's row from, column from, row
        /// to and column to, and a closing header.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            buf.Append("[MERGEDCELLS]").Append( '\n' )
                .Append("\t.sid=").Append( sid ).Append( '\n' )
                .Append("\t.numregions=").Append( this._areas.Count ).Append( '\n' );
            for (int i=0; i< this._areas.Count; i++)
            {
                MergeArea mergeCell = this._areas[i];
                buf.Append("\t.rowfrom = ").Append( mergeCell.RowFrom ).Append("\n");
                buf.Append("\t.colfrom = ").Append( mergeCell.ColumnFrom ).Append("\n");
                buf.Append("\t.rowto = ").Append( mergeCell.RowTo ).Append("\n");
                buf.Append("\t.colto = ").Append( mergeCell.ColumnTo ).Append("\n");
            }
            buf.Append("[MERGEDCELLS]").Append( "\n" );
            return buf.ToString();
        }

        #endregion
        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this._areas.GetEnumerator();
        }

        #endregion

        private System.Collections.Generic.IList<MergeArea> _areas;
    }

    #endregion

    #endregion
    //**************************************************************
    // Shared Strings
    //**************************************************************
    internal class SharedStrings
    {
        /// <summary>
        /// Starting size for the text-to-index dictionary.
        /// </summary>
        private const int InitialCapacity = 0x97; // use Primary number
        public SharedStrings() {
            this.stringEntryToIndexMap = new System.Collections.Generic.Dictionary<string, int>(InitialCapacity);
            this.stringEntries = new StringCollection();
        }
        /// <summary>
        /// Null text throws ArgumentNullException. Text already present returns its existing code.
        /// New text is appended and mapped. For example, Add("x") gives 0, Add("y") gives 1, and
        /// Add("x") again gives 0.
        /// </summary>
        public int Add(string entry) {
            if (entry == null) throw new ArgumentNullException("entry");
            int index;
            if (this.stringEntryToIndexMap.TryGetValue(entry, out index))
                return this.MapIndexToCode(index);
            index = this.stringEntries.Add(entry);
            this.stringEntryToIndexMap.Add(entry, index);
            return this.MapIndexToCode(index);
        }
        /// <summary>
        /// Converts the code to a list index; a code outside the stored range throws from the
        /// collection.
        /// </summary>
        public string this[int stringCode] { get { return this.stringEntries[MapCodeToIndex(stringCode)]; } }
        /// <summary>
        /// One code per stored string, in storage order; with the identity mapping, three strings
        /// give 0, 1 and 2.
        /// </summary>
        public int[] StringCodes { get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, this.stringEntries.Count), i => this.MapIndexToCode(i))); } }
        /// <summary>The string table.</summary>
        public System.Collections.Specialized.StringCollection Values { get { return this.stringEntries; } }
        /// <summary>
        /// Leaves the table unchanged, so a released string keeps its index and Add still returns
        /// that index for equal text.
        /// </summary>
        public void Release(int code) {
        }
        /// <summary>
        /// Codes and list indexes are the same number; these two methods are the only places where
        /// one is converted to the other.
        /// </summary>
        public int MapCodeToIndex(int code) {
            return code;
        }
        private int MapIndexToCode(int index) {
            return index;
        }

        private StringCollection stringEntries;
        private System.Collections.Generic.IDictionary<string, int> stringEntryToIndexMap;
    }

}
