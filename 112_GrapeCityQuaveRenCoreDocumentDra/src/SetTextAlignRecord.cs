/*
 * Reads a text alignment value as a 32-bit integer and assigns it to the device's TextAlign when
 * rendered. The enum cast does not validate, so combined or unknown values pass through as read.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetTextAlignRecord : EmfRecord
  {
    private readonly Documents.Metafile.Tools.GdiTextAlign textAlign;

    public SetTextAlignRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetTextAlign)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      textAlign = (Documents.Metafile.Tools.GdiTextAlign)reader.ReadInt32();
    }

    public override void Render(RenderDevice device)
    {
      device.TextAlign = textAlign;
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Align:{1}", RecordType, textAlign);
    }
  }
}
