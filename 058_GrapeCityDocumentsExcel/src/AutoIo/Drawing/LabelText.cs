/*
 * Holds the label string that TextTransform creates on the first write to its Label property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class LabelText
    {
        private string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }
}
