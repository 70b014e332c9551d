/*
 * Single-property wrapper that places a JsonContainer under Content; it stays null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Ssjson
{
    internal class JsonContent
    {
        private JsonContainer _content;

        public JsonContainer Content
        {
            get => _content;
            set => _content = value;
        }

        public JsonContent()
        {
        }
    }
}
