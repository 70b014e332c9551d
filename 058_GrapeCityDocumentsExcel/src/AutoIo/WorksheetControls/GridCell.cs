/*
 * Holds a cell's text and a list of CellValue2 entries, each with content and IntegerValue
 * anchors.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class GridCell
    {
        private string text;
        /// <summary>
        /// Text and Values are independent, and nothing keeps Text in step with the contents of
        /// Values.
        /// </summary>
        private IReadOnlyList<CellValue2> values;

        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
            }
        }

        public IReadOnlyList<CellValue2> Values
        {
            get
            {
                return this.values;
            }

            set
            {
                this.values = value;
            }
        }
    }
}
