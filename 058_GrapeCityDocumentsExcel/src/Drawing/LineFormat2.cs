/*
 * Value type whose default instance has a solid dash, a single compound style and Weight 0.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal struct LineFormat2
    {
        internal LineDashStyle2 DashStyle;
        internal LineCompoundStyle CompoundStyle;
        public int Weight;
    }
}
