/*
 * Pairs a content string with a list of IntegerValue anchors. GridCell.Values holds these.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class CellValue2
    {
        private string content;
        /// <summary>
        /// Anchors is stored by reference and may be null. No ordering or bounds are enforced.
        /// </summary>
        private IReadOnlyList<IntegerValue> anchors;

        public string Content
        {
            get
            {
                return this.content;
            }

            set
            {
                this.content = value;
            }
        }

        public IReadOnlyList<IntegerValue> Anchors
        {
            get
            {
                return this.anchors;
            }

            set
            {
                this.anchors = value;
            }
        }
    }
}
