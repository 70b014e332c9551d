/*
 * Pairs a Label string with one JsonNameValue. Both start null and are set independently, so
 * either may be present without the other.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Ssjson
{
    internal class JsonElement2
    {
        private string _label;
        private JsonNameValue _pair;

        public string Label
        {
            get => _label;
            set => _label = value;
        }

        public JsonNameValue Pair
        {
            get => _pair;
            set => _pair = value;
        }

        public JsonElement2()
        {
        }
    }
}
