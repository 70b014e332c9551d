/*
 * Reads a world-transform change from the record stream and applies it to the render device when
 * rendered. The constructor reads six floats into a Matrix3x2 and then a 32-bit mode. Render picks
 * the device call by that mode, so the record keeps no state beyond those two fields.
 */
using System;
using System.IO;
using System.Numerics;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class ModifyWorldTransformRecord : EmfRecord
  {
    private enum ModifyWorldTransformMode
    {
      Identity = 1,
      LeftMultiply = 2,
      RightMultiply = 3,
      Set = 4,
    };

    private readonly Matrix3x2 transform;
    private readonly ModifyWorldTransformMode mode;

    public ModifyWorldTransformRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.ModifyWorldTransform)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      // The six floats arrive as m11, m12, m21, m22 and then the translation tx, ty, which the
      // Matrix3x2 constructor stores as M31 and M32.
      float m11 = reader.ReadSingle();
      float m12 = reader.ReadSingle();
      float m21 = reader.ReadSingle();
      float m22 = reader.ReadSingle();
      float tx = reader.ReadSingle();
      float ty = reader.ReadSingle();

      transform = new Matrix3x2(m11, m12, m21, m22, tx, ty);

      mode = (ModifyWorldTransformMode)reader.ReadInt32();
    }

    public override void Render(RenderDevice renderDevice)
    {
      // Any mode value outside the four known ones does nothing.
      switch (mode)
      {
        // The two multiply modes differ only in the flag passed to MultiplyTransform: true for
        // RightMultiply and false for LeftMultiply.
        case ModifyWorldTransformMode.RightMultiply:
          renderDevice.MultiplyTransform(transform, true);
          break;
        case ModifyWorldTransformMode.LeftMultiply:
          renderDevice.MultiplyTransform(transform, false);
          break;
        case ModifyWorldTransformMode.Identity:
          renderDevice.SetTransform(Matrix3x2.Identity);
          break;
        case ModifyWorldTransformMode.Set:
          renderDevice.SetTransform(transform);
          break;
      }
    }

    public override string ToString()
    {
      // Labels map Sx to M11, Sy to M22, Rx to M12, Ry to M21, and Dx, Dy to the translation M31,
      // M32.
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Sx:{1}, Sy:{2}, Rx:{3}, Ry:{4}, Dx:{5}, Dy:{6}", RecordType, transform.M11, transform.M22, transform.M12, transform.M21, transform.M31, transform.M32);
    }
  }
}
