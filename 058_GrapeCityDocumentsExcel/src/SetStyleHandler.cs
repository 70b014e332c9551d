/*
 * Applies a JSON-encoded command to a workbook, and only the "setStyle" command has any effect.
 * ApplyCommand wraps the JSON text in a Newtonsoft JsonTextReader, and ApplySetStyle walks its
 * tokens to collect the apply, sheet, row, column and style properties. ReadStyle turns the style
 * value into a CellFormat3. When the outermost object closes, the style is set on the single cell
 * named by sheet, row and column.
 */
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class SetStyleHandler
    {
        public static void ApplyCommand(WorkbookDocument workbook, string command, string jsonData)
        {
            var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(jsonData));

            // Any other command string is ignored, and the workbook is left unchanged.
            if (command == "setStyle")
            {
                ApplySetStyle(workbook, reader);
            }
        }

        private static void ApplySetStyle(WorkbookDocument workbook, Newtonsoft.Json.JsonTextReader reader)
        {
            bool? apply = null;
            string sheet = null;
            int? row = null;
            int? column = null;
            CellFormat3 style = null;

            // Each PropertyName token is followed by a ReadAs call that consumes its value, so a
            // known value is never seen again as a token. Names outside the switch fall through,
            // and later iterations pass over their values.
            while (reader.Read())
            {
                // Depth 0 EndObject closes the outermost object. Nested objects end at a greater
                // depth and do not stop the loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth == 0)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case "apply":
                            apply = reader.ReadAsBoolean();
                            break;
                        case "sheet":
                            sheet = reader.ReadAsString();
                            break;
                        case "row":
                            row = reader.ReadAsInt32();
                            break;
                        case "column":
                            column = reader.ReadAsInt32();
                            break;
                        case "style":
                            style = ReadStyle(reader);
                            break;
                    }
                }
            }

            // A missing or JSON-null sheet, row, column or style ends the command silently with no
            // change. Only apply may be absent.
            if (
                sheet == null
                || row == null
                || column == null
                || style == null
            )
                return;

            // Only an explicit false clears the single cell's style before the style is set. Null or
            // true skips it.
            if (apply == false)
            {
                workbook.Sheets[sheet].RefreshRangeStyles(new CellRange4[] { new CellRange4(row.Value, column.Value, 1, 1) });
            }

            // For {"sheet":"Sheet1","row":2,"column":3,"style":{...}}, apply stays null, so no
            // refresh runs and only this call sets the style of cell (2, 3).
            workbook.Sheets[sheet].ApplyCellUpdate(row.Value, column.Value, style, true);
        }

        /// <summary>
        /// Hands the reader, positioned on the style property name, to
        /// SheetSerializer2.ReadCellStyle with a null second argument, and keeps only its
        /// styleResult.
        /// </summary>
        private static CellFormat3 ReadStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            return SheetSerializer2.ReadCellStyle(reader, null).styleResult;
        }
    }
}
