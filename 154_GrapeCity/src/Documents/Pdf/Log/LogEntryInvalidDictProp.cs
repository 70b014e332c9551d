/*
 * Log entry for a dictionary property whose value could not be converted to the expected type,
 * recording the dictionary ID, property name and a PdfObjectInfo of the value. Construction
 * mirrors the array-item entry, with the property name in place of the index.
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class LogEntryInvalidDictProp : LogEntryInvalidContainerElement
    {
        internal LogEntryInvalidDictProp() { }

        public LogEntryInvalidDictProp(PdfObjID dictID, PdfName propName, Serialization.PdfObjectInfo propValue, string message)
            : base(dictID, propValue, message)
        {
            _propName = propName;
        }

        [System.Xml.Serialization.XmlAttribute("PropName")]
        private PdfName _propName;

        public static LogEntryInvalidDictProp CantConvertDictProp(PdfObjID dictID, PdfName propName, IPdfObject propValue, string expectedType)
        {
            var x_PropValueInfo = Serialization.PdfObjectInfo.Create(propValue);
            // Message placeholders take the property name, dictionary ID, value text and expected
            // type in that order; the same info instance is stored.
            return new LogEntryInvalidDictProp(dictID, propName, x_PropValueInfo, string.Format(Strings.ParserInvalidDictProp, propName, dictID, x_PropValueInfo.ToString(), expectedType));
        }

        public static LogEntryInvalidDictProp CantConvertDictProp(PdfObjID dictID, PdfName propName, IPdfObject propValue, System.Type expectedType)
        {
            return CantConvertDictProp(dictID, propName, propValue, expectedType.FullName);
        }

        public override bool IsSame(LogEntryBase other)
        {
            // Entries match only when the property names also match.
            return base.IsSame(other) &&
                (other is LogEntryInvalidDictProp x_other) &&
                (_propName == x_other._propName);
        }

        public PdfName PropName => _propName;

        public Serialization.PdfObjectInfo PropValueInfo => PdfObjectInfo;

        public PdfObjID DictID => m_ContainerID;
    }
}
