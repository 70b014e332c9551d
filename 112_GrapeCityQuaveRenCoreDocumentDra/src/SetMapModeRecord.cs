/*
 * Reads a mapping mode as a 32-bit value and assigns it to the device's MapMode when rendered. The
 * cast keeps unknown values rather than rejecting them.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetMapModeRecord : EmfRecord
  {
    private readonly Documents.Metafile.Tools.MapMode mapMode;

    public SetMapModeRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetMapMode)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      mapMode = (Documents.Metafile.Tools.MapMode)reader.ReadInt32();
    }

    public override void Render(RenderDevice renderDevice)
    {
      // This only replaces the stored mode, and how it affects later coordinates is up to
      // RenderDevice.
      renderDevice.MapMode = mapMode;
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Mode:{1}", RecordType, mapMode);
    }
  }
}
