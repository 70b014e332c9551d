using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A sheet's per-cell lists (Worksheet3.Cache), keyed by row and then by column; inserting or
    /// deleting rows and columns moves the entries with their cells.
    /// </summary>
    internal class SheetCellFormats : IBreakLayout
    {
        private readonly Dictionary<int, Dictionary<int, List<StyleKey>>> pageBreaks = new Dictionary<int, Dictionary<int, List<StyleKey>>>();

        public SheetCellFormats(Worksheet3 sheet)
        {
        }

        public Dictionary<int, Dictionary<int, List<StyleKey>>> PageBreaks => pageBreaks;

        public void AddRowBreak(int row, int count)
        {
            Shift(pageBreaks, row, count);
        }

        public void AddColumnBreak(int column, int count)
        {
            foreach (Dictionary<int, List<StyleKey>> columns in pageBreaks.Values)
                Shift(columns, column, count);
        }

        public void RemoveRowBreak(int row, int count)
        {
            Remove(pageBreaks, row, count);
        }

        public void RemoveColumnBreak(int column, int count)
        {
            foreach (Dictionary<int, List<StyleKey>> columns in pageBreaks.Values)
                Remove(columns, column, count);
        }

        /// <summary>
        /// Moves the keys at or after index by count.
        /// </summary>
        private static void Shift<T>(Dictionary<int, T> map, int index, int count)
        {
            var moved = new List<KeyValuePair<int, T>>();
            foreach (KeyValuePair<int, T> entry in map)
            {
                if (entry.Key >= index) moved.Add(entry);
            }
            foreach (KeyValuePair<int, T> entry in moved) map.Remove(entry.Key);
            foreach (KeyValuePair<int, T> entry in moved) map[entry.Key + count] = entry.Value;
        }

        /// <summary>
        /// Drops the keys in [index, index + count) and moves the later ones back.
        /// </summary>
        private static void Remove<T>(Dictionary<int, T> map, int index, int count)
        {
            var removed = new List<int>();
            foreach (int key in map.Keys)
            {
                if (key >= index && key < index + count) removed.Add(key);
            }
            foreach (int key in removed) map.Remove(key);
            Shift(map, index + count, -count);
        }
    }
}
