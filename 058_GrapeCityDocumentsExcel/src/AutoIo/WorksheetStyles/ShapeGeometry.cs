/*
 * Stores a nullable size plus caption and note strings. DrawingStyle maps its Title to Caption and
 * its Source to Note and never touches Size. With no Equals override, comparisons of this type use
 * reference identity.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class ShapeGeometry
    {
        private System.Nullable<double> sizeField;
        private string captionField;
        private string noteField;
        public System.Nullable<double> Size
        {
            get
            {
                return this.sizeField;
            }
            set
            {
                this.sizeField = value;
            }
        }
        public string Caption
        {
            get
            {
                return this.captionField;
            }
            set
            {
                this.captionField = value;
            }
        }
        public string Note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                this.noteField = value;
            }
        }
    }
}
