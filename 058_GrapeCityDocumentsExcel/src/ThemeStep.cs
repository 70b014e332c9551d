/*
 * Builds a tableParts element with one TablePartWriter2 child for each table on the sheet. Each
 * child takes its r:id from its own NextRelId counter, which starts at 0; this class never reads
 * its own counter.
 */
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    internal class ThemeStep : XmlPart, IPartWriter
    {
        private int idCounter;

        private readonly Worksheet3 sheet;

        private readonly TableCollection tables;

        public int NextRelId
        {
            get
            {
                return this.idCounter;
            }
            set
            {
                this.idCounter = value;
            }
        }

        public ThemeStep(Worksheet3 sheet) : base("tableParts")
        {
            this.sheet = sheet;
            this.tables = sheet.Tables.Tables;
            // The number of children is fixed at construction, so tables added to the sheet later
            // get no tablePart.
            for (int i = 0; i < this.tables.Count; i++)
            {
                this.Children.Add(new TablePartWriter2());
            }
        }
    }
}
