using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of GS1 DataBar Expanded Stacked barcode symbolology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignRssExpandedStackedOptions
    {
        /// <summary>
        /// A default instance has a row count of zero, because the struct has no parameterless
        /// constructor of its own.
        /// </summary>
        private readonly int _rowCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignRssExpandedStackedOptions"/> struct with the specified row count value.
        /// </summary>
        /// <param name="rowCount">The row count for this instance.</param>
        public DesignRssExpandedStackedOptions(int rowCount) => _rowCount = rowCount;

        /// <summary>
        /// Gets the number of rows in the barcode data.
        /// </summary>
        [Description("Desc_RssExpandedStackedOptions_RowCount")]
        public int RowCount => _rowCount;
    }
}
