/*
 * Pairs a display text with a key string; NumericValueSet keeps a read-only list of these as its
 * Items, and neither field is checked or defaulted.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class LabelEntry
    {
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
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        private string text;

        private string key;
    }
}
