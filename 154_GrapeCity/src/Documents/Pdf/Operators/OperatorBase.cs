/*
 * Defines the common shape of a content-stream operator. WriteTo writes WriteCommandBegin, then
 * the operands, then WriteCommandEnd with Name converted to bytes, so a subclass normally
 * overrides only WriteOperands. The instance IsSame requires the same runtime type. The static
 * overload treats two nulls as equal and a single null as different.
 */
using System.Numerics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.Pdf.Operators
{
  public abstract class OperatorBase
  {
    public abstract string Name { get; }
    public abstract string Desc { get; }

    internal virtual void WriteOperands(ContentWriter dest)
    {
    }

    internal virtual void WriteTo(ContentWriter dest)
    {
      dest.WriteCommandBegin();
      WriteOperands(dest);

      dest.WriteCommandEnd(BitFlags.ToBytes(Name));
    }

    public virtual bool IsSame(OperatorBase other)
    {
      return other != null &&
        this.GetType() == other.GetType();
    }

    public static bool IsSame(OperatorBase v1, OperatorBase v2)
    {
      if (v1 == null)
        return v2 == null;
      else if (v2 == null)
        return false;
      else
        return v1.IsSame(v2);
    }
  }
}
