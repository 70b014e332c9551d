namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// XmlWriter extensions.
    /// </summary>
    internal static class RdlWriterExtensions
    {
        /// <summary>
        /// Omits the element when the value equals the default, so defaults are implied by absence.
        /// A non-default null value would throw on ToString.
        /// </summary>
        public static void Write<T>(this XmlWriter writer, string propertyName, T value, T defaultValue)
        {
            if (EqualityComparer<T>.Default.Equals(value, defaultValue))
                return;
            writer.WriteElementString(propertyName, value.ToString());
        }
        /// <summary>
        /// Writes an element tag with Active Report namespace prefix if Active Report rdl namespace or RdlExtension namespace if standard rdl namespace.
        /// <para/>
        /// <example>
        /// <c>writer.WriteDDElementString("XmlnsPrefix", "dd", manager)</c> will produce such output: <c>&lt;dd:XmlnsPrefix&gt;dd&lt;/dd:XmlnsPrefix&gt;</c> for standard rdl namespace and <c>&lt;XmlnsPrefix&gt;dd&lt;/XmlnsPrefix&gt; for Active Report rdl namespace.</c>
        /// </example>
        /// </summary>
        /// <param name="writer">XmlWriter instance.</param>
        /// <param name="localName">The local name of the element.</param>
        /// <param name="value">The value for the element.</param>
        /// <param name="manager">Serialization context instance.</param>
        public static void WriteDDElementString(this XmlWriter writer, string localName, string value, SerializationContext manager)
        {
            // In the QuaveRen namespace extension elements are written unprefixed; otherwise
            // they are written with the "dd" prefix bound to the RdlExtension namespace.
            if (manager.IsArNamespace)
                writer.WriteElementString(localName, value);
            else
                writer.WriteElementString("dd", localName, manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), value);
        }

        /// <summary>
        /// Writes a start element tag with Active Report namespace prefix if Active Report rdl namespace or RdlExtension namespace if standard rdl namespace.
        /// <para/>
        /// <example>
        /// <c>writer.WriteDDStartElement("XmlnsPrefix", "dd", manager)</c> will produce such output: <c>&lt;dd:XmlnsPrefix&gt;</c> for standard rdl namespace and <c>&lt;XmlnsPrefix&gt; for Active Report rdl namespace.</c>
        /// </example>
        /// </summary>
        /// <param name="writer">XmlWriter instance.</param>
        /// <param name="localName">The local name of the element.</param>
        /// <param name="manager">Serialization context instance.</param>
        public static void WriteDDStartElement(this XmlWriter writer, string localName, SerializationContext manager)
        {
            // Must be paired with a matching WriteEndElement by the caller; the prefix choice
            // follows the same rule as WriteDDElementString.
            if (manager.IsArNamespace)
                writer.WriteStartElement(localName);
            else
                writer.WriteStartElement("dd", localName, manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));
        }
    }
}
