/*
 * Reads the legacyDrawing part and adds its r:id value to the worksheet's HiddenNames list; no
 * other property is read.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;

    internal class LegacyDrawingReader : JsonPartReader
    {
        private readonly Worksheet3 worksheet;

        public LegacyDrawingReader(Worksheet3 data)
        {
            this.worksheet = data;
            this.PartName = "legacyDrawing";
            this.Index = 2;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            // Names other than r:id are ignored, and their values are not read here.
            if ((reader.ReadRaw() as string).Equals("r:id"))
            {
                this.worksheet.HiddenNames.Add(reader.ReadString());
            }
        }
    }
}
