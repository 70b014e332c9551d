/*
 * Immutable name/value pair; both fields are set once in the constructor and exposed only through
 * read-only getters.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Simple tuple (name/value pair) representing data passed in CustomData object.
    /// </summary>
    public sealed class DataValue
    {
        private readonly object _value;
        private readonly string _name;

        /// <summary>
        /// No validation is done, so a null name or value is stored and returned as given.
        /// </summary>
        public DataValue(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }
    }
}
