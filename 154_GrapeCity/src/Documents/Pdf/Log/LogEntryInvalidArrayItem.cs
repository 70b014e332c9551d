/*
 * Log entry for an array element that could not be converted to the type the parser expected. The
 * factory snapshots the offending value as a PdfObjectInfo once, keeps it through the container
 * base and formats it into the localized message.
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class LogEntryInvalidArrayItem : LogEntryInvalidContainerElement
    {
        internal LogEntryInvalidArrayItem() { }

        public LogEntryInvalidArrayItem(PdfObjID arrayID, int itemIndex, Serialization.PdfObjectInfo itemValue, string message)
            : base(arrayID, itemValue, message)
        {
            _itemIndex = itemIndex;
        }

        [System.Xml.Serialization.XmlAttribute("ItemIndex")]
        private int _itemIndex;

        public static LogEntryInvalidArrayItem CantConvertArrayItem(PdfObjID arrayID, int itemIndex, IPdfObject itemValue, string expectedType)
        {
            var x_ItemValueInfo = Serialization.PdfObjectInfo.Create(itemValue);
            // The same info instance is stored and rendered into the message, whose placeholders
            // receive the index, array ID, value text and expected type in that order.
            return new LogEntryInvalidArrayItem(arrayID, itemIndex, x_ItemValueInfo, string.Format(Strings.ParserInvalidArrayItem, itemIndex, arrayID, x_ItemValueInfo.ToString(), expectedType));
        }

        public static LogEntryInvalidArrayItem CantConvertArrayItem(PdfObjID arrayID, int itemIndex, IPdfObject itemValue, System.Type expectedType)
        {
            // Passes FullName, so typeof(int) appears as System.Int32 in the message.
            return CantConvertArrayItem(arrayID, itemIndex, itemValue, expectedType.FullName);
        }

        public override bool IsSame(LogEntryBase other)
        {
            // Adds the item index to the container comparison, so entries for different slots of
            // one array stay distinct.
            return base.IsSame(other) &&
                (other is LogEntryInvalidArrayItem x_other) &&
                (_itemIndex == x_other._itemIndex);
        }

        public int ItemIndex => _itemIndex;

        public Serialization.PdfObjectInfo ItemValueInfo => PdfObjectInfo;

        public PdfObjID ArrayID => m_ContainerID;
    }
}
