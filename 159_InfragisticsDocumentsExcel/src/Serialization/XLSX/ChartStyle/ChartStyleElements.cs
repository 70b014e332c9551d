/*
 * Holds the chart style namespace and the names of its elements. Each element name is the full
 * namespace, a slash and the local name, unlike the bare names in ChartStyleAttributes. Writers
 * pass these strings together with the "cs" prefix, as CT_ColorStyleVariation.Save does with
 * variation and CT_StyleColor.Save does with styleClr. The entries after Namespace run in ordinal
 * alphabetical order of local name.
 */
using System.Linq;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    #region ChartStyleElements
    /// <summary>
    /// Converted from constant group defined by Namespace named ChartStyleElements (from http://schemas.microsoft.com/office/drawing/2012/chartStyle)
    /// </summary>
    internal class ChartStyleElements
    {
        #region Constants

        /// <summary>
        /// Each constant below repeats this text as a literal rather than building on it. Changing
        /// the namespace here therefore leaves every element name unchanged, so all of them would
        /// have to be edited together.
        /// </summary>
        internal const string Namespace = "http://schemas.microsoft.com/office/drawing/2012/chartStyle";
        /// <summary>
        /// New entries keep the namespace-slash-name shape and the ordinal order, where a shorter
        /// prefix sorts first and digits sort before letters. That is why dataPoint3D sits ahead of
        /// dataPointLine and plotArea3D follows plotArea.
        /// </summary>
        internal const string axisTitle = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/axisTitle";
        internal const string bodyPr = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/bodyPr";
        internal const string categoryAxis = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/categoryAxis";
        internal const string chartArea = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/chartArea";
        internal const string chartStyle = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/chartStyle";
        /// <summary>
        /// CT_ColorStyle.Write does not reference this constant; it receives its element name from
        /// the caller.
        /// </summary>
        internal const string colorStyle = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/colorStyle";
        internal const string dataLabel = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataLabel";
        internal const string dataLabelCallout = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataLabelCallout";
        /// <summary>
        /// dataPoint, dataPoint3D, dataPointLine, dataPointMarker, dataPointMarkerLayout and
        /// dataPointWireframe share a prefix, and dataPointMarker is itself a prefix of
        /// dataPointMarkerLayout. Any matching on these names must compare whole strings, not their
        /// starts.
        /// </summary>
        internal const string dataPoint = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPoint";
        internal const string dataPoint3D = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPoint3D";
        internal const string dataPointLine = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPointLine";
        internal const string dataPointMarker = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPointMarker";
        internal const string dataPointMarkerLayout = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPointMarkerLayout";
        internal const string dataPointWireframe = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataPointWireframe";
        internal const string dataTable = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dataTable";
        internal const string defRPr = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/defRPr";
        internal const string downBar = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/downBar";
        internal const string dropLine = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/dropLine";
        internal const string effectRef = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/effectRef";
        internal const string errorBar = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/errorBar";
        internal const string extLst = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/extLst";
        internal const string fillRef = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/fillRef";
        internal const string floor = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/floor";
        internal const string fontRef = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/fontRef";
        internal const string gridlineMajor = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/gridlineMajor";
        internal const string gridlineMinor = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/gridlineMinor";
        internal const string hiLoLine = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/hiLoLine";
        internal const string leaderLine = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/leaderLine";
        internal const string legend = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/legend";
        internal const string lineWidthScale = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/lineWidthScale";
        internal const string lnRef = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/lnRef";
        internal const string plotArea = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/plotArea";
        internal const string plotArea3D = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/plotArea3D";
        internal const string seriesAxis = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/seriesAxis";
        internal const string seriesLine = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/seriesLine";
        internal const string spPr = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/spPr";
        /// <summary>
        /// Used by CT_StyleColor.Save as the element name passed to Write_CT_StyleColor.
        /// </summary>
        internal const string styleClr = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/styleClr";
        internal const string title = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/title";
        internal const string trendline = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/trendline";
        internal const string trendlineLabel = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/trendlineLabel";
        internal const string upBar = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/upBar";
        internal const string valueAxis = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/valueAxis";
        /// <summary>
        /// Used by CT_ColorStyleVariation.Save, which writes it with the "cs" prefix and closes the
        /// element itself.
        /// </summary>
        internal const string variation = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/variation";
        internal const string wall = "http://schemas.microsoft.com/office/drawing/2012/chartStyle/wall";

        #endregion Constants
    }

    #endregion ChartStyleElements
}
