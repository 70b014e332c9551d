/*
 * Pairs a CellFormat with a nullable on/off flag and is reached through StyleSet.Format. IsEnabled
 * has three states: true, false, and null for unset.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class FormatSettings
    {
        private CellFormat appearanceField;
        /// <summary>
        /// Nullable, so an unset flag can be told apart from false.
        /// </summary>
        private System.Nullable<bool> isEnabledField;
        public CellFormat Appearance
        {
            get
            {
                return this.appearanceField;
            }
            set
            {
                this.appearanceField = value;
            }
        }
        public System.Nullable<bool> IsEnabled
        {
            get
            {
                return this.isEnabledField;
            }
            set
            {
                this.isEnabledField = value;
            }
        }
    }
}
