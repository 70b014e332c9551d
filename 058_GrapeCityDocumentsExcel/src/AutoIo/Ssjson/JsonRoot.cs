/*
 * Top of the chain Body.Content.Elements; each step is null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Ssjson
{
    internal class JsonRoot
    {
        private JsonContent _body;

        public JsonContent Body
        {
            get => _body;
            set => _body = value;
        }

        public JsonRoot()
        {
        }
    }
}
