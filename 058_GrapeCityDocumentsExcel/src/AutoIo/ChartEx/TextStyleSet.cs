/*
 * Keeps five text style settings as plain strings: family, font size, color, weight and alignment.
 * Because all five are strings, nothing here parses or validates them, so a size of "12" and a
 * value of "abc" are both stored as given.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class TextStyleSet
    {
        string family;
        string fontSize;
        string color;
        string weight;
        string alignment;

        public string Family
        {
            get { return family; }
            set { family = value; }
        }

        public string FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public string Color
        {
            get { return color; }
            set { color = value; }
        }

        public string Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public string Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
    }
}
