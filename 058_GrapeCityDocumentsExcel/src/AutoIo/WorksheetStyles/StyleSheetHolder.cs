/*
 * Top of a holder chain: Styles gives a StyleSet, whose Format gives a FormatSettings. It is plain
 * storage with no equality override.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class StyleSheetHolder
    {
        private StyleSet stylesField;
        public StyleSet Styles
        {
            get
            {
                return this.stylesField;
            }
            set
            {
                this.stylesField = value;
            }
        }
    }
}
