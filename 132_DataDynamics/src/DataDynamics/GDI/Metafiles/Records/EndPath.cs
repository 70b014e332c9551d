/*
 * Represents an EMF end-path record, which has no body of its own, and calls the device's EndPath
 * when rendered.
 */
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal class EndPath : MetaRecordBase
    {
        public EndPath(BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            // Any other record type is rejected with an ArgumentException.
            if (recordType != EmfRecordType.EndPath)
                throw new System.ArgumentException("Must be EndPath", "recordType");
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.EndPath();
        }
    }
}
