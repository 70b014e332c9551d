using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Core;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Internal owner of a chart element's shape properties and text. Parent links owners into a
    /// chain.
    /// </summary>
    internal interface IChartFormatOwner
    {
        ShapeProperties ShapeProperties { get; set; }

        TextDocument TextDocument { get; set; }

        void SetText(string text, ChartObject chartObject);

        SchemeColor GetAutoColor(ChartObject chartObject);

        TextDocument GetAutoTextDocument(ChartObject chartObject);

        void OnUpdatedText();

        IChartFormatOwner Parent { get; }

        /// <summary>
        /// Default implementation: an owner cannot change its shape type unless it overrides this.
        /// </summary>
        public bool CanChangeShapeType => false;

        /// <summary>
        /// Does nothing by default. Owners that return true from CanChangeShapeType are expected to
        /// override it.
        /// </summary>
        public void ChangeShapeType(AutoShapeType type) { }

        /// <summary>
        /// Builds the automatic format from GetAutoTextDocument. That method must return a document
        /// for this call to succeed.
        /// </summary>
        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject) => GetAutoTextDocument(chartObject).GetDefaultShapeStyle(theme);
    }
}
