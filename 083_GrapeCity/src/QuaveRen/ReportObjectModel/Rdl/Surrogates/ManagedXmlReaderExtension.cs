/*
 * Extension methods that read a typed value from the current element of a ManagedXmlReader. When
 * the text does not parse, they report an invalid-data-type error through SurrogateCommon and fall
 * back to a caller-supplied default.
 */
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal static class ManagedXmlReaderExtension
    {
        public static T ReadEnum<T>(this ManagedXmlReader reader, T defaultValue)
        {
            // The name and position are captured before the read, which may move the reader, so
            // any error points at the element being read.
            var lineNumber = reader.LineNumber;
            var linePosition = reader.LinePosition;
            var localName = reader.LocalName;
            try
            {
                return (T)System.Enum.Parse(typeof(T), reader.ReadString());
            }
            catch (System.ArgumentException)
            {
                SurrogateCommon.ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                return defaultValue;
            }
        }

        public static bool Read(this ManagedXmlReader reader, bool defaultValue)
        {
            var lineNumber = reader.LineNumber;
            var linePosition = reader.LinePosition;
            var localName = reader.LocalName;
            try
            {
                return reader.ReadBool();
            }
            catch (System.FormatException)
            {
                SurrogateCommon.ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                return defaultValue;
            }
        }
    }
}
