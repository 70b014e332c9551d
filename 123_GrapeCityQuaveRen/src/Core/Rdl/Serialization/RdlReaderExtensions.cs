/*
 * Extension methods on NamespaceMappingXmlReader read an element's text as a typed value: a
 * nullable integer within bounds, a Length, an enum or a bool. When the text does not convert, the
 * error is reported through ValueValidator at the element's start position, and the caller's
 * fallback is returned. Each reader captures the line, position and local name before ReadString
 * or ReadBool, because those calls move the reader off the start tag. A separate check tells
 * whether the current node belongs to the RDL extension namespace.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    using PageReportModel;

    /// <summary>
    /// Reader extensions.
    /// </summary>
    internal static class RdlReaderExtensions
    {

        public static int? ReadNullableInt(this NamespaceMappingXmlReader reader, int min, int max)
        {
            // Taken before ReadString advances the reader, so a range or format error points at
            // the element's start, not its end.
            int lineNumber = reader.LineNumber;
            int linePosition = reader.LinePosition;
            return ValueValidator.ValidateNullableInteger(reader.ReadString(), "PointWidth", min, max, lineNumber, linePosition);
        }
        public static GrapeCity.QuaveRen.PageReportModel.Length ReadLength(this NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.Length fallbackValue)
        {
            int lineNumber = reader.LineNumber;
            int linePosition = reader.LinePosition;
            GrapeCity.QuaveRen.PageReportModel.Length result;

            if (GrapeCity.QuaveRen.PageReportModel.Length.TryParse(reader.ReadString(), out result))
                return result;
            // A failed Length.TryParse is reported against the element name. If the report returns
            // rather than throws, fallbackValue becomes the result.
            ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
            return fallbackValue;
        }

        public static T? ReadEnum<T>(this NamespaceMappingXmlReader reader, T? defaultValue)
            where T : struct
        {
            int lineNumber = reader.LineNumber;
            int linePosition = reader.LinePosition;
            // Saved now because after ReadString the reader no longer sits on this element, so
            // LocalName would name another node.
            string elementName = reader.LocalName;
            try
            {
                // Enum.Parse here is case-sensitive. Only ArgumentException, such as an unknown
                // name or empty text, turns into a reported error with defaultValue as the result;
                // other exceptions propagate.
                return (T)Enum.Parse(typeof(T), reader.ReadString());
            }
            catch (ArgumentException)
            {
                ValueValidator.ProcessInvalidDataTypeError(elementName, lineNumber, linePosition);
            }
            return defaultValue;
        }

        public static T ReadEnum<T>(this NamespaceMappingXmlReader reader, T defaultValue, bool ignoreCase = false)
        {
            int lineNumber = reader.LineNumber;
            int linePosition = reader.LinePosition;
            string elementName = reader.LocalName;
            try
            {
                // With ignoreCase true, text "left" matches a member named Left; the default false
                // needs the exact case.
                return (T)Enum.Parse(typeof(T), reader.ReadString(), ignoreCase);
            }
            catch (ArgumentException)
            {
                ValueValidator.ProcessInvalidDataTypeError(elementName, lineNumber, linePosition);
            }
            return defaultValue;
        }

        public static bool Read(this NamespaceMappingXmlReader reader, bool defaultValue)
        {
            int lineNumber = reader.LineNumber;
            int linePosition = reader.LinePosition;
            string elementName = reader.LocalName;
            try
            {
                // Only FormatException from ReadBool is converted into a reported error with
                // defaultValue as the result.
                return reader.ReadBool();
            }
            catch (FormatException)
            {
                ValueValidator.ProcessInvalidDataTypeError(elementName, lineNumber, linePosition);
            }
            return defaultValue;
        }

        /// <summary>
        /// Determines if <paramref name="reader"/> namespace is the namespace reserved for active report rdl extensions.
        /// </summary>
        /// <param name="reader">Reader to check namespace if it is the same reserved namespace for active report rdl extensions.</param>
        /// <returns>True if <paramref name="reader"/> namespace is the namespace reserved for active report rdl extensions, otherwise false.</returns>
        public static bool IsDDRdlExtensionNamespace(this NamespaceMappingXmlReader reader)
        {
            // The comparison ignores case, so a URI that differs only in letter case still counts
            // as the extension namespace.
            return string.Equals(RdlExtensionNamespaceURI, reader.NamespaceURI, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Resolved once, when the class is first used, from RdlSchemaRegistry rather than per
        /// call.
        /// </summary>
        private static readonly string RdlExtensionNamespaceURI = RdlSchemaRegistry.GetRdlNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension);
    }
}
