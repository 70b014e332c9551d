
namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Whether a unit of content is displaced by a custom XML.
    /// </summary>
    public enum DisplacedByCustomXml
    {
        /// <summary>
        /// No custom xml is used.
        /// </summary>
        None,

        /// <summary>
        /// A custom XML element block that is being displaced by surrounding custom XML markup.
        /// </summary>
        Next,

        /// <summary>
        /// A custom XML element that is being displaced by surrounding custom XML markup.
        /// </summary>
        Previous
    }
}
