using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class SetStyleHandler
    {
        /// <summary>
        /// Only the "setStyle" command is handled; any other command is parsed into a reader and
        /// then ignored.
        /// </summary>
        public static void ApplyCommand(WorkbookDocument workbook, string command, string jsonData)
        {
            var reader = new JsonReader2(new StringReader(jsonData));

            if (command == "setStyle")
            {
                ApplySetStyle(workbook, reader);
            }
        }

        private static void ApplySetStyle(WorkbookDocument workbook, JsonReader2 reader)
        {
            bool? apply = null;
            string sheet = null;
            int? row = null;
            int? column = null;
            CellFormat3 style = null;

            while (reader.zf())
            {
                // Stops at the object end found at depth mi == 0, so nested objects such as the
                // style do not end the loop.
                if (reader.mf == JsonTokenType.EndObject && reader.mi == 0)
                    break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    var propertyName = reader.mg as string;
                    switch (propertyName)
                    {
                        case "apply":
                            apply = reader.zk();
                            break;
                        case "sheet":
                            sheet = reader.zh();
                            break;
                        case "row":
                            row = reader.zg();
                            break;
                        case "column":
                            column = reader.zg();
                            break;
                        case "style":
                            style = ReadStyle(reader);
                            break;
                    }
                }
            }

            // The command is ignored unless sheet, row, column and style are all present. A
            // missing apply is allowed.
            if (
                sheet == null
                || row == null
                || column == null
                || style == null
            )
                return;

            // Only an explicit false runs tk on the single cell before the style is set. Null or
            // true skips it.
            if (apply == false)
            {
                workbook.Sheets[sheet].tk(new CellRange4[] { new CellRange4(row.Value, column.Value, 1, 1) });
            }

            workbook.Sheets[sheet].akz(row.Value, column.Value, style, true);
        }

        private static CellFormat3 ReadStyle(JsonReader2 reader)
        {
            return SheetSerializer2.ReadCellStyle(reader, null).lxa;
        }
    }
}
