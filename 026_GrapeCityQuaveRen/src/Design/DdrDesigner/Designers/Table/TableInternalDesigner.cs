/*
 * Wraps a Table as an item designer that holds the table's cell designers in a
 * TableCellDesignCollection. The collection is exposed through a non-browsable Cells property
 * descriptor.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    using GrapeCity.QuaveRen.PageReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;

    internal sealed class TableInternalDesigner: ItemDesignerBase, IItemDesigner<Table>
    {
        public PropertyDescriptor CellsProperty;

        public TableInternalDesigner(Table table)
        {
            if(table == null) throw new ArgumentNullException("table");
            Component = table;
            Site = table.Site;
            // The collection starts empty. Its ItemSite reads this designer's Site through a
            // lambda each time, so it sees the current site rather than a copy.
            Cells = new TableCellDesignCollection(new List<TableCell>(), new ItemSite(() => { return Site; }, table, "Cells"));
            CellsProperty = AddProperty(this, (x => x.Cells), BrowsableAttribute.No);
        }

        public Table Component { get; private set; }

        public TableCellDesignCollection Cells { get; private set; }
    }
}
