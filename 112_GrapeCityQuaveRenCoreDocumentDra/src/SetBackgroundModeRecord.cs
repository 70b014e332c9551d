/*
 * Reads a background fill mode as a 32-bit value and stores it on the render device when replayed.
 * The enum cast accepts any integer, so values outside the enum pass through unchanged.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetBackgroundModeRecord : EmfRecord
  {
    private readonly Documents.Metafile.Tools.GdiBackgroundFillMode backgroundMode;

    public SetBackgroundModeRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetBKMode)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      backgroundMode = (Documents.Metafile.Tools.GdiBackgroundFillMode)reader.ReadInt32();
    }

    public override void Render(RenderDevice device)
    {
      device.BackgroundFillMode = backgroundMode;
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Mode:{1}", RecordType, backgroundMode);
    }
  }
}
