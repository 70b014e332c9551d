/*
 * Handles a save-context record that carries no payload after its header. The constructor only
 * checks the type, and Render calls SaveContext, the counterpart of the RestoreContext call in
 * RestoreDcRecord.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SaveDcRecord : EmfRecord
  {
    public SaveDcRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SaveDC)
        throw new ArgumentException("Invalid record type.", nameof(recordType));
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.SaveContext();
    }
  }
}
