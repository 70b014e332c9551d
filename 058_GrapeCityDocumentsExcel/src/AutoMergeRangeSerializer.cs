/*
 * Converts a worksheet's AutoMergeRangeInfo entries, held in OutlineHolder.Groups, to and from a
 * JSON array of objects. Writing emits an "autoMergeRangeInfos" property whose objects carry the
 * range plus four enum fields as integers. Reading walks the same array from the reader's current
 * position and appends each object to the list as a new entry, so entries already in the list
 * stay.
 */
namespace GrapeCity.Documents.Excel
{
    using System.Collections.Generic;
    using System;

    internal class AutoMergeRangeSerializer
    {
        #region feature_autoMergeRanges

        /// <summary>
        /// AutoMergeRanges
        /// </summary>
        internal static void ReadAutoMergeRanges(Newtonsoft.Json.JsonTextReader a, Worksheet3 b)
        {
            AutoMergeRangeSerializer.ReadAutoMergeRangeItems(a, b);
        }

        private static void ReadAutoMergeRangeItems(Newtonsoft.Json.JsonTextReader a, Worksheet3 b)
        {
            // The entry depth marks the array level, and its matching EndArray ends the loop. Each
            // element object closes one level deeper (sd + 1), so nested range objects can end
            // without stopping the element loop.
            int sd = a.Depth;

            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && sd == a.Depth)
                {
                    break;
                }

                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // Each element gets a fresh info; any field missing from the JSON keeps its
                    // default.
                    AutoMergeRangeInfo z = new AutoMergeRangeInfo();

                    while (a.Read())
                    {
                        if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && ((a.Depth == sd + 1)))
                        {
                            break;
                        }

                        if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (a.Value as string)
                            {
                                case "range":
                                    // ReadRangeObject consumes the range value. A null result
                                    // leaves Range unset, and continue moves on to the next token.
                                    var v = StyleWriter.ReadRangeObject(a);
                                    if (!v.HasValue)
                                    {
                                        continue;
                                    }
                                    z.Range = v.Value;
                                    break;
                                case "direction":
                                    // ReadAsInt32 advances to the value. Convert.ToInt32 of a
                                    // boxed null int? gives 0, so a JSON null becomes the enum's
                                    // zero value.
                                    z.Direction = (SelectionDirection)Convert.ToInt32(a.ReadAsInt32());
                                    break;
                                case "mode":
                                    z.Mode = (ProtectionMode)Convert.ToInt32(a.ReadAsInt32());
                                    break;
                                case "sheetArea":
                                    z.SheetArea = (HitArea)Convert.ToInt32(a.ReadAsInt32());
                                    break;
                                case "selectionMode":
                                    z.SelectionMode = (CellSource)Convert.ToInt32(a.ReadAsInt32());
                                    break;
                            }
                        }
                    }
                    // The entry is added even when no property matched, so an empty object still
                    // yields a default entry.
                    b.OutlineHolder.Groups.Add(z);
                }
            }
        }

        internal static void WriteAutoMergeRanges(Worksheet3 a, JsonStreamWriter2 b)
        {
            List<AutoMergeRangeInfo> z = a.OutlineHolder.Groups;
            // An empty list writes nothing, not even the property name.
            if (z.Count == 0)
            {
                return;
            }
            b.WritePropertyName("autoMergeRangeInfos");
            b.StartArray();
            foreach (var item in z)
            {
                b.StartObject();
                b.WritePropertyName("range");
                StyleWriter.WriteRangeJson(item.Range, b);
                // The enums are written as plain integers, matching the integer casts used when
                // reading.
                b.WriteProperty("direction", (int)item.Direction);
                b.WriteProperty("mode", (int)item.Mode);
                b.WriteProperty("sheetArea", (int)item.SheetArea);
                b.WriteProperty("selectionMode", (int)item.SelectionMode);
                b.EndObject();
            }
            b.EndArray();
        }

        #endregion
    }
}
