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
    }
}
