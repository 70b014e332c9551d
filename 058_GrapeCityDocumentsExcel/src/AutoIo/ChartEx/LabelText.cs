/*
 * Holds one text string; the property reads and writes its field directly.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class LabelText
    {
        string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
