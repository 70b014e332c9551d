/*
 * Wraps one string, Text, which starts as null and is stored as given.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartLayoutName
    {
        private string text;
        public string Text { get {return text;} set { text = value;} }
    }
}
