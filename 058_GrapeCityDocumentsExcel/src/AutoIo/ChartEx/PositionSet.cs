/*
 * Pairs a ShapeStyleSet with a TextItemList of options; ChartPartState holds two of these, one
 * each for start and end.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class PositionSet
    {
        ShapeStyleSet position;
        TextItemList options;

        public ShapeStyleSet Position
        {
            get { return position; }
            set { position = value; }
        }

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
