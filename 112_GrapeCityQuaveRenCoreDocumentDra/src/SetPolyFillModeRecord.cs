/*
 * Reads a polygon fill mode as a 32-bit value and assigns it to the device's PolyFillMode when
 * rendered. Values outside the enum pass through the cast unchanged.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetPolyFillModeRecord : EmfRecord
  {
    private readonly Documents.Metafile.Tools.GdiPolyFillMode polyFillMode;

    public SetPolyFillModeRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetPolyFillMode)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      polyFillMode = (Documents.Metafile.Tools.GdiPolyFillMode)reader.ReadInt32();
    }

    public override void Render(RenderDevice device)
    {
      device.PolyFillMode = polyFillMode;
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Mode:[{1}]", RecordType, polyFillMode);
    }
  }
}
