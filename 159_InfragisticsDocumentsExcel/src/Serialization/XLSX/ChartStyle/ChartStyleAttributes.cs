/*
 * Holds the plain local attribute names of the chart style schema. Readers compare each
 * attribute's strict qualified name with these, and writers pass them as attribute names, as
 * CT_ColorStyle does with id and meth and CT_StyleColor does with val.
 */
using System.Linq;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    #region ChartStyleAttributes
    /// <summary>
    /// Converted from constant group defined by Namespace named ChartStyleAttributes (from http://schemas.microsoft.com/office/drawing/2012/chartStyle)
    /// </summary>
    internal class ChartStyleAttributes
    {
        #region Constants

        internal const string id = "id";
        internal const string idx = "idx";
        internal const string meth = "meth";
        internal const string mods = "mods";
        internal const string size = "size";
        internal const string symbol = "symbol";
        internal const string val = "val";

        #endregion Constants
    }

    #endregion ChartStyleAttributes
}
