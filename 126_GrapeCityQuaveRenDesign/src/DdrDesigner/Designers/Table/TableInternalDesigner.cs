using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Report;
using System.ComponentModel;
using Categories = GrapeCity.QuaveRen.Design.DdrDesigner.Components.Categories;
using Tools = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    /// <summary>
    /// Table internal designer uses to show properties of a table object in a property grid.
    /// </summary>
    internal sealed class TableInternalDesigner : ItemDesignerBase, IItemDesigner<PageReportModel.Table>, IComponentInternal
    {
        /// <summary>
        /// Kept as a field so callers can reach the hidden Cells descriptor directly, since it
        /// never shows in the grid.
        /// </summary>
        public PropertyDescriptor CellsProperty;

        /// <summary>
        /// Initializes a new instance of TableInternalDesigner with the specified table.
        /// </summary>
        /// <param name="table"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public TableInternalDesigner(PageReportModel.Table table)
        {
            // Component must be set before anything that reads it; a null table fails here, before
            // Site is copied from it.
            Component = table ?? throw new ArgumentNullException(nameof(table));
            Site = table.Site;
            // The site resolves Site lazily through a delegate, so it follows later changes to
            // this designer's Site. The collection starts empty.
            Cells = new TableCellDesignCollection(new List<TableCell>(), new ItemSite(() => Site, table, nameof(Cells)));
            // BrowsableAttribute.No keeps Cells registered as a property while hiding it from the
            // property grid.
            CellsProperty = AddProperty(this, x => x.Cells, new Attribute[] { BrowsableAttribute.No });
            // Add table properties.
            AddProperty(table, x => x.MaxDetailsPerPage, new Attribute[] { Categories.Layout, new TypeConverterAttribute(typeof(Tools.PositiveIntegerExpressionTypeConverter)) });
        }

        /// <summary>
        /// Gets the table object that is will be the displayed in property grid.
        /// </summary>
        public PageReportModel.Table Component { get; private set; }

        /// <summary>
        /// Gets a collection of cells designers in the table.
        /// </summary>
        public TableCellDesignCollection Cells { get; private set; }
    }
}
