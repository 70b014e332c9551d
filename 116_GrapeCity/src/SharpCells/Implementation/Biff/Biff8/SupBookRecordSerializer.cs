/*
 * Handles external-book records. Each record read becomes a SupBook appended to the context's
 * Biff8ExternalData list. Writing takes the SupBook at the context's Index and calls its ToStream
 * with the workbook's worksheet count.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System;
    using System.IO;

    internal class SupBookRecordSerializer : RecordSerializer
    {
        public SupBookRecordSerializer() : base(RecordId.SupBook)
        {
        }

        public override void Read(Biff.SerializationManager manager, Context context)
        {
            ExternalData.Biff8ExternalData biffExternalData = (ExternalData.Biff8ExternalData) ((WorkbookContext) context).BiffExternalData;
            ExternalData.Biff8ExternalData.SupBook book = ExternalData.Biff8ExternalData.SupBook.FromStream(manager.BinaryReader);
            biffExternalData.SupBooks.Add(book);
        }

        public override void Write(Biff.SerializationManager manager, Context context)
        {
            WorkbookIndexedItemContext context2 = (WorkbookIndexedItemContext) context;
            ExternalData.Biff8ExternalData.SupBook book = (ExternalData.Biff8ExternalData.SupBook) ((ExternalData.Biff8ExternalData) context2.BiffExternalData).SupBooks[context2.Index];
            // Only Worksheets are counted here, not all Sheets.
            int count = context2.Workbook.Worksheets.Count;
            book.ToStream(manager.BinaryWriter, count);
        }
    }
}
