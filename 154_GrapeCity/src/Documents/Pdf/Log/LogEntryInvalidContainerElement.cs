/*
 * Shared base for log entries about a bad element inside a PDF container, adding the container's
 * ID to the object info and message kept by the parent class.
 */
namespace GrapeCity.Documents.Pdf.Log
{
    internal abstract class LogEntryInvalidContainerElement : LogEntryInvalidPdfObject
    {
        internal LogEntryInvalidContainerElement()
        {
        }

        public LogEntryInvalidContainerElement(Spec.PdfObjID containerID, Serialization.PdfObjectInfo pdfObjectInfo,
            string message)
            : base(pdfObjectInfo, message)
        {
            m_ContainerID = containerID;
        }

        [System.Xml.Serialization.XmlAttribute("ContainerID")]
        private protected Spec.PdfObjID m_ContainerID;

        protected bool ShouldSerializeContainerID()
        {
            // An empty ID yields false, so it can be left out when serializing.
            return !m_ContainerID.IsEmpty();
        }

        public override bool IsSame(LogEntryBase other)
        {
            return base.IsSame(other) &&
                   (other is LogEntryInvalidContainerElement x_other) &&
                   (m_ContainerID == x_other.m_ContainerID);
        }
    }
}
