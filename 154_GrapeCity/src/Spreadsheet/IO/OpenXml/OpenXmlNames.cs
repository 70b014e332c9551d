namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>Element and attribute names of the pivot cache field groups (fieldGroup, rangePr, discretePr, groupItems).</summary>
    internal static class OpenXmlConstants
    {
        internal const string ATTR_AUTOEND = "autoEnd";
        internal const string ATTR_AUTOSTART = "autoStart";
        internal const string ATTR_BASE = "base";
        internal const string ATTR_COUNT = "count";
        internal const string ATTR_ENDDATE = "endDate";
        internal const string ATTR_ENDNUM = "endNum";
        internal const string ATTR_GROUPBY = "groupBy";
        internal const string ATTR_GROUPINTERVAL = "groupInterval";
        internal const string ATTR_PAR = "par";
        internal const string ATTR_STARTDATE = "startDate";
        internal const string ATTR_STARTNUM = "startNum";
        internal const string ATTR_V = "v";
        internal const string ELEMENT_AUTOEND = "autoEnd";
        internal const string ELEMENT_AUTOSTART = "autoStart";
        internal const string ELEMENT_BASE = "base";
        internal const string ELEMENT_DISCRETEPR = "discretePr";
        internal const string ELEMENT_ENDDATE = "endDate";
        internal const string ELEMENT_ENDNUM = "endNum";
        internal const string ELEMENT_FIELDGROUP = "fieldGroup";
        internal const string ELEMENT_GROUPBY = "groupBy";
        internal const string ELEMENT_GROUPINTERVAL = "groupInterval";
        internal const string ELEMENT_GROUPITEMS = "groupItems";
        internal const string ELEMENT_PAR = "par";
        internal const string ELEMENT_RANGEPR = "rangePr";
        internal const string ELEMENT_STARTDATE = "startDate";
        internal const string ELEMENT_STARTNUM = "startNum";
        internal const string ELEMENT_V = "v";
        internal const string ELEMENT_X = "x";
    }

    /// <summary>The spreadsheet's own 2018 extension namespace (prefix gc; as ThemeWriter writes it and the part readers' name table holds it).</summary>
    internal static class SpreadSheetGC2018MlConstants
    {
        internal const string Namespace = "http://schemas.grapecity.com/office/spreadsheet/2018/main";
    }

    /// <summary>Chart part element names, each the name itself.</summary>
    internal static class OpenXmlElements
    {
        internal const string bubble3D = "bubble3D";
        internal const string dPt = "dPt";
        internal const string dataPt = "dataPt";
        internal const string explosion = "explosion";
        internal const string idx = "idx";
        internal const string invertIfNegative = "invertIfNegative";
        internal const string marker = "marker";
        internal const string pictureOptions = "pictureOptions";
        internal const string size = "size";
        internal const string spPr = "spPr";
        internal const string symbol = "symbol";
    }

    /// <summary>Chart part attribute names, each the name itself.</summary>
    internal static class OpenXmlAttributes
    {
        internal const string idx = "idx";
        internal const string size = "size";
        internal const string symbol = "symbol";
    }

    /// <summary>The namespace prefixes the chart writers use (c: chart, cs: chart style).</summary>
    internal static class OpenXmlPrefix
    {
        internal const string Chart = "c";
        internal const string ChartStyle = "cs";
    }

    /// <summary>Chart part element names (legend), each the name itself.</summary>
    internal static class ChartTagNames
    {
        internal const string layout = "layout";
        internal const string legend = "legend";
        internal const string legendEntry = "legendEntry";
        internal const string legendPos = "legendPos";
        internal const string overlay = "overlay";
        internal const string txPr = "txPr";
    }
}
