/*
 * Writes a ColumnSpec as a "cellType" property and parses one back from JSON text. Both directions
 * go through JsonHelper's string-buffered object helpers.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CellTypeSerializer
    {
        static readonly string boxSizePropName = "boxSize";
        static readonly string autoValue = "auto";
        internal static void WriteCellType(WorkbookDocument a, AutoIo.Styles.ColumnSpec b, JsonStreamWriter2 c)
        {
            if (b == null)
            {
                return;
            }

            c.WritePropertyName("cellType");
            // SyncCells is called on the spec before its options are serialised.
            b.SyncCells();
            JsonHelper.WriteObject(c, b, AutoIo.StyleJsonWriter.WriteCellTypeOptions);
            c.EndProperty();
        }

        internal AutoIo.Styles.ColumnSpec ParseCellType(string a)
        {
            // Null or empty text returns null, and so does text whose first token is not an object
            // start.
            if (string.IsNullOrEmpty(a))
            {
                return null;
            }

            AutoIo.Styles.ColumnSpec spec = null;

            var reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(a));
            reader.Read();
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                // ReadObject also returns null when the choice reader throws.
                spec = JsonHelper.ReadObject<AutoIo.Styles.ColumnSpec>(reader, AutoIo.StyleJsonReader.ReadCellTypeChoice);
            }
            return spec;
        }
    }
}
