/*
 * Wraps one ShapeStyleSet, Font, in a plain field that starts as null.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartTextData
    {
        private ShapeStyleSet font;
        public ShapeStyleSet Font { get {return this.font;} set {this.font = value;} }
    }
}
