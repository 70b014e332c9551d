/*
 * Stores one Name and one Value, both typed as strings, so numbers or flags are held as text; both
 * start null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Ssjson
{
    internal class JsonNameValue
    {
        private string _name;
        private string _value;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Value
        {
            get => _value;
            set => _value = value;
        }

        public JsonNameValue()
        {
        }
    }
}
