/*
 * Serves template values from an ADO.NET DataSet by resolving "TableName.ColumnName" paths to a
 * table wrapper and a column index. Table lookups go through a per-instance dictionary created on
 * first use, so each DataTable is wrapped in a DataTableSource once and reused by both
 * GetTableSource and GetTemplateValue. The table-and-column description from
 * DataBinder.FromDataSet is built on the first request and cached. TemplateSourceBase supplies
 * defaults for sources that can't serve templates: a null value, and a NotSupportedException for
 * template info.
 */
using System.Collections.Generic;
using System.Data;

namespace GrapeCity.Documents.Excel
{
    class DataSetTemplateSource : TemplateSourceBase, ITemplateSource
    {
        private readonly DataSet data;
        /// <summary>
        /// Keyed by exact table name and filled only with tables that were found, so a name missing
        /// from the DataSet is searched for again on every call.
        /// </summary>
        private Dictionary<string, ITableDataSource> tableCache;
        private DataBinder templateInfo;

        public DataSet Data
        {
            get { return this.data; }
        }

        public DataSetTemplateSource(DataSet data)
        {
            this.data = data;
        }

        /// <summary>
        /// Gets a table for data storage based on the specified table name.
        /// </summary>
        /// <param name="tableName">Description of the table name to be acquired</param>
        /// <returns>Table for saving data</returns>
        public ITableDataSource GetTableSource(string tableName)
        {
            if (this.tableCache == null)
                this.tableCache = new Dictionary<string, ITableDataSource>();

            ITableDataSource source;

            // Search in the cache
            if (!this.tableCache.TryGetValue(tableName, out source))
            {
                for (int i = 0; i < data.Tables.Count; i++)
                {
                    DataTable table = data.Tables[i];
                    // This is an ordinal, case-sensitive string comparison, and the scan stops at
                    // the first table with a matching name.
                    if (table.TableName == tableName)
                    {
                        source = new DataTableSource(table);
                        this.tableCache.Add(tableName, source);
                        break;
                    }
                }
            }
            return source;
        }

        /// <summary>
        /// Gets the value of a template path at the given row.
        /// </summary>
        /// <param name="path">template table path (TableName.ColumnName)</param>
        /// <param name="row">Line number</param>
        /// <returns>data</returns>
        public override object GetTemplateValue(string path, int row)
        {
            string[] paths = path.Split('.');

            // A path must contain exactly one dot: "Orders.Total" splits into table and column,
            // while "Total" or "A.B.C" throws.
            if (paths.Length != 2)
                throw new System.ArgumentException("Invalid template: " + path);

            string tableName = paths[0];
            string columnName = paths[1];

            if (this.tableCache == null) this.tableCache = new Dictionary<string, ITableDataSource>();

            ITableDataSource table;
            if (!this.tableCache.TryGetValue(tableName, out table))
            {
                for (int i = 0; i < data.Tables.Count; i++)
                {
                    DataTable t = data.Tables[i];
                    if (t.TableName == tableName)
                    {
                        table = new DataTableSource(t);
                        this.tableCache.Add(tableName, table);
                        break;
                    }
                }
            }
            // A missing table yields null rather than an exception; a missing column is left to
            // GetColumnIndex and GetValue to handle.
            if (table != null)
                return table.GetValue(table.GetColumnIndex(columnName), row);
            return null;
        }

        /// <summary>
        /// Get all table and column definitions.
        /// </summary>
        /// <returns>Table and Column Definition</returns>
        public override DataBinder GetTemplateInfo()
        {
            if (this.templateInfo == null)
                this.templateInfo = DataBinder.FromDataSet(data);
            return this.templateInfo;
        }
    }

    class TemplateSourceBase
    {
        public DataSourceKind Context { get; set; }
        public virtual object GetTemplateValue(string path, int row)
        {
            return null;
        }
        public virtual DataBinder GetTemplateInfo()
        {
            throw new System.NotSupportedException("This data source can't be used in templates.");
        }
    }
}
