using System.Xml.Serialization;

namespace GrapeCity.Documents.Common
{
    /// <summary>
    /// A value described for a log: the name of its type and its text.
    /// </summary>
    internal class ValueInfo
    {
        [XmlAttribute("Type")]
        public readonly string Type;

        [XmlAttribute("Value")]
        public readonly string Value;

        internal ValueInfo()
        {
        }

        protected ValueInfo(string type, string value)
        {
            Type = type;
            Value = value;
        }

        /// <summary>The description of no value.</summary>
        public static ValueInfo Null = new ValueInfo(null, null);

        public virtual bool IsSame(ValueInfo other) => other != null && Type == other.Type && Value == other.Value;

        public static bool IsSame(ValueInfo v1, ValueInfo v2) => v1 == null ? v2 == null : v1.IsSame(v2);

        public override string ToString()
        {
            if (Value == null)
                return "null";
            return string.IsNullOrEmpty(Type) ? Value : Value + " (" + Type + ")";
        }
    }
}
