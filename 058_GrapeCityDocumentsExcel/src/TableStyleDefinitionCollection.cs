using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The table, pivot and slicer style definitions of a workbook (TableStyleOptions.Context), in
    /// the order they were added; names compare without case, as Excel's style names do.
    /// </summary>
    internal class TableStyleDefinitionCollection
    {
        private readonly List<TableStyleDefinition> styles = new List<TableStyleDefinition>();

        public TableStyleDefinitionCollection(CustomStyleManager manager)
        {
        }

        public int Count => styles.Count;

        public TableStyleDefinition this[int index] => styles[index];

        /// <summary>
        /// The style of the name, or null.
        /// </summary>
        public TableStyleDefinition this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : styles[index];
            }
        }

        public List<TableStyleDefinition> GetAll()
        {
            return new List<TableStyleDefinition>(styles);
        }

        /// <summary>
        /// The styles that are not built in (IsVisible false, as CustomStyleManager.AddStyle sets).
        /// </summary>
        public TableStyleDefinition[] GetCustomStyles()
        {
            return styles.FindAll(style => !style.IsVisible).ToArray();
        }

        public void Add(TableStyleDefinition style)
        {
            styles.Add(style);
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public bool Remove(string name)
        {
            int index = IndexOf(name);
            if (index < 0) return false;
            styles.RemoveAt(index);
            return true;
        }

        public bool Remove(TableStyleDefinition style)
        {
            return styles.Remove(style);
        }

        /// <summary>
        /// The styles shown as available for tables, pivot tables and slicers ("Table", "Pivot",
        /// "Slicer"; each key is always there).
        /// </summary>
        public Dictionary<string, List<TableStyleDefinition>> GetByCategory()
        {
            var result = new Dictionary<string, List<TableStyleDefinition>>
            {
                { "Table", new List<TableStyleDefinition>() },
                { "Pivot", new List<TableStyleDefinition>() },
                { "Slicer", new List<TableStyleDefinition>() },
            };
            foreach (TableStyleDefinition style in styles)
            {
                if (style.ShowRowStripes) result["Table"].Add(style);
                if (style.IsPivot) result["Pivot"].Add(style);
                if (style.ShowColumnStripes) result["Slicer"].Add(style);
            }
            return result;
        }

        private int IndexOf(string name)
        {
            if (name == null) return -1;
            return styles.FindIndex(style => string.Equals(style.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
