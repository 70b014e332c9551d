namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// DrawingML chart (c:) element, attribute and value names, each spelled as in the schema.
    /// </summary>
    internal static class Consts
    {
        internal const string axId = "axId";
        internal const string c = "c";
        internal const string chart = "chart";
        internal const string chartData = "chartData";
        internal const string data = "data";
        internal const string dLbls = "dLbls";
        internal const string dPt = "dPt";
        internal const string dropLines = "dropLines";
        internal const string edge = "edge";
        internal const string fmtOvr = "fmtOvr";
        internal const string fmtOvrs = "fmtOvrs";
        internal const string grouping = "grouping";
        internal const string h = "h";
        internal const string hMode = "hMode";
        internal const string id = "id";
        internal const string inner = "inner";
        internal const string layout = "layout";
        internal const string layoutTarget = "layoutTarget";
        internal const string manualLayout = "manualLayout";
        internal const string marker = "marker";
        internal const string ser = "ser";
        internal const string smooth = "smooth";
        internal const string spPr = "spPr";
        internal const string title = "title";
        internal const string trendline = "trendline";
        internal const string val = "val";
        internal const string varyColors = "varyColors";
        internal const string w = "w";
        internal const string wMode = "wMode";
        internal const string x = "x";
        internal const string xMode = "xMode";
        internal const string y = "y";
        internal const string yMode = "yMode";
    }
}
