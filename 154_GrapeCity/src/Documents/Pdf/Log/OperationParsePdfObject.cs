/*
 * Records the parsing of a PDF object, keeping the parsed type's name and a PdfObjectInfo of its
 * source, and turns them into a readable Description.
 */
using System.ComponentModel;
using System.Xml.Serialization;

using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Serialization;

namespace GrapeCity.Documents.Pdf.Log
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class OperationParsePdfObject : OperationBase
    {
        internal OperationParsePdfObject() { }
        public OperationParsePdfObject(string parsedObjectType, PdfObjectInfo pdfObjectInfo)
        {
            _parsedObjectType = parsedObjectType;
            _pdfObjectInfo = pdfObjectInfo;
        }

        [XmlAttribute("ParsedObjectType")]
        [DefaultValue(null)]
        private string _parsedObjectType;

        [XmlElement("PdfObjectInfo")]
        private PdfObjectInfo _pdfObjectInfo = PdfObjectInfo.Null;

        protected bool ShouldSerializePdfObjectInfo()
        {
            // Skips output for null and for the shared Null instance, checked by reference, not by
            // value.
            return (_pdfObjectInfo != null) && !ReferenceEquals(_pdfObjectInfo, PdfObjectInfo.Null);
        }

        public override bool IsSame(OperationBase other)
        {
            // Type names use ordinal string equality; the info is compared through
            // ValueInfo.IsSame.
            return base.IsSame(other) &&
                (other is OperationParsePdfObject other_x) && (_parsedObjectType == other_x._parsedObjectType) &&
                (ValueInfo.IsSame(_pdfObjectInfo, other_x._pdfObjectInfo));
        }

        public string ParsedObjectType => _parsedObjectType;

        public PdfObjectInfo PdfObjectInfo => _pdfObjectInfo;

        /// <summary>
        /// With type T this reads "Initialize [T] object, from" followed by the info's text.
        /// </summary>
        public override string Description => string.Format("Initialize [{0}] object, from {1}.", _parsedObjectType, _pdfObjectInfo);
    }
}
