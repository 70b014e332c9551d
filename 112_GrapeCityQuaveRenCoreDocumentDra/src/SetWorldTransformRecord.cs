/*
 * Reads six floats into a Matrix3x2 and on render replaces the device transform with it. This is
 * the same effect as ModifyWorldTransformRecord in its Set mode, but without a mode field.
 */
using System;
using System.IO;
using System.Numerics;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetWorldTransformRecord : EmfRecord
  {
    private readonly Matrix3x2 transform;

    public SetWorldTransformRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetWorldTransform)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      // Read order is m11, m12, m21, m22, then the translation x and y, which go into M31 and M32.
      float netM11 = reader.ReadSingle();
      float netM12 = reader.ReadSingle();
      float netM21 = reader.ReadSingle();
      float netM22 = reader.ReadSingle();
      float netTx = reader.ReadSingle();
      float netTy = reader.ReadSingle();

      this.transform = new Matrix3x2(netM11, netM12, netM21, netM22, netTx, netTy);
    }

    public override void Render(RenderDevice renderDevice)
    {
      renderDevice.SetTransform(this.transform);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Sx:{1}, Sy:{2}, Rx:{3}, Ry:{4}, Dx:{5}, Dy:{6}", RecordType, transform.M11, transform.M22, transform.M12, transform.M21, transform.M31, transform.M32);
    }
  }
}
