/*
 * Carries the per-query settings that TableSource consults: a default for null values, sort and
 * grouping behaviour, optional row and value filters, and the scope those filters bind against.
 */
namespace GrapeCity.Documents.Excel.Template
{
    internal class QueryOptions
    {
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// Null and None differ: only null lets UseDefaultOrder turn on ascending sorting.
        /// </summary>
        public SortOrder3? SortOrder
        {
            get;
            set;
        }

        public DataRegionType Mode
        {
            get;
            set;
        }

        public bool UseDefaultOrder
        {
            get;
            set;
        }

        public IBindingTarget RowFilter
        {
            get;
            set;
        }

        public IBindingTarget ValueFilter
        {
            get;
            set;
        }

        public IItemReader DataSource
        {
            get;
            set;
        }
    }
}
