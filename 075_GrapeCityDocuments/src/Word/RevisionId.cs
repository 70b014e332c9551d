namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Holds the revision identifiers (rsid values) of a document element. Zero means the
    /// identifier is not set.
    /// </summary>
    public class RevisionId
    {
        internal RevisionId()
        {
        }

        /// <summary>
        /// Gets or sets the identifier of the editing session that added the element.
        /// </summary>
        public int AdditionId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the editing session that deleted the element.
        /// </summary>
        public int DeletionId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the editing session that last changed the element's
        /// properties.
        /// </summary>
        public int PropertiesId { get; set; }

        /// <summary>
        /// A copy holding the same identifiers.
        /// </summary>
        internal RevisionId Clone() => (RevisionId)MemberwiseClone();
    }

    /// <summary>
    /// Holds the revision identifiers of a run.
    /// </summary>
    public class RunRevisionId : RevisionId
    {
        internal RunRevisionId()
        {
        }
    }

    /// <summary>
    /// Holds the revision identifiers of a paragraph.
    /// </summary>
    public class ParagraphRevisionId : RevisionId
    {
        internal ParagraphRevisionId()
        {
        }

        /// <summary>
        /// Gets or sets the default identifier of the runs in the paragraph.
        /// </summary>
        public int DefaultRunId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the editing session that last changed the paragraph
        /// mark's properties.
        /// </summary>
        public int MarkerPropertiesId { get; set; }
    }

    /// <summary>
    /// Holds the revision identifiers of a table row.
    /// </summary>
    public class RowRevisionId : RevisionId
    {
        internal RowRevisionId()
        {
        }

        /// <summary>
        /// Gets or sets the identifier of the editing session that last changed the row mark's
        /// properties.
        /// </summary>
        public int MarkerPropertiesId { get; set; }
    }

    /// <summary>
    /// Holds the revision identifiers of a section.
    /// </summary>
    public class SectionRevisionId : RevisionId
    {
        internal SectionRevisionId()
        {
        }

        /// <summary>
        /// A copy holding the same identifiers.
        /// </summary>
        internal new SectionRevisionId Clone() => (SectionRevisionId)MemberwiseClone();

        /// <summary>
        /// Gets or sets the identifier of the editing session that last changed the section
        /// mark's properties.
        /// </summary>
        public int MarkerPropertiesId { get; set; }
    }
}
