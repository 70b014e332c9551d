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
        /// <summary>The part: { "chartSpace": { "chartData", "chart", "spPr", "txPr", "clrMapOvr", "printSettings", "extLst" } }.</summary>
        public static ChartExDataHolder ReadChartExDocument(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ChartExDataHolder>(reader, handler, "SjsChartExRoot", (r, target, name) =>
            {
                if (name != "chartSpace")
                    return false;
                target.Document = JsonObjectReader.ReadObject<ChartEx.ChartExDocument>(r, handler, "SjsChartExCtChartSpace", (r2, document, key) =>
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
            return JsonObjectReader.ReadObject<TextItemList>(reader, handler, "SjsChartExCtExtensionList", (r, target, name) =>
            {
                if (name != "ext")
                    return false;
                target.Items = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsCtExtension", () => JsonObjectReader.ReadObject<TextItem>(r, handler, "SjsCtExtension", (r2, item, key) =>
                {
                    if (key != "uri")
                        return false;
                    item.Text = JsonObjectReader.ReadString(r2);
                    return true;
                }));
                return true;
            });
        }

        /// <summary>A data reference of a series: { "val" }.</summary>
        private static ChartEx.CellReference ReadDataReference(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ChartEx.CellReference>(reader, handler, "SjsChartExCtDataId", (r, target, name) =>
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
            return JsonObjectReader.ReadObject<ChartDataSource>(reader, handler, "SjsChartExCtChartData", (r, target, name) =>
            {
                switch (name)
                {
                    case "externalData":
                        target.Format = JsonObjectReader.ReadObject<FormatCode>(r, handler, "SjsChartExCtExternalData", (r2, data, key) =>
                        {
                            if (key == "r:id")
                                data.Code = JsonObjectReader.ReadString(r2);
                            else if (key == "autoUpdate")
                                data.Display = JsonObjectReader.ReadString(r2);
                            else
                                return false;
                            return true;
                        });
                        return true;
                    case "data":
                        target.Data = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsChartExCtData", () => ReadChartDataSet(r, handler));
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
            return JsonObjectReader.ReadObject<ChartDataSet>(reader, handler, "SjsChartExCtData", (r, target, name) =>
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
                        target.Series = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsChartExCtNumericDimension", () => ReadNumericDimension(r, handler));
                        return true;
                    case "strDim":
                        target.Categories = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsChartExCtStringDimension", () => ReadStringDimension(r, handler));
                        return true;
                }
                return false;
            });
        }

        /// <summary>f: { "dir", "v_" }.</summary>
        private static TextPair ReadFormulaText(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<TextPair>(reader, handler, "SjsChartExCtFormula", (r, target, name) =>
            {
                if (name == "dir")
                    target.Key = JsonObjectReader.ReadString(r);
                else if (name == "v_")
                    target.Value = JsonObjectReader.ReadString(r);
                else
                    return false;
                return true;
            });
        }

        /// <summary>cx:numDim: { "type", "f", "lvl": [ { "ptCount", "formatCode", "pt": [ { "idx", "v_" } ] } ] }.</summary>
        private static ValueSeriesSet ReadNumericDimension(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ValueSeriesSet>(reader, handler, "SjsChartExCtNumericDimension", (r, target, name) =>
            {
                switch (name)
                {
                    case "type": target.Name = JsonObjectReader.ReadString(r); return true;
                    case "f": target.Header = ReadFormulaText(r, handler); return true;
                    case "lvl":
                        target.Items = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsChartExCtNumericLevel", () => JsonObjectReader.ReadObject<ValueData>(r, handler, "SjsChartExCtNumericLevel", (r2, level, key) =>
                        {
                            switch (key)
                            {
                                case "ptCount": level.Reference = ReadIntegerValue(r2, handler); return true;
                                case "formatCode": level.Text = JsonObjectReader.ReadString(r2); return true;
                                case "pt":
                                    level.Items = JsonObjectReader.ReadArray(r2, handler, "IReadOnlyListOfSjsChartExCtNumericValue", () => JsonObjectReader.ReadObject<DataItem>(r2, handler, "SjsChartExCtNumericValue", (r3, point, pointKey) =>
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
            return JsonObjectReader.ReadObject<CategoryDataSet>(reader, handler, "SjsChartExCtStringDimension", (r, target, name) =>
            {
                switch (name)
                {
                    case "type": target.Name = JsonObjectReader.ReadString(r); return true;
                    case "f": target.Header = ReadFormulaText(r, handler); return true;
                    case "lvl":
                        target.Levels = JsonObjectReader.ReadArray(r, handler, "IReadOnlyListOfSjsChartExCtStringLevel", () => JsonObjectReader.ReadObject<DataLevel>(r, handler, "SjsChartExCtStringLevel", (r2, level, key) =>
                        {
                            switch (key)
                            {
                                case "ptCount": level.Reference = ReadIntegerValue(r2, handler); return true;
                                case "pt":
                                    level.Points = JsonObjectReader.ReadArray(r2, handler, "IReadOnlyListOfSjsChartExCtStringValue", () => JsonObjectReader.ReadObject<ChartEx.DataPoint>(r2, handler, "SjsChartExCtStringValue", (r3, point, pointKey) =>
                                    {
                                        if (pointKey == "idx")
                                            point.Reference = ReadIntegerValue(r3, handler);
                                        else if (pointKey == "v_")
                                            point.Text = JsonObjectReader.ReadString(r3);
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

        /// <summary>cx:numFmt: { "formatCode", "sourceLinked" } as escaped strings (ChartExJsonWriter.WriteNumberFormat).</summary>
        private static ChartEx.SeriesReference ReadNumberFormat(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ChartEx.SeriesReference>(reader, handler, "SjsCxNumberFormat", (r, target, name) =>
            {
                switch (name)
                {
                    case "formatCode": target.Formula = JsonObjectReader.ReadString(r); return true;
                    case "sourceLinked": target.CachedText = JsonObjectReader.ReadString(r); return true;
                }
                return false;
            });
        }

        /// <summary>cx:txData: { "f", "v": { "v_" } } (ChartExJsonWriter.WriteFormulaValueRef).</summary>
        private static ShapeBinding ReadTextDataValue(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ShapeBinding>(reader, handler, "SjsChartExCtTextData", (r, target, name) =>
            {
                switch (name)
                {
                    case "f": target.Name = ReadFormulaText(r, handler); return true;
                    case "v":
                        target.Shape = JsonObjectReader.ReadObject<Drawing.TextRun2>(r, handler, "SjsChartExCtTextValue", (r2, text, key) =>
                        {
                            if (key != "v_")
                                return false;
                            text.Text = JsonObjectReader.ReadString(r2);
                            return true;
                        });
                        return true;
                }
                return false;
            });
        }

        /// <summary>cx:plotArea: { "plotAreaRegion", "axis", "spPr", "extLst" } (ChartExJsonWriter.WriteChartExSeries).</summary>
        private static ChartExPropertyBag ReadPlotArea2(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<ChartExPropertyBag>(reader, handler, "SjsChartExCtPlotArea", (r, target, name) =>
            {
                switch (name)
                {
                    case "plotAreaRegion": target.Axis = ReadPlotAreaRegion(r, handler); return true;
                    case "axis": target.Text = ReadChartExCtAxis(r, handler); return true;
                    case "spPr": target.Layout = ReadShapeProperties(r, handler); return true;
                    case "extLst": target.Meta = ReadExtensionList(r, handler); return true;
                }
                return false;
            });
        }
    }
}
