using System;
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// MR record close a Figure, part of a path
    /// </summary>
    // typedef struct tagEMR {
    //      DWORD iType;  /* Must be EMR_CLOSEFIGURE */
    //      DWORD nSize;  /* 12L */
    // } EMR, *PEMR;
    internal class CloseFigure : MetaRecordBase
    {
        public CloseFigure(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.CloseFigure)
            {
                throw new ArgumentException("Expected CloseFigure", "recordType");
            }
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.CloseFigure();
        }
    }
}
