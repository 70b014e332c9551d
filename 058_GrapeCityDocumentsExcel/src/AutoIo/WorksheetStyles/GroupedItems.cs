/*
 * Stores a nullable weight and a list of DataPoint entries. DrawingStyle exposes Weight as its
 * Scale property and creates this object when Scale is first set. With no Equals override here,
 * DrawingStyle compares instances of it by reference.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class GroupedItems
    {
        private System.Collections.Generic.IReadOnlyList<DataPoint> entriesField;
        private System.Nullable<double> weightField;
        public System.Nullable<double> Weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
            }
        }
        public System.Collections.Generic.IReadOnlyList<DataPoint> Entries
        {
            get
            {
                return this.entriesField;
            }
            set
            {
                this.entriesField = value;
            }
        }
    }
}
