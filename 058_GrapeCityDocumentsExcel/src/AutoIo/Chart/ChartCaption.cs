/*
 * Wraps one string, Text, which is null until set and is never checked.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartCaption
    {
        private string text;
        public string Text { get {return this.text;} set {this.text = value;} }
    }
}
