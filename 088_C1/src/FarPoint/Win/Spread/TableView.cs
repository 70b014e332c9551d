using System.Collections;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange

    /// <summary>
    /// A table of a sheet as the grid sees it. The table itself is held by the sheet's worksheet
    /// (SheetView.AsWorksheet()), as its conditional formats and sparklines are; the grid does not paint it.
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.TableViewCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [System.ComponentModel.TypeConverter(typeof(TableViewConverter))]
    public class TableView
    {
        private Table table;

        // A view made by its constructor (as the designer's code makes it) holds its settings until SheetView.AddTable makes its table.
        private readonly string name;
        private readonly CellRange range;
        private string styleName;
        private bool headerRowVisible = true, totalRowVisible;
        private string[] columnNames;

        internal TableView(Table table)
        {
            this.table = table;
        }

        /// <summary>A table over the cells (its header row, data and total row) that SheetView.AddTable puts on a sheet.</summary>
        public TableView(string name, int row, int column, int rowCount, int columnCount, string styleName, bool headerRowVisible, bool totalRowVisible)
        {
            this.name = name;
            range = new CellRange(row, column, rowCount, columnCount);
            this.styleName = styleName;
            this.headerRowVisible = headerRowVisible;
            this.totalRowVisible = totalRowVisible;
        }

        public string Name => table == null ? name : table.Name;

        /// <summary>All the table's cells: header row, data and total row.</summary>
        internal CellRange Range
        {
            get
            {
                if (table == null)
                    return range;
                IRange all = ((ITable)table).Range;
                return new CellRange(all.Row, all.Column, all.RowCount, all.ColumnCount);
            }
        }

        /// <summary>Makes the view's table on the worksheet with the settings the view holds.</summary>
        internal Table Attach(Worksheet worksheet)
        {
            if (table != null)
                throw new System.InvalidOperationException("The table is on a sheet already.");
            table = (Table)((IWorksheet)worksheet).Tables.Add(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1,
                headerRowVisible ? YesNoGuess.Yes : YesNoGuess.No, string.IsNullOrEmpty(styleName) ? null : styleName, name);
            TotalRowVisible = totalRowVisible;
            if (columnNames != null)
                SetColumnNames(columnNames);
            return table;
        }

        /// <summary>Names the table's columns from the left (the names a table with no header row keeps).</summary>
        public void SetColumnNames(string[] names)
        {
            if (table == null)
            {
                columnNames = names;
                return;
            }
            for (int index = 0; index < names.Length && index < TableColumns.Count; index++)
                TableColumns[index].Name = names[index];
        }

        /// <summary>The table's cells below its header row and above its total row.</summary>
        public CellRange DataRange
        {
            get
            {
                IRange body = ((ITable)table).DataBodyRange;
                return new CellRange(body.Row, body.Column, body.RowCount, body.ColumnCount);
            }
        }

        /// <summary>The name of the table style (empty: none).</summary>
        public string StyleName
        {
            get { return table == null ? styleName : ((ITable)table).TableStyleName; }
            set { if (table == null) styleName = value; else ((ITable)table).TableStyleName = value; }
        }

        /// <summary>The grid's own styles of the table's rows (kept; the grid paints none of them).</summary>
        public StyleInfo TableDataRowStyle { get; set; }

        public StyleInfo TableHeaderRowStyle { get; set; }

        public StyleInfo TableTotalRowStyle { get; set; }

        /// <summary>The names of the sheet's named styles the rows take instead (null: their own style).</summary>
        public string TableDataRowStyleName { get; set; }

        public string TableHeaderRowStyleName { get; set; }

        public string TableTotalRowStyleName { get; set; }

        public bool HeaderRowVisible
        {
            get { return table == null ? headerRowVisible : ((ITable)table).ShowHeaders; }
            set { if (table == null) headerRowVisible = value; else ((ITable)table).ShowHeaders = value; }
        }

        public bool TotalRowVisible
        {
            get { return table == null ? totalRowVisible : ((ITable)table).ShowTotals; }
            set { if (table == null) totalRowVisible = value; else ((ITable)table).ShowTotals = value; }
        }

        private TableViewColumnCollection columns;

        /// <summary>The table's columns, left to right.</summary>
        public TableViewColumnCollection TableColumns => columns ?? (columns = new TableViewColumnCollection(table));
    }

    /// <summary>A column of a table: its name, its formulas and the grid's own styles of its cells (kept, as the rows' are).</summary>
    public class TableViewColumn
    {
        private readonly ITableColumn column;

        internal TableViewColumn(ITableColumn column)
        {
            this.column = column;
        }

        public string Name
        {
            get { return column.Name; }
            set { column.Name = value; }
        }

        /// <summary>The formula of the column's data cells (a calculated column), or null.</summary>
        public string DataFormula
        {
            get { return column.DataBodyRange != null && column.DataBodyRange[0, 0].HasFormula == true ? column.DataBodyRange[0, 0].Formula : null; }
            set { column.DataBodyRange.Formula = value; }
        }

        /// <summary>The total cell's formula, or null.</summary>
        public string TotalFormula
        {
            get { return column.Total != null && column.Total.HasFormula == true ? column.Total.Formula : null; }
            set { column.Total.Formula = value; }
        }

        /// <summary>The total cell's text when it holds no formula, or null.</summary>
        public string TotalLabel
        {
            get { return column.Total != null && column.Total.HasFormula != true ? column.Total.Value as string : null; }
            set { column.Total.Value = value; }
        }

        public StyleInfo DataCellStyle { get; set; }

        public string DataCellStyleName { get; set; }

        public StyleInfo HeaderCellStyle { get; set; }

        public string HeaderCellStyleName { get; set; }

        public StyleInfo TotalCellStyle { get; set; }

        public string TotalCellStyleName { get; set; }
    }

    /// <summary>A table's columns; a column keeps its styles while the table keeps it.</summary>
    public class TableViewColumnCollection
    {
        private readonly Table table;
        private readonly ConditionalWeakTable<ITableColumn, TableViewColumn> views = new ConditionalWeakTable<ITableColumn, TableViewColumn>();

        internal TableViewColumnCollection(Table table)
        {
            this.table = table;
        }

        public int Count => ((ITable)table).TableColumns.Count;

        public TableViewColumn this[int index] => views.GetValue(((ITable)table).TableColumns[index], c => new TableViewColumn(c));

        /// <summary>A column by its name, or null.</summary>
        public TableViewColumn this[string name]
        {
            get
            {
                for (int index = 0; index < Count; index++)
                    if (this[index].Name == name)
                        return this[index];
                return null;
            }
        }
    }

    public partial class SheetView
    {
        private readonly ConditionalWeakTable<Table, TableView> tableViews = new ConditionalWeakTable<Table, TableView>();

        private TableView GetTableView(Table table) => table == null ? null : tableViews.GetValue(table, t => new TableView(t));

        /// <summary>The table the cell is in (the same view for the same table each time), or null.</summary>
        public TableView GetTable(int row, int column) => GetTableView(((Worksheet)AsWorksheet()).Tables.Find(row, column));

        /// <summary>
        /// The sheet's tables in the worksheet's order (an enumerator that can be reset, as the designer's serializer
        /// does). No caller shows what the flag means (the ribbon passes false); it is not used.
        /// </summary>
        public IEnumerator GetTableEnumerator(bool flag)
        {
            Tables tables = ((Worksheet)AsWorksheet()).Tables;
            var views = new ArrayList();
            for (int index = 0; index < tables.Count; index++)
                views.Add(GetTableView(tables[index]));
            return views.GetEnumerator();
        }

        /// <summary>Puts the view's table (made by its constructor) on the sheet, as the designer's code does.</summary>
        public void AddTable(TableView table)
        {
            if (table == null)
                throw new System.ArgumentNullException(nameof(table));
            tableViews.Add(table.Attach((Worksheet)AsWorksheet()), table);
        }
    }

    /// <summary>Gives the designer's code the constructor of a table view: its name, cells, style and header and total rows.</summary>
    public class TableViewConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
            => destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) || base.CanConvertTo(context, destinationType);

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is TableView view)
            {
                CellRange range = view.Range;
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                    typeof(TableView).GetConstructor(new[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(int), typeof(string), typeof(bool), typeof(bool) }),
                    new object[] { view.Name, range.Row, range.Column, range.RowCount, range.ColumnCount, view.StyleName, view.HeaderRowVisible, view.TotalRowVisible });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public partial class RalraNo
    {
        /// <summary>The table styles of the control's workbook (AsWorkbook()): built-in and custom, and the default one.</summary>
        public GrapeCity.Spreadsheet.TableStyleCollection TableStyleCollection => (GrapeCity.Spreadsheet.TableStyleCollection)((Workbook)AsWorkbook()).TableStyles;
    }
}
