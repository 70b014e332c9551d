/*
 * Handles a record with no payload beyond its header. The constructor checks the type, and Render
 * clears the device's clip region through ResetClip, the same call SelectClipPathRecord uses.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetMetaRgnRecord : EmfRecord
  {
    public SetMetaRgnRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetMetaRgn)
        throw new ArgumentException("Invalid record type.", nameof(recordType));
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.ResetClip();
    }
  }
}
