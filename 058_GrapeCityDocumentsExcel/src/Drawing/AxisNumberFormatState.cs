/*
 * Holds the label font settings and the number format together, where `NumberFormat.Visible` holds
 * the auto flag, as written and read by `AxisNumberFormat`.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AxisNumberFormatState
    {
        public ShapeContainer Settings {
			get;
            set;
		}
		public FlaggedText NumberFormat {
			get;
            set;
		}
	}
}
