using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.ChartEx;

    /// <summary>
    /// The root of an extended chart part and the parts of it no other reader reads: the chart
    /// data (cx:chartData with its numeric and string dimensions), extension lists and data
    /// references. Each reads what ChartExJsonWriter writes, key for key; unknown keys are skipped,
    /// a non-object value gives null.
    /// </summary>
    internal partial class DrawingJsonReader
    {
        private const string Truncated = "Error reading from JsonReader. File was truncated.";
        private const string UnexpectedPosition = "Error reading from JsonReader. The reader is at unexpected position.";

        /// <summary>The part: { "chartSpace": { "chartData", "chart", "spPr", "txPr", "clrMapOvr", "printSettings", "extLst" } }.</summary>
        public static ChartExDataHolder ReadChartExDocument(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<ChartExDataHolder>(reader, handler, "SjsChartExRoot", (r, target, name) =>
            {
                if (name != "chartSpace")
                    return false;
                target.Document = ReadChartExObject<ChartEx.ChartExDocument>(r, handler, "SjsChartExCtChartSpace", (r2, document, key) =>
                {
                    switch (key)
                    {
                        case "chartData": document.Sheet = ReadChartData(r2, handler); return true;
                        case "chart": document.Workbook = ReadChart(r2, handler); return true;
                        case "spPr": document.Drawing = ReadShapeProperties(r2, handler); return true;
                        case "txPr": document.Chart = ReadTextBody(r2, handler); return true;
                        case "clrMapOvr": document.Strings = ReadColorMapping(r2, handler); return true;
                        case "printSettings": document.Styles = ReadPrintSettings(r2, handler); return true;
                        case "extLst": document.Metadata = ReadExtensionList(r2, handler); return true;
                    }
                    return false;
                });
                return true;
            });
        }

        /// <summary>txPr of the extended chart's parts: the text body the chart reader reads.</summary>
        private static Drawing.DocumentStyles ReadTextBody(JsonReader reader, UnknownValueHandler handler)
        {
            return ChartJsonReader.ReadTextBody2(reader, handler);
        }

        /// <summary>extLst: { "ext": [ { "uri" } ] }.</summary>
        private static TextItemList ReadExtensionList(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<TextItemList>(reader, handler, "SjsChartExCtExtensionList", (r, target, name) =>
            {
                if (name != "ext")
                    return false;
                target.Items = ReadChartExArray(r, handler, "IReadOnlyListOfSjsCtExtension", () => ReadChartExObject<TextItem>(r, handler, "SjsCtExtension", (r2, item, key) =>
                {
                    if (key != "uri")
                        return false;
                    item.Text = ReadChartExString(r2);
                    return true;
                }));
                return true;
            });
        }

        /// <summary>A data reference of a series: { "val" }.</summary>
        private static ChartEx.CellReference ReadDataReference(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<ChartEx.CellReference>(reader, handler, "SjsChartExCtDataId", (r, target, name) =>
            {
                if (name != "val")
                    return false;
                target.Reference = ReadIntegerValue(r, handler);
                return true;
            });
        }

        /// <summary>cx:chartData: { "externalData": { "r:id", "autoUpdate" }, "data": [ ... ], "extLst" }.</summary>
        private static ChartDataSource ReadChartData(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<ChartDataSource>(reader, handler, "SjsChartExCtChartData", (r, target, name) =>
            {
                switch (name)
                {
                    case "externalData":
                        target.Format = ReadChartExObject<FormatCode>(r, handler, "SjsChartExCtExternalData", (r2, data, key) =>
                        {
                            if (key == "r:id")
                                data.Code = ReadChartExString(r2);
                            else if (key == "autoUpdate")
                                data.Display = ReadChartExString(r2);
                            else
                                return false;
                            return true;
                        });
                        return true;
                    case "data":
                        target.Data = ReadChartExArray(r, handler, "IReadOnlyListOfSjsChartExCtData", () => ReadChartDataSet(r, handler));
                        return true;
                    case "extLst":
                        target.Texts = ReadExtensionList(r, handler);
                        return true;
                }
                return false;
            });
        }

        /// <summary>cx:data: { "id", "extLst", "numDim": [ ... ], "strDim": [ ... ] }.</summary>
        private static ChartDataSet ReadChartDataSet(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<ChartDataSet>(reader, handler, "SjsChartExCtData", (r, target, name) =>
            {
                switch (name)
                {
                    case "id":
                        target.Reference = ReadIntegerValue(r, handler);
                        return true;
                    case "extLst":
                        target.Texts = ReadExtensionList(r, handler);
                        return true;
                    case "numDim":
                        target.Series = ReadChartExArray(r, handler, "IReadOnlyListOfSjsChartExCtNumericDimension", () => ReadNumericDimension(r, handler));
                        return true;
                    case "strDim":
                        target.Categories = ReadChartExArray(r, handler, "IReadOnlyListOfSjsChartExCtStringDimension", () => ReadStringDimension(r, handler));
                        return true;
                }
                return false;
            });
        }

        /// <summary>f: { "dir", "v_" }.</summary>
        private static TextPair ReadFormulaText(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<TextPair>(reader, handler, "SjsChartExCtFormula", (r, target, name) =>
            {
                if (name == "dir")
                    target.Key = ReadChartExString(r);
                else if (name == "v_")
                    target.Value = ReadChartExString(r);
                else
                    return false;
                return true;
            });
        }

        /// <summary>cx:numDim: { "type", "f", "lvl": [ { "ptCount", "formatCode", "pt": [ { "idx", "v_" } ] } ] }.</summary>
        private static ValueSeriesSet ReadNumericDimension(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<ValueSeriesSet>(reader, handler, "SjsChartExCtNumericDimension", (r, target, name) =>
            {
                switch (name)
                {
                    case "type": target.Name = ReadChartExString(r); return true;
                    case "f": target.Header = ReadFormulaText(r, handler); return true;
                    case "lvl":
                        target.Items = ReadChartExArray(r, handler, "IReadOnlyListOfSjsChartExCtNumericLevel", () => ReadChartExObject<ValueData>(r, handler, "SjsChartExCtNumericLevel", (r2, level, key) =>
                        {
                            switch (key)
                            {
                                case "ptCount": level.Reference = ReadIntegerValue(r2, handler); return true;
                                case "formatCode": level.Text = ReadChartExString(r2); return true;
                                case "pt":
                                    level.Items = ReadChartExArray(r2, handler, "IReadOnlyListOfSjsChartExCtNumericValue", () => ReadChartExObject<DataItem>(r2, handler, "SjsChartExCtNumericValue", (r3, point, pointKey) =>
                                    {
                                        if (pointKey == "idx")
                                            point.Reference = ReadIntegerValue(r3, handler);
                                        else if (pointKey == "v_")
                                            point.Value = ReadNumberValue(r3, handler);
                                        else
                                            return false;
                                        return true;
                                    }));
                                    return true;
                            }
                            return false;
                        }));
                        return true;
                }
                return false;
            });
        }

        /// <summary>cx:strDim: { "type", "f", "lvl": [ { "ptCount", "pt": [ { "idx", "v_" } ] } ] }.</summary>
        private static CategoryDataSet ReadStringDimension(JsonReader reader, UnknownValueHandler handler)
        {
            return ReadChartExObject<CategoryDataSet>(reader, handler, "SjsChartExCtStringDimension", (r, target, name) =>
            {
                switch (name)
                {
                    case "type": target.Name = ReadChartExString(r); return true;
                    case "f": target.Header = ReadFormulaText(r, handler); return true;
                    case "lvl":
                        target.Levels = ReadChartExArray(r, handler, "IReadOnlyListOfSjsChartExCtStringLevel", () => ReadChartExObject<DataLevel>(r, handler, "SjsChartExCtStringLevel", (r2, level, key) =>
                        {
                            switch (key)
                            {
                                case "ptCount": level.Reference = ReadIntegerValue(r2, handler); return true;
                                case "pt":
                                    level.Points = ReadChartExArray(r2, handler, "IReadOnlyListOfSjsChartExCtStringValue", () => ReadChartExObject<ChartEx.DataPoint>(r2, handler, "SjsChartExCtStringValue", (r3, point, pointKey) =>
                                    {
                                        if (pointKey == "idx")
                                            point.Reference = ReadIntegerValue(r3, handler);
                                        else if (pointKey == "v_")
                                            point.Text = ReadChartExString(r3);
                                        else
                                            return false;
                                        return true;
                                    }));
                                    return true;
                            }
                            return false;
                        }));
                        return true;
                }
                return false;
            });
        }

        /// <summary>A string value as the writers escape it; null stays null.</summary>
        private static string ReadChartExString(JsonReader reader)
        {
            return reader.TokenType == JsonToken.Null ? null : ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the object the reader stands on (or is about to read): each property's value goes
        /// to readProperty with the reader on the value; a property it does not take is skipped.
        /// Ends on the object's EndObject.
        /// </summary>
        private static T ReadChartExObject<T>(JsonReader reader, UnknownValueHandler handler, string typeName, Func<JsonReader, T, string, bool> readProperty) where T : class, new()
        {
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new T();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException(Truncated);
            while (reader.TokenType == JsonToken.PropertyName)
            {
                string name = (string)reader.Value;
                bool taken = false;
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
                if (reader.TokenType != JsonToken.Null)
                    taken = readProperty(reader, result, name);
                if (!taken && reader.TokenType != JsonToken.Null)
                    handler.SkipUnknownValue(typeName, name, reader);
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
            }
            if (reader.TokenType != JsonToken.EndObject || reader.Depth != depth)
                throw handler.CreateException(UnexpectedPosition);
            return result;
        }

        /// <summary>Reads an array: one element per item (null for a JSON null). Ends on the EndArray.</summary>
        private static IReadOnlyList<T> ReadChartExArray<T>(JsonReader reader, UnknownValueHandler handler, string typeName, Func<T> readItem) where T : class
        {
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue(typeName, UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var items = new List<T>();
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException(Truncated);
            while (reader.TokenType != JsonToken.EndArray)
            {
                items.Add(reader.TokenType == JsonToken.Null ? null : readItem());
                if (!reader.Read())
                    throw handler.CreateException(Truncated);
            }
            if (reader.Depth != depth)
                throw handler.CreateException(UnexpectedPosition);
            return items;
        }
    }
}
