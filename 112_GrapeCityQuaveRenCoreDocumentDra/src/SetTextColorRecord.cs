/*
 * Reads a text color stored as a 32-bit Win32 color value, converts it once in the constructor to
 * a Color, and assigns that color to the device on each render.
 */
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetTextColorRecord : EmfRecord
  {
    private readonly Color textColor;

    public SetTextColorRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetTextColor)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      var netColor = reader.ReadInt32();
      // Converting at parse time means Render and ToString both work with the Color, not the raw
      // integer.
      textColor = global::ColorConverter.FromWin32(netColor);
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.TextColor = textColor;
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Color:{1}", RecordType, textColor);
    }
  }
}
