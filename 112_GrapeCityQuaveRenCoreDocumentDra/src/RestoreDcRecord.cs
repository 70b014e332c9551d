/*
 * Reads a single 32-bit value from a restore-context record and passes it unchanged to
 * RestoreContext on render. It is the counterpart of SaveDcRecord, which calls SaveContext.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class RestoreDcRecord : EmfRecord
  {
    private readonly int relative;

    public RestoreDcRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.RestoreDC)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      // The value is stored signed, exactly as read, and RestoreContext decides how to interpret
      // it.
      this.relative = reader.ReadInt32();
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.RestoreContext(this.relative);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Relative:{1}", RecordType, this.relative);
    }
  }
}
