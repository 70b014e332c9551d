/*
 * Holds a nullable BrushPattern mode and a text string, and DrawingStyle stores one as its
 * Alignment. With no Equals override here, DrawingStyle.Equals compares these by reference.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class TextAlignmentSettings
    {
        private System.Nullable<BrushPattern> modeField;
        private string textField;
        public System.Nullable<BrushPattern> Mode
        {
            get
            {
                return this.modeField;
            }
            set
            {
                this.modeField = value;
            }
        }
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
    }
}
