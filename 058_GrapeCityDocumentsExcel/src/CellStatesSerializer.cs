/*
 * Serialises the nested map in Worksheet3.Cache.PageBreaks, keyed by row and then column, each
 * holding a list of StyleKey entries, as a "cellStates" JSON object, and rebuilds that map when
 * reading. Each entry is written as a range plus a style object that combines format properties,
 * cell options and cell type. On read, the style object is parsed by
 * SheetSerializer2.ReadCellStyle into a NamedStyle, whose parts are copied back onto a new
 * StyleKey. Writing skips the property entirely when the map is empty, and reading adds to
 * whatever the map already holds.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;

    internal class CellStatesSerializer
    {
        internal static void WriteCellStates(Worksheet3 a, JsonStreamWriter2 b)
        {
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StyleKey>>> z = a.Cache.PageBreaks;
            // An empty map writes no cellStates property at all.
            if (a.Cache.PageBreaks.Count == 0)
            {
                return;
            }

            b.WritePropertyName("cellStates");
            b.StartObject();

            foreach (var item in z)
            {
                // Row and column keys are written as decimal text (row 3 becomes "3") and turned
                // back into numbers with Convert.ToInt32 on read.
                b.WritePropertyName(item.Key.ToString());
                b.StartObject();
                foreach (var inner_data in item.Value)
                {
                    b.WritePropertyName(inner_data.Key.ToString());
                    b.StartArray();
                    foreach (var item_data in inner_data.Value)
                    {
                        b.StartObject();
                        b.WritePropertyName("range");

                        StyleWriter.WriteRangeRecord(item_data.Range, b);

                        b.WritePropertyName("style");
                        // The style object holds only the parts that are non-null, so an entry
                        // with none of them yields an empty {}.
                        b.StartObject();
                        if (item_data.Format != null)
                        {
                            StyleWriter.WriteFormatProperties(a.Workbook2, item_data.Format, b, true, false, null);
                        }
                        if (item_data.Protection != null)
                        {
                            CellOptionsSerializer.WriteOptions(b, item_data.Protection);
                        }
                        if (item_data.Style != null)
                        {
                            CellTypeSerializer.WriteCellType(a.Workbook2, item_data.Style, b);
                        }
                        b.EndObject();
                        // The second EndObject closes the entry object opened before "range".
                        b.EndObject();
                    }
                    b.EndArray();
                }
                b.EndObject();
            }
            b.EndObject();
        }

        internal static void ReadCellStates(Worksheet3 a, Newtonsoft.Json.JsonTextReader b)
        {
            // The reader sits on the cellStates object, and its depth ends the outer loop. Each
            // row's inner loop is bounded by the depth captured at that row's name.
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    int row = Convert.ToInt32(b.Value);
                    // A row's property name has the same depth as the row object's start and end
                    // tokens. Testing against sd1 therefore stops the inner loop at that row's own
                    // EndObject.
                    int sd1 = b.Depth;
                    // Skips the row object's StartObject, so the next Read lands on the first
                    // column name.
                    b.Read();
                    while (b.Read())
                    {
                        if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd1 == b.Depth)
                        {
                            break;
                        }

                        if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            int col = Convert.ToInt32(b.Value);

                            // ReadCellStateList reads this column's array of entries.
                            ReadCellStateList(a, b, row, col);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one column's array of state entries into the Cache.PageBreaks list for row d and
        /// column e.
        /// </summary>
        private static void ReadCellStateList(Worksheet3 a, Newtonsoft.Json.JsonTextReader b, int d, int e)
        {

            while (b.Read())
            {
                int sd = b.Depth;

                if (b.TokenType == Newtonsoft.Json.JsonToken.EndArray && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    int sd2 = b.Depth;
                    // range and ff start out unset for each entry object.
                    System.Nullable<CellRange4> range = null;
                    NamedStyle ff = null;
                    while (b.Read())
                    {
                        if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd2 == b.Depth)
                        {
                            break;
                        }

                        if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (b.Value as string)
                            {
                                case "range":
                                    b.Read();
                                    range = StyleWriter.ReadRangeObject(b);
                                    break;
                                case "style":
                                    ff = SheetSerializer2.ReadCellStyle(b, null);
                                    break;
                            }
                        }

                        // A StyleKey is built as soon as both range and style have been read, in
                        // either order.
                        if (range != null && range.HasValue && ff != null)
                        {
                            StyleKey item = new StyleKey();
                            item.Range = range.Value;
                            // The NamedStyle parts map back the same way they were written:
                            // numberFormat to Style (cell type), overrides to Protection
                            // (options), and styleResult to Format.
                            if (ff.numberFormat != null)
                            {
                                item.Style = ff.numberFormat;
                            }
                            if (ff.overrides != null)
                            {
                                item.Protection = ff.overrides;
                            }
                            if (ff.styleResult != null)
                            {
                                item.Format = ff.styleResult;
                            }
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StyleKey>>> drs = a.Cache.PageBreaks;

                            // Finds or creates the row's column map and the column's list, so
                            // entries for the same cell accumulate. For example, two entries under
                            // row 2, column 5 give a list of two.
                            if (drs.ContainsKey(d))
                            {
                                var rows = drs[d];
                                if (rows.ContainsKey(e))
                                {
                                    rows[e].Add(item);
                                }
                                else
                                {
                                    rows.Add(e, new System.Collections.Generic.List<StyleKey>() { item });
                                }
                            }
                            else
                            {
                                System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StyleKey>> columns  = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<StyleKey>>() {
                                    { e ,new System.Collections.Generic.List<StyleKey>(){
                                                item
                                           }
                                    }
                                };
                                drs.Add(d, columns);
                            }
                        }
                    }
                }
            }
        }
    }
}
