/*
 * Wrapper holding one FormatSettings under Format, reached through StyleSheetHolder.Styles; it has
 * no logic or equality of its own.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class StyleSet
    {
        private FormatSettings formatField;
        public FormatSettings Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }
    }
}
