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
        /// Whether the owner's shape type can change (every owner implements it; most say no).
        /// </summary>
        bool CanChangeShapeType { get; }

        /// <summary>
        /// Changes the shape type; owners that return false from CanChangeShapeType do nothing.
        /// </summary>
        void ChangeShapeType(AutoShapeType type);

        /// <summary>
        /// The automatic format of the owner.
        /// </summary>
        ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject);
    }
}
