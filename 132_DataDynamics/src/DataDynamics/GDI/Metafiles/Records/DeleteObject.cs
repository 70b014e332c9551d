/*
 * Handles an EMR_DELETEOBJECT record, which has a fixed 12-byte size and carries one handle index.
 * On Render, an index with the high bit set is skipped as a stock object. Otherwise the table
 * entry is disposed if it is IDisposable, then cleared to null.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// EMR_DELETEOBJECT
    /// </summary>
    /*
typedef struct tagEMRDELETEOBJECT {
        EMR    emr;
        DWORD  ihObject;   // object handle index
} EMRDELETEOBJECT, *PEMRDELETEOBJECT;
*/

    internal class DeleteObject : MetaRecordBase
    {
        public int HandleIndex;

        public DeleteObject(BinaryReader reader, EmfRecordType recordType, int recordSize) :
            base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.DeleteObject)
            {
                throw new ArgumentException("EmfRecordType.DeleteObject record type is expected", "recordType");
            }

            // 12 bytes is the 8-byte record header plus the single int32 index.
            if (recordSize != 12)
            {
                throw new ArgumentException("Expected recordSize of 12", "recordSize");
            }

            this.HandleIndex = reader.ReadInt32();
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // The high bit marks stock objects, which have no entry in the handle table.
            if ((HandleIndex & 0x80000000) != 0)
            {
                // Stock object
                return;
            }

            IDisposable r = null;
            try
            {
                // An out-of-range index surfaces as InvalidOperationException instead of the
                // table's own exception.
                r = renderDevice.HandleTable[HandleIndex] as IDisposable;
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new InvalidOperationException("Selected object handle index out of range.");
            }

            if (r != null) r.Dispose();
            // Clearing the slot means a later lookup of this index finds null rather than a
            // disposed object.
            renderDevice.HandleTable[HandleIndex] = null;
        }
    }
}
