/*
 * Holds three independent chart settings: a ShapeAnchor2 under Layout, a LegendEntry under Palette
 * and a ShapeProperties3 under Theme. The property names differ from their types, so trace each
 * one by its type.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ChartPartSet
    {
        ShapeAnchor2 layout;
        LegendEntry palette;
        ShapeProperties3 theme;

        public ShapeAnchor2 Layout
        {
            get { return layout; }
            set { layout = value; }
        }

        public LegendEntry Palette
        {
            get { return palette; }
            set { palette = value; }
        }

        public ShapeProperties3 Theme
        {
            get { return theme; }
            set { theme = value; }
        }
    }
}
