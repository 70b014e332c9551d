using System;
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// EMR Record: Begins a user-defined path.
    /// </summary>
    // typedef struct tagEMR {
    //      DWORD iType;  /* Must be EMR_BEGINPATH */
    //      DWORD nSize;  /* 12L */
    // } EMR, *PEMR;
    internal class BeginPath : MetaRecordBase
    {
        public BeginPath(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.BeginPath)
            {
                throw new ArgumentException("Must be BeginPath", "recordType");
            }
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.BeginPath();
        }
    }
}
