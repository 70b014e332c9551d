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
    }
}
