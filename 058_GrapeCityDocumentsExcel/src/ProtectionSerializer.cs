using System;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Reads and writes a sheet's "protectionOptions" object. No file shows this object's keys; they are
    /// the camelCase names of the protection model's members (IProtectionSettings), as the sheet's other
    /// keys (isProtected, frozenRowCount ...) are camelCase member-like names. ProtectionOptions' own field
    /// names are shifted against their meaning, so each key reads and writes the field SheetProtectionSettings
    /// pairs with that member (the same pairing PageSetupStep gives the xlsx attributes). Whether the sheet is
    /// protected is written apart as "isProtected".
    /// </summary>
    internal static class ProtectionSerializer
    {
        private static readonly string[] names =
        {
            "allowDeletingColumns", "allowDeletingRows", "allowFiltering", "allowFormattingCells", "allowFormattingColumns",
            "allowFormattingRows", "allowInsertingColumns", "allowInsertingRows", "allowInsertingHyperlinks", "allowSorting",
            "allowUsingPivotTables", "allowUsingObjects"
        };

        private static bool[] GetFlags(ProtectionOptions a)
        {
            return new[]
            {
                a.AllowDeleteRows, a.AllowSort, a.AllowPivotTables, a.AllowFormatColumns, a.AllowFormatRows,
                a.AllowInsertColumns, a.AllowInsertRows, a.AllowInsertHyperlinks, a.AllowDeleteColumns, a.AllowFilter,
                a.AllowEditObjects, a.AllowSelectUnlockedCells
            };
        }

        private static void SetFlag(ProtectionOptions a, int index, bool value)
        {
            switch (index)
            {
                case 0: a.AllowDeleteRows = value; break;
                case 1: a.AllowSort = value; break;
                case 2: a.AllowPivotTables = value; break;
                case 3: a.AllowFormatColumns = value; break;
                case 4: a.AllowFormatRows = value; break;
                case 5: a.AllowInsertColumns = value; break;
                case 6: a.AllowInsertRows = value; break;
                case 7: a.AllowInsertHyperlinks = value; break;
                case 8: a.AllowDeleteColumns = value; break;
                case 9: a.AllowFilter = value; break;
                case 10: a.AllowEditObjects = value; break;
                case 11: a.AllowSelectUnlockedCells = value; break;
            }
        }

        /// <summary>
        /// Writes the options as a JSON object.
        /// </summary>
        internal static void Write(ProtectionOptions a, JsonStreamWriter2 b)
        {
            bool[] flags = GetFlags(a);
            b.StartObject();
            for (int i = 0; i < names.Length; i++)
            {
                b.WriteProperty(names[i], flags[i]);
            }
            b.EndObject();
        }

        /// <summary>
        /// Returns the options as a JSON string.
        /// </summary>
        internal static string a(ProtectionOptions a)
        {
            StringJsonWriter writer = new StringJsonWriter();
            Write(a, writer);
            return writer.ToString();
        }

        /// <summary>
        /// Reads the object the reader stands at into the options; unknown keys are skipped.
        /// </summary>
        internal static void d(ProtectionOptions a, Newtonsoft.Json.JsonReader b)
        {
            int depth = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == b.Depth)
                {
                    break;
                }

                if (b.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                int index = Array.IndexOf(names, b.Value as string);
                b.Read();
                if (index >= 0)
                {
                    SetFlag(a, index, Convert.ToBoolean(b.Value));
                }
                else
                {
                    b.Skip();
                }
            }
        }

        /// <summary>
        /// Reads the options from a JSON string.
        /// </summary>
        internal static void c(ProtectionOptions a, string json)
        {
            Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json));
            if (reader.Read())
            {
                d(a, reader);
            }
        }
    }
}
