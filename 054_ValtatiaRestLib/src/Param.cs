namespace Valtatia.RestLib
{
    /// <summary>
    /// A query string parameter added to an endpoint's URI. Name and Value are form-encoded when the
    /// URI is built.
    /// </summary>
    public class Param
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
        }

        private string _Value;
        public string Value
        {
            get { return _Value; }
        }

        public Param(string strName, string strValue)
        {
            _Name = strName;
            _Value = strValue;
        }

        /// <summary>
        /// Flags are sent as "true" or "false", as the callers write them for text parameters.
        /// </summary>
        public Param(string strName, bool blnValue) : this(strName, blnValue ? "true" : "false")
        {
        }
    }
}
