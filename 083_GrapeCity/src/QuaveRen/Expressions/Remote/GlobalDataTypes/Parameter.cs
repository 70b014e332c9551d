using System;


namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Exposes a map-able data container for a report parameter.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        private readonly object _value;
        private readonly string _name;
        private readonly string _label;
        private readonly string _prompt;

        /// <summary>
        /// A null label makes Label fall back to the value's text.
        /// </summary>
        internal Parameter(string name, object value, string label, string prompt) : this(name, prompt)
        {
            _value = value;
            _label = label;
        }

        /// <summary>
        /// Lets MultiValueParameter supply its own values and labels through overrides.
        /// </summary>
        protected Parameter(string name, string prompt)
        {
            _name = name;
            _prompt = prompt;
        }

        /// <summary>
        /// Parameter value if the parameter is single-value.
        /// </summary>
        public virtual object Value => _value;

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public string Name => _name;

        /// <summary>
        /// The prompt for the parameter defined in the report.
        /// </summary>
        public string Prompt => _prompt;

        /// <summary>
        /// Label for a single parameter value.
        /// This will default to the Value's string value if not set.
        /// </summary>
        public virtual object Label
        {
            // default to string version of value
            get
            {
                string label = _label;
                if (label == null)
                {
                    // Null and DBNull both give an empty label rather than the text of the value.
                    if (_value == null || _value == DBNull.Value)
                        return string.Empty;
                    label = _value.ToString();
                }
                return label;
            }
        }

        /// <summary>
        /// n-1 = Array indexer for multi-value parameters.
        /// </summary>
        public virtual int Count => 1;

        /// <summary>
        /// true if this Parameter is a multi-value instance.
        /// </summary>
        public virtual bool IsMultiValue => false;

        /// <summary>
        /// Indexer for accessing internal properties by name.
        /// Valid names are "Value", "Name", "Label", "Count", "Prompt" 
        /// and "IsMultiValue". Name is case-insentive.
        /// </summary>
        /// <param name="name">Name of the internal property.</param>
        /// <returns>Value of internatl property named.</returns>
        [System.Runtime.CompilerServices.IndexerName("Properties")]
        public object this[string name]
        {
            // Property names are matched ignoring case under the current culture; unknown names
            // give null.
            get
            {
                if (string.Compare(name, "Value", true) == 0)
                    return Value;
                if (string.Compare(name, "Name", true) == 0)
                    return Name;
                if (string.Compare(name, "Label", true) == 0)
                    return Label;
                if (string.Compare(name, "Count", true) == 0)
                    return Count;
                if (string.Compare(name, "Prompt", true) == 0)
                    return Prompt;
                if (string.Compare(name, "IsMultiValue", true) == 0)
                    return IsMultiValue;
                return null;
            }
        }
    }
}
