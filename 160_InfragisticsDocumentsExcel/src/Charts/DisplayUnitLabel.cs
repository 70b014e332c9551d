using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// Represents the label for a <see cref="DisplayUnit"/> which indicates the value being displayed.
    /// </summary>
    public class DisplayUnitLabel : ChartTextAreaBase
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DisplayUnitLabel"/> class.
        /// </summary>
        public DisplayUnitLabel()
            : base(null)
        {
        }
    }
}
