using System;

namespace GrapeCity.Core
{
    /// <summary>
    /// A document property of an <see cref="IDocumentProperties"/> collection: the name, type and
    /// value that <see cref="IDocumentProperties.Add"/> takes.
    /// </summary>
    public class DocumentProperty
    {
        public DocumentProperty(string name, DocumentPropertyType type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }

        public DocumentPropertyType Type { get; set; }

        public object Value { get; set; }

        // Typed views of Value for the built-in properties (DocumentProperties).
        internal string Text
        {
            get => Value as string ?? Value?.ToString();
            set => Value = value;
        }

        internal long Number
        {
            get
            {
                // A text value (e.g. a revision number read from a file) counts when it parses.
                if (Value is string text)
                    return long.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out long number) ? number : 0;
                return Value == null ? 0 : Convert.ToInt64(Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set => Value = value;
        }

        internal DateTime Date
        {
            get => Value is DateTime date ? date : DateTime.MinValue;
            set => Value = value;
        }
    }
}
