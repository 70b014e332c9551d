/*
 * Carries two lists, legend layout columns and LegendItemLayoutRow entries, as plain get/set
 * properties with no checks. Both stay null until assigned.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart {
	public class LegendItemLayoutContext {
        private List<LegendItemLayoutColumn> _cols;
        public List<LegendItemLayoutColumn> cols
        {
            get
            {
                return this._cols;
            }
            set
            {
                this._cols = value;
            }
        }

        private List<LegendItemLayoutRow> _rows;
        public List<LegendItemLayoutRow> rows
        {
            get
            {
                return this._rows;
            }
            set
            {
                this._rows = value;
            }
        }
    }
}
