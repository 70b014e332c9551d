/*
 * Pairs title text with a TextItemList of options; ChartPartState holds two of these, one for
 * TopTitle and one for BottomTitle.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class TitleSet
    {
        string text;
        TextItemList options;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public TextItemList Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
