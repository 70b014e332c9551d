/*
 * Describes a named custom data set and its columns, each column with a name, a column name and a
 * display order.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public class CustomData
    {
        public string Name { get; set; }
        public ICollection<CustomDataColumn> Columns { get; set; }
    }

    public class CustomDataColumn
    {
        public string Name { get; set; }
        public string ColumnName { get; set; }
        public int DisplayOrder { get; set; }
    }
}
