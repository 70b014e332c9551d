/*
 * Imports XML into a new workbook and manages the workbooks of a WorkbookSet. WorkbookBase ties a
 * workbook to its set, its formula engine and its defined names, and orders and hashes workbooks
 * by name. WorkbookCollection generates "BookN" names, adopts workbooks from other sets and opens
 * streams, files or XML. For XML, XmlTable first reads the element tree into per-element tables
 * and merges tables at the same element path into one TableStructure. It then gives every leaf
 * column a worksheet column and writes the header row, the values and the auto-filled cells.
 * WorkbookSetShareData builds shared object defaults from a single shape or a group shape.
 */
using System;
using System.IO;
using System.Collections.Generic;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Drawing;
using OfficeOpenXml=GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.CalcEngine;
using System.ComponentModel;
using System.Security;
using System.Xml;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents the abstract base class of an object that groups different layers in a workbook together.
    /// It contains a <see cref="WorkbookSet"/>, the names scope of a range of cells 
    /// that defined in the workbook or the <see cref="WorksheetBase"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class WorkbookBase : IComparable
    {
        /// <summary>
        /// Set from the owning set's GenerateWorkbookId whenever the set changes, and reset to 0
        /// when the workbook is detached from any set.
        /// </summary>
        internal int _workbookId;
        /// <summary>
        /// Can be null; CompareTo and GetHashCode both treat a null name as a valid state.
        /// </summary>
        internal string _name;
        internal Names _names;
        internal SpreadsheetFormulaEngine _formulaEngine;
        internal WorkbookSet _workbookSet;

        internal abstract int GetWorksheetCount();
        internal abstract WorksheetBase GetWorksheetBase(int i);
        internal abstract WorksheetBase GetWorksheetBase(string name);

        internal WorkbookBase()
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="WorkbookSet"/> containing this instance of the <see cref="WorkbookBase"/> class.
        /// </summary>
        /// <value>A <see cref="WorkbookSet"/> that represents the parent <see cref="WorkbookSet"/>.</value>
        public virtual WorkbookSet WorkbookSet
        {
            get
            {
                return _workbookSet;
            }
            // The id and the formula engine change only when a different set is assigned, so
            // assigning the current set again keeps the existing id.
            protected set
            {
                if (_workbookSet != value)
                {
                    // A detached workbook (value null) gets id 0 and draws nothing from any set.
                    _workbookId = value == null ? 0 : value.GenerateWorkbookId();
                    _workbookSet = value;

                    // The formula engine is kept pointing at the same set as the workbook; a
                    // workbook without an engine skips this step.
                    if (_formulaEngine != null)
                        _formulaEngine.WorkbookSet = value;
                }
            }
        }

        #region IComparable を実装



        /// <summary>
        /// Orders workbooks by name, with a null name sorting before any non-null name and two null
        /// names equal. String.CompareTo is culture-sensitive and returns a positive value against
        /// a null name. Non-workbook objects sort after this workbook when they are
        /// UndefinedReferenceSource and before it otherwise.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            WorkbookBase other = obj as WorkbookBase;
            if ((ReferenceEquals(other, null) == false))
            {
                if (_name == null)
                {
                    if ((other._name == null))
                        return (0);
                    else
                        return (-1);
                }

                return (_name.CompareTo(other._name));
            }

            if (obj is UndefinedReferenceSource)
                return (-1);

            return (1);
        }

        #region Object を実装
        /// <summary>
        /// The hash depends only on the name, so renaming a workbook changes its hash; an unnamed
        /// workbook hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if ((_name == null))
                return (0);
            else
                return (_name.GetHashCode());
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets a <see cref="FormulaEngine"/> object associated with the worksheets.
        /// </summary>
        /// <value>A <see cref="FormulaEngine"/> object.</value>
        public FormulaEngine FormulaEngine
        {
            get
            {
                return (_formulaEngine);
            }
        }

        /// <summary>
        /// Gets the collection of defined names in a <see cref="WorkbookBase"/>.
        /// </summary>
        public INames Names
        {
            // Each read builds a new WorkbookNames wrapper over this workbook, so two reads return
            // distinct objects with the same contents.
            get { return new WorkbookNames(this); }
        }

        /// <summary>
        /// Determines whether the workbook contain defined name.
        /// </summary>
        /// <returns>true if the workbook contain defined name; otherwise, false.</returns>
        public bool ContainsDefinedName()
        {
            // A workbook whose name table was never created reports no defined names, and no table
            // is created by this check.
            if (_names == null)
                return (false);
            return (_names.ContainsDefinedNames());
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConfirmationEventArgs:EventArgs
    {
        /// <summary>
        /// Nullable, so a handler can leave the answer unset (null) as well as accept or reject.
        /// </summary>
        private bool? _accepted;

        internal ConfirmationEventArgs()
        {
        }

        public bool? Accepted
        {
            get { return this._accepted; }
            set { this._accepted = value; }
        }
    }

    internal sealed class WorkbookCollection: 
        NamedObjectCollection<Workbook, WorkbookSet>, 
        IWorkbooks
    {
        #region Constructors

        /// <summary>
        /// The counter starts at 1, so the first generated name tried is "Book1".
        /// </summary>
        public WorkbookCollection(WorkbookSet workbookSet)
            : base(workbookSet, 0)
        {
            _generatedWorkbookId = 1;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Persists across calls and moves forward only while a candidate name is already taken, so
        /// names freed later are not reused automatically.
        /// </summary>
        private int _generatedWorkbookId;

        internal int GeneratedWorkbookId
        {
            get { return _generatedWorkbookId; }
            set { _generatedWorkbookId = value; }
        }

        public WorkbookSet WorkbookSet
        {
            get { return _container; }
        }

        IWorkbook IWorkbooks.this[int index]
        {
            get
            {
                // Interface callers get null for an out-of-range index instead of an exception;
                // _itemList._size is the number of stored workbooks.
                if (index < 0 || index >= _itemList._size)
                    return null;
                return this[index];
            }
        }

        IWorkbook IWorkbooks.this[string name]
        {
            get { return this[name]; }
        }
        #endregion

        #region Add

        /// <summary>
        /// Builds the workbook directly rather than through the set's factory and gives it a
        /// generated name.
        /// </summary>
        internal Workbook CreatePureWorkbook()
        {
            var wb = new Workbook(this._container, false);
            return GenerateNameThenAddWorkbook(wb);
        }

        private Workbook GenerateNameThenAddWorkbook(Workbook workbook)
        {
            // Probes "Book" plus the counter until a free key appears. With Book1 and Book2
            // present and the counter at 1, the candidates are Book1, then Book2, and Book3 is
            // taken. The counter then stays at 3, so the next call starts by probing Book3.
            while (ContainsKey(workbook._name = "Book" + _generatedWorkbookId.ToString(SpreadsheetHelper.InvariantCultureInfo)))
                _generatedWorkbookId++;

            // Returns null when the underlying add rejects the workbook, even though a name was
            // already assigned.
            if (AddInternal(workbook))
                return (workbook);

            return null;
        }

        /// <summary>
        /// The public overload uses legacy mode and adds no worksheet.
        /// </summary>
        public Workbook Add(string name = null)
        {
            return AddInternal(name, true);
        }

        IWorkbook IWorkbooks.Add(string name)
        {
            // The interface overload uses non-legacy mode and adds one worksheet. A null return
            // from AddInternal (duplicate name) makes the Worksheets access throw.
            var w = AddInternal(name, false);
            ((IWorkbook)w).Worksheets.Add();
            return w;
        }

        /// <summary>
        /// An empty or null name gets a generated name. Otherwise the file-name part becomes the
        /// workbook name and the directory part becomes its path. Returns null if a workbook with
        /// that name already exists.
        /// </summary>
        internal Workbook AddInternal(string name, bool legacyMode)
        {
            Workbook workbook;
            if (string.IsNullOrEmpty(name))
            {
                workbook = this._container._factory.GetWorkbookInternal(this._container, legacyMode);
                return GenerateNameThenAddWorkbook(workbook);
            }

            // For "reports/Sales.xlsx" the name is "Sales.xlsx" and the path is "reports"; a bare
            // "Sales.xlsx" gives an empty path.
            string workbookName = Path.GetFileName(name);
            if (this[workbookName] == null)
            {
                workbook = this._container._factory.GetWorkbookInternal(this._container, legacyMode);
                workbook._name = Path.GetFileName(workbookName);
                workbook._path = Path.GetDirectoryName(name);
                // The bool result of the add is not checked; the duplicate test above is the only
                // guard here.
                this.AddInternal(workbook);

                return (workbook);
            }
            return null;
        }

        bool IWorkbooks.Add(IWorkbook workbook)
        {
            // A non-Workbook implementation of IWorkbook makes this cast throw
            // InvalidCastException.
            return Add((Workbook)workbook);
        }
        /// <summary>
        /// Appends the specified existing element to the end of a collection.
        /// </summary>
        /// <param name="workbook">The object to be added to the end of the collection.</param>
        /// <returns>true if the Workbook is added to the collection successfully; otherwise, false.It is also false if the obj already exists.</returns>
        public bool Add(Workbook workbook)
        {
            WorkbookSet workbookSet = this._container;
            WorkbookSet newWorkbookSet = workbook._workbookSet;
            // A workbook already in this set returns true without any change; only workbooks from
            // another set, or from none, are adopted.
            if (newWorkbookSet != workbookSet)
            {
                // An incoming workbook may have no worksheets or exactly one worksheet without
                // important data. Two or more worksheets, or one with important data, cause a
                // rejection.
                int wsCount = workbook._worksheets.Count;
                if (wsCount != 0)
                {
                    if (wsCount == 1)
                    {
                        if (workbook._worksheets[0].ContainsImportantData())
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }

                // The workbook must be the only workbook of its old set, or have no set, and its
                // name must be free here. Once these checks pass, its container is cleared and it
                // is added to this collection.
                if ((newWorkbookSet != null && newWorkbookSet._workbooks.Count != 1) ||
                    workbookSet._workbooks[workbook.Name] != null)
                    return false;

                ((IItem)workbook).Container = null;
                this.AddInternal(workbook);

            }
            return (true);
        }
        #endregion

        #region Open
        public Workbook Open(System.IO.Stream stream, OfficeOpenXml.ImportContext context = null, bool closing = true)
        {
            var workbookSet = this._container;

            // A context marked as a pure workbook goes through LoadInternal; every other case,
            // including a null context, goes through Load.
            if (context != null && context._pureWorkbook)
            {
                var r = workbookSet.LoadInternal(stream, context, closing);
                return r.Workbook;
            }
            else
            {
                return workbookSet.Load(stream, context, closing).Workbook;
            }
        }


        public Workbook Open(string filename, OfficeOpenXml.ImportContext context = null)
        {
            // FileShare.ReadWrite lets the file be read while other handles have it open for
            // reading or writing.
            using (var f = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                // Passes closing as false because the using block disposes the file stream once
                // loading returns.
                return Open(f, context, false);
            }
        }

        IWorkbook IWorkbooks.Open(string filename, OfficeOpenXml.ImportContext context)
        {
            return Open(filename, context);
        }

        IWorkbook IWorkbooks.Open(System.IO.Stream stream, OfficeOpenXml.ImportContext context, bool closing)
        {
            return Open(stream, context, closing);
        }

        IWorkbook IWorkbooks.OpenXML(string filename)
        {
            using (var f = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                return OpenXML(f);
            }
        }

        IWorkbook IWorkbooks.OpenXML(Stream stream)
        {
            return OpenXML(stream);
        }

        /// <summary>
        /// Adds a new generated-name workbook with one visible worksheet and fills it from the XML
        /// via XmlTable. When more than one row was written, a table is added at the origin.
        /// </summary>
        private Workbook OpenXML(System.IO.Stream stream, XmlLoadOption loadOption = XmlLoadOption.ImportToList)
        {
            Workbook wb = this._container._workbooks.AddInternal(null, false);

            try
            {
                using (XmlReader reader = OfficeOpenXml.OpenXmlHelper.GetReader(stream))
                {
                    var ws = wb._worksheets.AddInternal(null, -1, WorksheetType.Worksheet, true, false, true, SheetVisibility.Visible);

                    int rowCount, columnCount;
                    // rowCount is the number of data rows written, at least 1; columnCount is the
                    // number of leaf columns given worksheet columns.
                    XmlTable.Read(reader, ws, out rowCount, out columnCount);
                    // A single data row gets no table.
                    if (rowCount > 1)
                    {
                        ws.Tables.Add(0, 0, rowCount, columnCount - 1, true, null, null);
                    }
                }

                return wb;
            }
            catch
            {
                // Any failure during reading removes the workbook created above, so a failed
                // import leaves no extra workbook in the set, and returns null.
                this._container._workbooks.Remove(wb);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Adapts the collection's own enumeration to IEnumerable&lt;IWorkbook&gt;, yielding the
        /// workbooks lazily in collection order.
        /// </summary>
        IEnumerator<IWorkbook> IEnumerable<IWorkbook>.GetEnumerator()
        {
            foreach (var item in this)
            {
                yield return item;
            }
        }

        /// <summary>
        /// An element that has child elements. _columnMaps maps each child name to a column index,
        /// and _values holds rows of child values, each a trimmed string or a child XmlTable. Read
        /// builds these tables; TransferData writes them to a worksheet.
        /// </summary>
        private class XmlTable
        {
            #region ColumnValueType enum
            /// <summary>
            /// Apart from MultiMark, each bit is one inferred value type. MultiMark is added on top
            /// when a column's element repeats inside one parent, so comparisons mask it off first.
            /// </summary>
            [Flags]
            enum ColumnValueType:byte
            {
                MultiMark = 0x1,
                
                Error = 0x1 << 1,
                
                Logical = 0x1<<2,

                Text = 0x1<<3,

                Number = 0x1<<4,

                DateTime = 0x1<<5,

                TimeSpan = 0x1 << 6,
            }
            #endregion

            /// <summary>
            /// Bits of the per-structure state: repeated column names at differing indexes,
            /// repeated elements, a repeat that is not in the last column, and a table element
            /// repeated under its parent.
            /// </summary>
            private const byte ORDER_NOT_UNIQUE = 0x1;
            private const byte CONTAIN_MULTI_ROW_DATA = 0x1 << 2;
            private const byte MULTI_TIME_APPEAR = 0x1 << 4;
            private const byte ERROR_COLUMN_ORDER = 0x1 << 3;

            private string _name;
            private Dictionary<string, int> _columnMaps;
            /// <summary>
            /// Jagged rows. The first row takes the first occurrence of each child; each repeat of
            /// an existing child name opens a new row holding only that column.
            /// </summary>
            private object[][] _values;
            private XmlTable _parent;
            /// <summary>
            /// Element depth from the reader; together with the name and the parent chain it
            /// decides which tables share a structure.
            /// </summary>
            private int _depth;
            private static StyleFormat WrapTextStyleFormat;

            public XmlTable(string name,int depth, XmlTable parent)
            {
                _name = name;
                _depth = depth;
                _parent = parent;
            }

            /// <summary>
            /// The wrap-text style is built once and shared by reference by every cell that needs
            /// wrapping.
            /// </summary>
            static XmlTable()
            {
                StyleFormat format = StyleFormat.EmptyInternal;
                Alignment alignment = Alignment.EmptyInternal;
                alignment.WrapText = true;
                format.Alignment = alignment;
                WrapTextStyleFormat = format;
            }

            /// <summary>
            /// Two passes. The recursive Read builds tables and merges their structures by path.
            /// SyncStructData then gives worksheet columns to leaf columns depth-first and
            /// registers their names.
            /// </summary>
            internal static void Read(XmlReader reader, Worksheet worksheet, out int rowCount,out int columnCount)
            {
                XmlTable parentTable = null;
                // XmlTableComparer makes tables at the same path equal, so every occurrence of an
                // element under equal parents feeds one TableStructure.
                var structData = new Dictionary<XmlTable, TableStructure>(new XmlTableComparer());
                Read(reader, null, ref parentTable, structData, worksheet);

                columnCount = 0;
                TableStructure structure = structData[parentTable];
                Dictionary<string, bool> columnDict = new Dictionary<string, bool>();
                structure.SyncStructData(structData,ref columnCount, columnDict);

                List<int> autoFillColumns;
                // A header row is written at row 0 and the data starts at row 1 only when some
                // structure contains repeated elements. Otherwise the data starts at row 0 with no
                // header.
                if(structure.ContainMultiRowData)
                {
                    TableStructure.TransferHeaderRow(worksheet, structure, columnDict, structData);
                    parentTable.TransferData(worksheet, structData, out rowCount,1, out autoFillColumns);
                }
                else
                {
                    parentTable.TransferData(worksheet, structData, out rowCount, 0, out autoFillColumns);
                }
            }

            /// <summary>
            /// Reads the children of the element the reader is on and returns either the element's
            /// trimmed text or the XmlTable built from its child elements. appearBefore tells the
            /// call that this element's name already appeared under the same parent.
            /// </summary>
            private static object Read(XmlReader reader, XmlTable parent,ref XmlTable currentTable,Dictionary<XmlTable,TableStructure> structureDict,Worksheet worksheet,bool appearBefore = false)
            {
                // Parallel to _columnMaps indexes: a ColumnValueType for text columns, or the
                // first child XmlTable for element columns.
                List<object> columnValueTypes = null;
                // An element with neither text nor child elements yields an empty string.
                object value = string.Empty;
                var parentName = reader.LocalName;
                int parentDepth = reader.Depth;
                byte state = 0;

                while (reader.Read())
                {
                    XmlNodeType nodeType = reader.NodeType;
                    switch (nodeType)
                    {
                        case XmlNodeType.Element:
                            string childName = reader.Name;
                            // The table is created lazily on the first child element, so text-only
                            // elements never get one.
                            if (currentTable == null)
                            {
                                currentTable = new XmlTable(parentName, parentDepth, parent);
                                currentTable._values = new object[1][];
                                currentTable._values[0] = new object[1];
                                currentTable._columnMaps = new Dictionary<string, int>();
                                columnValueTypes = new List<object>();
                            }

                            XmlTable childTable = null;
                            int valtaTialumnCount = currentTable._columnMaps.Count;
                            // A child name not yet in the map becomes a new column; a known name
                            // is a repeat and is passed down as appearBefore.
                            bool newColumn = (valtaTialumnCount == 0) || !currentTable._columnMaps.ContainsKey(childName);
                            var childValue = Read(reader, currentTable, ref childTable, structureDict, worksheet, !newColumn);

                            int addIndex;
                            if (newColumn)
                            {
                                addIndex = valtaTialumnCount;
                                currentTable._columnMaps[childName] = addIndex;
                            }
                            else
                                addIndex = currentTable._columnMaps[childName];

                            int rowLength = currentTable._values.Length;
                            var rowValues = currentTable._values[rowLength - 1];
                            if (addIndex >= valtaTialumnCount)
                            {
                                // Rows grow by a factor of four. A row of length 1 given index 1
                                // grows to 4, and index 4 grows it to 16.
                                while (addIndex >= rowValues.Length)
                                    Array.Resize(ref rowValues, rowValues.Length << 2);

                                rowValues[addIndex] = childValue;
                                currentTable._values[rowLength - 1] = rowValues;

                                // A child that produced a table records the table itself as the
                                // column type; a text child records the type inferred by parsing
                                // its text as cell input.
                                if (childTable == childValue)
                                    columnValueTypes.Add(childTable);
                                else
                                {
                                    string valueStr = (string)childValue;
                                    GrapeCity.CalcEngine.PrimitiveValue primitiveValue = null;
                                    GrapeCity.CalcEngine.Expression expr;
                                    int _;
                                    UIHelper.ParseInput(worksheet, valueStr, null, 0, 0, ref primitiveValue, out expr, out _);
                                    columnValueTypes.Add(GetColumnValueType((PrimitiveValueType)primitiveValue.ValueType));
                                }
                            }
                            else
                            {
                                // A repeat adds a row sized to reach its column, with only that
                                // slot set. Children that are new columns afterwards also land in
                                // this last row.
                                Array.Resize(ref currentTable._values, rowLength + 1);
                                object[] newArr = new object[addIndex + 1];
                                newArr[addIndex] = childValue;
                                currentTable._values[rowLength] = newArr;
                                state |= CONTAIN_MULTI_ROW_DATA;

                                if(childTable != childValue)
                                {
                                    // The column's type is widened to Text when the repeat parses
                                    // to a different type; Text columns skip the parse. MultiMark
                                    // is then set on the column.
                                    ColumnValueType colType = (ColumnValueType)columnValueTypes[addIndex] & (~ColumnValueType.MultiMark);
                                    if (colType != ColumnValueType.Text)
                                    {
                                        string valueStr = (string)childValue;
                                        GrapeCity.CalcEngine.PrimitiveValue primitiveValue = null;
                                        GrapeCity.CalcEngine.Expression expr;
                                        int _;
                                        UIHelper.ParseInput(worksheet, valueStr, null, 0, 0, ref primitiveValue, out expr, out _);
                                        var newValueType = GetColumnValueType((PrimitiveValueType)primitiveValue.ValueType);
                                        if (colType != newValueType)
                                            colType = ColumnValueType.Text;
                                    }

                                    columnValueTypes[addIndex] = colType | ColumnValueType.MultiMark;
                                    // In <r><a>1</a><b>2</b><a>3</a></r> the repeated a has index
                                    // 0 while the last column is 1, so the order is flagged as
                                    // irregular.
                                    if (addIndex != valtaTialumnCount - 1)
                                        state |= ERROR_COLUMN_ORDER;
                                }
                            }
                            // Any child element makes this element's value its table, which marks
                            // it for registration at its end tag.
                            value = currentTable;
                            break;

                        case XmlNodeType.Text:
                            // Text after child elements replaces the table value, and the element
                            // is then not registered as a table.
                            value = reader.Value.Trim();
                            break;

                        case XmlNodeType.EndElement:
                            // The collected columns, types and flags are merged into the structure
                            // for this path, or start a new structure on its first occurrence.
                            if (value == currentTable)
                            {
                                if (appearBefore)
                                    state |= MULTI_TIME_APPEAR;

                                TableStructure ts;
                                if (structureDict.TryGetValue(currentTable, out ts))
                                    ts.Merge(currentTable._columnMaps, columnValueTypes, state);
                                else
                                    structureDict[currentTable] = new TableStructure(currentTable._columnMaps, columnValueTypes,state);
                            }
                            return value;
                    }
                }

                // Reached only when the reader runs out before this element's end tag.
                return value;
            }	

            /// <summary>
            /// Parsed types other than error, logical, number, date and time span all count as
            /// Text.
            /// </summary>
            private static ColumnValueType GetColumnValueType(PrimitiveValueType valueType)
            {
                switch (valueType)
                {
                    case PrimitiveValueType.Error:
                        return ColumnValueType.Error;

                    case PrimitiveValueType.Logical:
                        return ColumnValueType.Logical;

                    case PrimitiveValueType.Number:
                        return ColumnValueType.Number;

                    case PrimitiveValueType.DateTime:
                        return ColumnValueType.DateTime;

                    case PrimitiveValueType.TimeSpan:
                        return ColumnValueType.TimeSpan;

                    default:
                        return ColumnValueType.Text;
                }
            }

            /// <summary>
            /// Writes this table's values starting at rowIndex and returns in rowCount the rows
            /// used, at least 1. In errorOrder each column is stacked below the previous one.
            /// Otherwise the columns share rows and rowCount tracks the tallest column.
            /// </summary>
            private void TransferData(Worksheet worksheet, Dictionary<XmlTable, TableStructure> structureMaps,out int rowCount,int rowIndex, out List<int> autoFillList,bool parentErrorOrder = false)
            {
                rowCount = 0;
                var values = this._values;
                TableStructure structure = structureMaps[this];

                autoFillList = new List<int>();
                // Stacking is also used when repeated column names appeared at differing indexes
                // in a structure that has repeated elements.
                bool errorOrder = structure.ErrorValueOrder ||
                    (!structure.OrderColumnUnique && structure.ContainMultiRowData);
                // Iterates the merged column list of the structure, so every occurrence of the
                // element writes its columns in the same order.
                foreach (var item in structure.ColumnMaps)
                {
                    int columnIndex;
                    // columnIndex is this occurrence's own slot; dataIndex indexes the merged
                    // types and offsets.
                    if(this._columnMaps.TryGetValue(item.Key,out columnIndex))
                    {
                        int _rowIndex = rowIndex;
                        int dataIndex = item.Value;
                        int columnHeight = 0;

                        object columnData = structure.GetColumnData(dataIndex);
                        XmlTable childTable;
                        if ((childTable = (columnData as XmlTable)) != null)
                        {

                            TableStructure childStructure = structureMaps[childTable];

                            bool multiTimeAppear = childStructure.MultiTimeAppear;
                            bool containMultiRovData = childStructure.ContainMultiRowData;
                            
                            // A child that repeats or has its own repeats starts below the rows
                            // already used by earlier columns.
                            if(multiTimeAppear || containMultiRovData)
                                _rowIndex += rowCount;
                            

                            for (int j = 0; j < values.Length; j++)
                            {
                                object[] rowValues = values[j];
                                if (rowValues.Length > columnIndex)
                                {
                                    object childDatas = rowValues[columnIndex];
                                    if (childDatas != null)
                                    {
                                        XmlTable table = (XmlTable)childDatas;
                                        int childRowCount;
                                        List<int> childAutoFillList;
                                        table.TransferData(worksheet, structureMaps, out childRowCount, _rowIndex, out childAutoFillList,errorOrder);
                                        // Auto-fill candidates of a child that used one row are
                                        // passed up, so they can be filled down by an ancestor
                                        // that spans several rows.
                                        if (childRowCount == 1 && !multiTimeAppear)
                                            autoFillList.AddRange(childAutoFillList);
                                        _rowIndex += childRowCount;
                                    }
                                }
                            }
                            // The height includes any shift above. With 2 rows already used and a
                            // child writing 3, the height is 5.
                            columnHeight = _rowIndex - rowIndex;

                            if(errorOrder)
                            {
                                rowCount += columnHeight;
                                rowIndex += columnHeight;
                            }
                            else if (multiTimeAppear || columnHeight != 1)
                            {
                                rowCount = columnHeight;
                            }
                        }
                        else
                        {
                            // A leaf column writes into its fixed worksheet column from
                            // SyncStructData.
                            int cellOffset = structure.GetColumnOffset(dataIndex);
                            ColumnValueType colValue = (ColumnValueType)columnData;

                            bool containMulMark = (colValue & ColumnValueType.MultiMark) != 0;
                            // In a table with repeats, a repeated leaf column goes below the rows
                            // already written rather than beside them.
                            bool appendNewRow = rowCount > 0 && !errorOrder && structure.ContainMultiRowData && containMulMark;
                            if(appendNewRow)
                                _rowIndex += rowCount;

                            for (int j = 0; j < values.Length; j++)
                            {
                                object[] rowValues = values[j];
                                if (rowValues.Length > columnIndex)
                                {
                                    string cellStrValue = (string)rowValues[columnIndex];
                                    if(cellStrValue != null)
                                    {
                                        // An empty value writes no cell but still takes a row,
                                        // because the height counts every non-null value.
                                        if(cellStrValue.Length > 0)
                                        {
                                            int setRowIndex = _rowIndex + columnHeight;

                                            ColumnValueType tmpType = colValue & (~(ColumnValueType.MultiMark));
                                            // Text columns keep the raw string. Other columns are
                                            // parsed again at the target cell, and the number
                                            // format chosen by parsing is applied there.
                                            if (tmpType == ColumnValueType.Text)
                                            {
                                                worksheet.SetValue(setRowIndex, cellOffset, cellStrValue);
                                                // Multi-line text gets the shared wrap style so all
                                                // its lines show.
                                                if(cellStrValue.IndexOf('\n') >= 0)
                                                    worksheet.SetStyleFormat(setRowIndex, cellOffset, ref WrapTextStyleFormat);
                                            }
                                            else
                                            {
                                                GrapeCity.CalcEngine.PrimitiveValue primitiveValue = null;
                                                GrapeCity.CalcEngine.Expression expr;
                                                int numFmtId;
                                                UIHelper.ParseInput(worksheet, cellStrValue, null, setRowIndex, cellOffset, ref primitiveValue, out expr, out numFmtId);
                                                worksheet.SetValue(setRowIndex, cellOffset, primitiveValue);
                                                worksheet._styleStorage.SetAutoNumberFormat(setRowIndex, cellOffset, numFmtId);
                                            }
                                        }
                                        columnHeight++;
                                    }
                                }
                            }

                            if(errorOrder)
                            {
                                rowIndex += columnHeight;
                                rowCount += columnHeight;
                            }
                            else if (columnHeight == 1 && !containMulMark && !parentErrorOrder)
                            {
                                // A single, non-repeated value is not given extra rows here; it
                                // becomes a fill-down candidate unless the parent is stacking.
                                autoFillList.Add(cellOffset);
                            }
                            else
                            {
                                // An appended column adds its height to rowCount; a side-by-side
                                // column raises rowCount to its height. With rowCount 2 and a
                                // side-by-side column of 3 values, rowCount becomes 3.
                                rowCount = appendNewRow ? rowCount + columnHeight : Math.Max(rowCount, columnHeight);
                            }
                        }
                    }       
                }

                rowCount = Math.Max(1, rowCount);
                // Trace: an <order> with one <id>7</id> and two <item> children writes id once and
                // the items in two rows, so rowCount is 2. The value 7 is then filled into the
                // second row. Filling is skipped when column names repeated at differing indexes.
                if(autoFillList != null && autoFillList.Count > 0 && rowCount > 1)
                {
                    //自动填充该列内容
                    if(structure.OrderColumnUnique)
                    {
                        foreach (var fillColumn in autoFillList)
                        {
                            int fillRow = rowIndex + rowCount - 1;
                            // The fill starts at the column's single written cell and copies its
                            // value down; the wrap style and number format are copied separately
                            // below it.
                            Range r = new Range(worksheet, rowIndex, fillColumn, true);
                            r.AutoFill(rowIndex, fillColumn, fillRow, fillColumn, AutoFillType.FillValues);
                            if (r.WrapText)
                                worksheet.SetStyleFormat(rowIndex + 1, fillColumn, fillRow, fillColumn, WrapTextStyleFormat);
                            worksheet._styleStorage.SetAutoNumberFormat(rowIndex + 1, fillColumn, fillRow, fillColumn, r.NumberFormatId);
                        }
                    }
                    // The list is cleared only when rowCount exceeds 1, and parents read a child's
                    // list only when the child used one row, so they never receive null.
                    autoFillList = null;
                }
            }

            /// <summary>
            /// Tables are equal when depth and name match and their parents are equal all the way
            /// up, with both roots having no parent.
            /// </summary>
            private class XmlTableComparer : IEqualityComparer<XmlTable>
            {
                public bool Equals(XmlTable x, XmlTable y)
                {
                    if (x._depth != y._depth)
                        return false;

                    if(x._name == y._name)
                    {
                        var xp = x._parent;
                        var yp = y._parent;

                        if (xp == null || yp == null)
                            return object.ReferenceEquals(xp, yp);

                        return Equals(xp, yp);
                    }

                    return false;
                }

                public int GetHashCode(XmlTable table)
                {
                    // The hash uses the name only, which is consistent with Equals because equal
                    // tables always share a name.
                    return table._name.GetHashCode();
                }
            }

            /// <summary>
            /// The merged column layout of all tables at one path: the union of child names, a type
            /// per column, the worksheet column per leaf and combined state bits.
            /// </summary>
            private class TableStructure
            {
                private Dictionary<string, int> _columnMaps;
                /// <summary>
                /// Indexed by the merged column index; entries are ColumnValueType values or a
                /// representative child XmlTable. The array can be longer than the column count
                /// after growth.
                /// </summary>
                private object[] _valueTypes;
                private int[] _columnOffsets;
                private byte _state;

                public TableStructure(Dictionary<string, int> columns, List<object> valueTypes,byte state)
                {
                    _valueTypes = valueTypes.ToArray();
                    // The map is copied so merges change only the structure and never the first
                    // table's own columns, which TransferData looks up separately.
                    _columnMaps = new Dictionary<string, int>(columns);
                    this._state = state;
                }

                /// <summary>
                /// Gives worksheet columns depth-first in map order, so a child table's leaf
                /// columns take the place of that child's column. Each leaf name is registered as
                /// not yet written. Repeats anywhere below also mark this structure.
                /// </summary>
                internal void SyncStructData(Dictionary<XmlTable, TableStructure> mapStructures,ref int offset, Dictionary<string,bool> columnDict)
                {
                    // Entries for child-table columns stay 0 and are never read.
                    int[] offsetArray = new int[_columnMaps.Count];
                    foreach (var item in _columnMaps)
                    {
                        int valueIndex = item.Value;
                        TableStructure childStructure;
                        XmlTable childTable;
                        var childType = _valueTypes[valueIndex];
                        if ((childTable = childType as XmlTable) != null)
                        {
                            childStructure = mapStructures[childTable];
                            childStructure.SyncStructData(mapStructures, ref offset,columnDict);
                            if (childStructure.ContainMultiRowData)
                                _state |= CONTAIN_MULTI_ROW_DATA;
                        }
                        else
                        {
                            columnDict[item.Key] = false;
                            // Offsets run across the whole tree. Columns a and b before a child
                            // with c and d give a=0, b=1, c=2, d=3.
                            offsetArray[valueIndex] = offset++;
                        }
                    }
                    this._columnOffsets = offsetArray;
                }

                /// <summary>
                /// Adds a further occurrence's columns to the union. Known names keep their first
                /// index and have their types combined; new names are appended. If existing a,b
                /// meet b,a,c, the order is flagged as not unique and c becomes index 2.
                /// </summary>
                internal void Merge(Dictionary<string, int> columns, List<object> valueTypes,byte state = 0)
                {
                    //同表同名列支持
                    foreach (var item in columns)
                    {
                        int addIndex = item.Value;
                        int indexValue;

                        if (_columnMaps.TryGetValue(item.Key, out indexValue))
                        {
                            if(indexValue != addIndex)
                                state |= ORDER_NOT_UNIQUE;
                            // Only text columns combine types; element-typed columns are left as
                            // they are.
                            object columnType = _valueTypes[indexValue];
                            if (columnType is ColumnValueType)
                            {
                                var originColumnValueType = (ColumnValueType)columnType;
                                var newColumnValueType = (ColumnValueType)valueTypes[addIndex];
                                var multiMark = ((originColumnValueType & ColumnValueType.MultiMark) != 0) ||
                                                ((newColumnValueType & ColumnValueType.MultiMark) != 0);
                                // This compares the value types without the MultiMark bit, so
                                // differing value types fall back to Text.
                                if ((((byte)originColumnValueType) & ~0x1) != (((byte)newColumnValueType) & ~0x1))
                                {
                                    _valueTypes[indexValue] = multiMark ? (ColumnValueType.MultiMark | ColumnValueType.Text) : ColumnValueType.Text;
                                }
                                else if (multiMark)
                                {
                                    _valueTypes[indexValue] = (originColumnValueType | ColumnValueType.MultiMark);
                                }
                            }
                                // Known names never reach the append step below.
                                continue;
                        }

                        indexValue = _columnMaps.Count;
                        _columnMaps[item.Key] = indexValue;
                        int valueCount = _valueTypes.Length;
                        if(indexValue >= valueCount)
                        {
                            // The array doubles when full; it never starts empty, because each
                            // table records a type for its first column.
                            Array.Resize(ref _valueTypes, valueCount << 1);
                        }
                        
                        _valueTypes[indexValue] = valueTypes[addIndex];
                    }
                    // The flags of every occurrence are OR-ed, so a repeat or irregular order seen
                    // once marks the whole path.
                    this._state |= state;
                }

                internal Dictionary<string, int> ColumnMaps
                {
                    get { return _columnMaps; }
                }

                internal object GetColumnData(int index)
                {
                    return _valueTypes[index];
                }

                internal bool ContainMultiRowData
                {
                    get { return ((_state & CONTAIN_MULTI_ROW_DATA) != 0); }
                }

                internal bool MultiTimeAppear
                {
                    get { return (_state & MULTI_TIME_APPEAR) != 0; }
                }

                internal bool OrderColumnUnique
                {
                    // True when every occurrence put each repeated column name at the same index.
                    get { return (_state & ORDER_NOT_UNIQUE) == 0; ; }
                }

                internal bool ErrorValueOrder
                {
                    get { return (_state & ERROR_COLUMN_ORDER) != 0; }
                }

                internal int GetColumnOffset(int index)
                {
                    return _columnOffsets[index];
                }

                internal static void TransferHeaderRow(Worksheet worksheet, TableStructure structure, Dictionary<string, bool> columnNameDict, Dictionary<XmlTable, TableStructure> structureDict)
                {
                    // Duplicate header suffixes start at 2 and are shared across the whole tree.
                    int duplicateAppend = 2;
                    structure.TransferHeaderRow(worksheet,ref duplicateAppend, columnNameDict, structureDict);
                }

                private void TransferHeaderRow(Worksheet worksheet,ref int duplicateAppend, Dictionary<string, bool> columnNameDict, Dictionary<XmlTable, TableStructure> structureDict)
                {
                    foreach (var item in _columnMaps)
                    {
                        int typeIndex = item.Value;
                        var columnType = _valueTypes[typeIndex];
                        XmlTable childTable;
                        if ((childTable = (columnType as XmlTable)) != null)
                        {
                            structureDict[childTable].TransferHeaderRow(worksheet, ref duplicateAppend, columnNameDict, structureDict);
                            continue;
                        }

                        string headerName = item.Key;
                        // A name already written is renamed with the next free suffix. A second
                        // "name" becomes "name2" unless "name2" is itself a column, in which case
                        // the next number is tried. Every leaf name was registered during sync, so
                        // this lookup finds it.
                        if(columnNameDict[headerName])
                        {
                            string newHeaderName;
                            do
                            {
                                newHeaderName = headerName + duplicateAppend++;
                            } while (columnNameDict.ContainsKey(newHeaderName));
                            headerName = newHeaderName;
                        }
                        // Headers go in row 0 above each leaf's worksheet column.
                        worksheet.SetValue(0, _columnOffsets[typeIndex], headerName);
                        columnNameDict[headerName] = true;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Holds the ObjectDefaults built from a single template shape.
    /// </summary>
    internal sealed class WorkbookSetShareData
    {
        public WorkbookSetShareData(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            InitShareData(shape);
        }

        void InitShareData(Shape shape)
        {
            // A group shape takes its defaults from its first member. The group's own fill, when
            // set, is cloned into shapeDefault, so later edits to the group's fill don't change
            // the defaults.
            var groupshape = shape as Drawing.IGroupShape;
            if (groupshape != null)
            {
                _objectDefaults = new ObjectDefaults((Shape)groupshape.GroupItems[0]);
                if (shape.ShapeProperties._fill != null)
                    _objectDefaults.shapeDefault._a._fill = shape.ShapeProperties._fill.Clone();
            }
            else
                _objectDefaults = new ObjectDefaults(shape);
        }

        internal ObjectDefaults _objectDefaults;
    }
}
