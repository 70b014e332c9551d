using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _ExcelNamedPatternList
    {
        private Dictionary<string, List<string>> patternStore;

        public Dictionary<string, List<string>> pattern { get { return patternStore; } set { patternStore = value; } }
        public static readonly _ExcelNamedPatternList defaultExcelPattern = new _ExcelNamedPatternList();

        private _ExcelNamedPatternList()
        {
            pattern = new Dictionary<string, List<string>>();

            this.FillPatterns();
        }

        /// <summary>
        /// Fills the table of named patterns (name to path data). The table's data is not in the
        /// sources, so no pattern is filled in and a name looked up finds none.
        /// </summary>
        private void FillPatterns()
        {
        }
    }
}
