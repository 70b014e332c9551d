using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The chart part's data sources as ChartJsonWriter writes them: c:cat/c:xVal (one of
    /// multiLvlStrRef, numRef, numLit, strRef, strLit), the number cache (the reference is read by ReadNumRef), and
    /// the multi-level string reference, cache and levels. Unknown keys are skipped.
    /// </summary>
    internal partial class ChartJsonReader
    {
        /// <summary>c:cat / c:xVal: { "multiLvlStrRef", "numRef", "numLit", "strRef", "strLit" }.</summary>
        private static Chart.AxisContainer ReadAxDataSource(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisContainer>(reader, handler, "SjsCtAxDataSource", (r, target, name) =>
            {
                switch (name)
                {
                    case "multiLvlStrRef": target.AxisLayout = ReadMultiLvlStrRef(r, handler); return true;
                    case "numRef": target.PlotArea = ReadNumRef(r, handler); return true;
                    case "numLit": target.Legend = ReadNumData(r, handler); return true;
                    case "strRef": target.Drawing = ReadStrRef(r, handler); return true;
                    case "strLit": target.Binding = ReadStrData(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:numCache / c:numLit: { "formatCode", "ptCount", "pt": [ ... ], "extLst" }.</summary>
        private static Chart.SeriesDefinition ReadNumData(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.SeriesDefinition>(reader, handler, "SjsCtNumData", (r, target, name) =>
            {
                switch (name)
                {
                    case "formatCode": target.TextStyle = ReadByRefString(r, handler); return true;
                    case "ptCount": target.ValueSource = ReadUnsignedIntValue(r, handler); return true;
                    case "pt": target.Items = ReadNumericValues(r, handler); return true;
                    case "extLst": target.Extensions = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:multiLvlStrRef: { "f", "multiLvlStrCache", "extLst" }.</summary>
        private static Chart.AxisLayout ReadMultiLvlStrRef(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisLayout>(reader, handler, "SjsCtMultiLvlStrRef", (r, target, name) =>
            {
                switch (name)
                {
                    case "f": target.TextStyle = ReadByRefString(r, handler); return true;
                    case "multiLvlStrCache": target.Definition = ReadMultiLvlStrCache(r, handler); return true;
                    case "extLst": target.Extensions = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:multiLvlStrCache: { "ptCount", "lvl": [ ... ], "extLst" }.</summary>
        private static Chart.AxisSeriesLayout ReadMultiLvlStrCache(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisSeriesLayout>(reader, handler, "SjsCtMultiLvlStrData", (r, target, name) =>
            {
                switch (name)
                {
                    case "ptCount": target.ValueSource = ReadUnsignedIntValue(r, handler); return true;
                    case "lvl": target.Values = ReadCategoryLevels(r, handler); return true;
                    case "extLst": target.Extensions = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:lvl: { "pt": [ { "idx", "v" } ] }.</summary>
        private static Chart.AxisValues ReadLvl(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisValues>(reader, handler, "SjsCtLvl", (r, target, name) =>
            {
                if (name != "pt")
                    return false;
                target.Categories = ReadStrValList(r, handler);
                return true;
            });
        }
    }
}
