/*
 * Holds a string key and value as two separate properties; nothing checks the key for null,
 * emptiness or duplicates.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class NamePair
    {
        string key;
        string value;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
