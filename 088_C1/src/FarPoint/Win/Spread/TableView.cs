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
    public class TableView
    {
        private readonly Table table;

        internal TableView(Table table)
        {
            this.table = table;
        }

        public string Name => table.Name;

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
            get { return ((ITable)table).TableStyleName; }
            set { ((ITable)table).TableStyleName = value; }
        }

        /// <summary>The grid's own styles of the table's rows (kept; the grid paints none of them).</summary>
        public StyleInfo TableDataRowStyle { get; set; }

        public StyleInfo TableHeaderRowStyle { get; set; }

        public StyleInfo TableTotalRowStyle { get; set; }
    }

    public partial class SheetView
    {
        private readonly ConditionalWeakTable<Table, TableView> tableViews = new ConditionalWeakTable<Table, TableView>();

        private TableView GetTableView(Table table) => table == null ? null : tableViews.GetValue(table, t => new TableView(t));

        /// <summary>The table the cell is in (the same view for the same table each time), or null.</summary>
        public TableView GetTable(int row, int column) => GetTableView(((Worksheet)AsWorksheet()).Tables.Find(row, column));

        /// <summary>The sheet's tables in the worksheet's order. No caller shows what the flag means (the ribbon passes false); it is not used.</summary>
        public IEnumerator GetTableEnumerator(bool flag)
        {
            Tables tables = ((Worksheet)AsWorksheet()).Tables;
            for (int index = 0; index < tables.Count; index++)
                yield return GetTableView(tables[index]);
        }
    }

    public partial class RalraNo
    {
        /// <summary>The table styles of the control's workbook (AsWorkbook()): built-in and custom, and the default one.</summary>
        public GrapeCity.Spreadsheet.TableStyleCollection TableStyleCollection => (GrapeCity.Spreadsheet.TableStyleCollection)((Workbook)AsWorkbook()).TableStyles;
    }
}
