/*
 * Reads a clipping mode and on render combines the device's current path with its clip region. And
 * intersects the path with the existing clip. Copy first resets the clip and then intersects, so
 * the path alone becomes the clip.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SelectClipPathRecord : EmfRecord
  {
    private readonly Documents.Metafile.Tools.ClippingMode clippingMode;

    public SelectClipPathRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SelectClipPath)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      clippingMode = (Documents.Metafile.Tools.ClippingMode)reader.ReadInt32();
    }

    public override void Render(RenderDevice renderDevice)
    {
      switch (clippingMode)
      {
        case Documents.Metafile.Tools.ClippingMode.And:
          renderDevice.IntersectClipWithCurrentPath();
          break;
        case Documents.Metafile.Tools.ClippingMode.Copy:
          renderDevice.ResetClip();
          renderDevice.IntersectClipWithCurrentPath();
          break;
        // Every other mode value, including unknown ones, only resets the clip and does not use
        // the path.
        default:
          renderDevice.ResetClip();
          break;
      }
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} CombineType:{1}", RecordType, clippingMode);
    }
  }
}
