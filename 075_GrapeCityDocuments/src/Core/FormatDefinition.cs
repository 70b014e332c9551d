namespace GrapeCity.Documents.Core
{
    internal class FormatDefinition
    {
        public FormatDefinition(byte[] data, string name)
            : this(data, name, null)
        {
        }

        /// <summary>
        /// Defaults to no description, not default, and BorderKind.None.
        /// </summary>
        public FormatDefinition(byte[] data, string name, string description)
            : this(data, name, description, false, BorderKind.None)
        {
        }

        public FormatDefinition(byte[] data, string name, string description, bool isDefault, BorderKind border)
        {
            Data = data;
            Name = name;
            Description = description;
            IsDefault = isDefault;
            Border = border;
        }

        /// <summary>
        /// The copy shares the source's Data array rather than duplicating its bytes. It also takes
        /// Source, Key and Index, which the public constructors leave at null, null and 0.
        /// </summary>
        internal FormatDefinition(FormatDefinition src)
            : this(src.Data, src.Name, src.Description, src.IsDefault, src.Border)
        {
            Source = src.Source;
            Key = src.Key;
            Index = src.Index;
        }

        public BorderKind Border { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public string Description { get; set; }
        public int Index { get; set; }
        public bool IsDefault { get; set; }
        public string Key { get; set; }
        public string Source { get; set; }

        /// <summary>
        /// The relationship type of the part the data was read from.
        /// </summary>
        public string RelationshipType { get; set; }

        /// <summary>
        /// The file extension of the part the data was read from (for example "png").
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// How many objects use the data; the entry is dropped when none does.
        /// </summary>
        public int ReferenceCount { get; set; }

        /// <summary>
        /// A mandatory entry is kept whatever uses it.
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        /// An excluded entry is not written.
        /// </summary>
        public bool IsExcluded { get; set; }
    }
}
