/*
 * An ActionBase2 holding one string Value; the string constructor sets it, the parameterless one
 * leaves it null.
 */
namespace GrapeCity.Documents.Excel
{
    internal class TextAction : ActionBase2
    {
        public string Value
        {
            get { return text; }
            set { text = value; }
        }
        private string text;
        public TextAction() { }
        public TextAction(string value)
        {
            this.Value = value;
        }
    }
}
