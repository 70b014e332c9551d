/*
 * Stores a method string, readable through Method, in an element built with an empty id.
 */
namespace GrapeCity.QuaveRen.Export.Svg.Tags
{
    internal sealed class MethodElement : ElementBase
    {
        private string _method;

        public MethodElement(string method) : base(string.Empty)
        {
            _method = method;
        }

        public string Method => _method;
    }
}
