using DocumentFormat.OpenXml;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Holds a copy of a file element that the model keeps as it is (unknown extensions, change
    /// records, settings it does not interpret), so it can be written back unchanged.
    /// </summary>
    internal class AdjustValueCollection
    {
        internal AdjustValueCollection(OpenXmlElement element)
        {
            Element = element;
        }

        /// <summary>
        /// Gets the element held.
        /// </summary>
        internal OpenXmlElement Element { get; }

        /// <summary>
        /// The element's XML.
        /// </summary>
        internal string OuterXml => Element?.OuterXml;

        /// <summary>
        /// Gets a holder of a deep copy of the element, so the copy can be attached to another
        /// document tree.
        /// </summary>
        internal AdjustValueCollection Clone()
        {
            return new AdjustValueCollection(Element?.CloneNode(true));
        }
    }
}
