/*
 * Stores four border settings as independent properties. Left and right use NumberOrTextValue,
 * while top and bottom use NumericTextValue, so a value cannot move between the two pairs without
 * conversion.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class BorderSet
    {
        NumberOrTextValue leftBorder;
        NumberOrTextValue rightBorder;
        /// <summary>
        /// Top and bottom have a different type from left and right, so assign each side through
        /// its own property.
        /// </summary>
        NumericTextValue topBorder;
        NumericTextValue bottomBorder;

        public NumberOrTextValue LeftBorder
        {
            get { return leftBorder; }
            set { leftBorder = value; }
        }

        public NumberOrTextValue RightBorder
        {
            get { return rightBorder; }
            set { rightBorder = value; }
        }

        public NumericTextValue TopBorder
        {
            get { return topBorder; }
            set { topBorder = value; }
        }

        public NumericTextValue BottomBorder
        {
            get { return bottomBorder; }
            set { bottomBorder = value; }
        }
    }
}
