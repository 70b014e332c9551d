/*
 * Key of stroke alpha, fill alpha and soft mask; two keys are equal when the nullable alphas
 * match, null matching null, and both hold the same SoftMask instance.
 */
using System;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
  internal struct GraphicsStateKey : IEquatable<GraphicsStateKey>
  {
    bool IEquatable<GraphicsStateKey>.Equals(GraphicsStateKey other)
    {
      if (StrokeAlpha == other.StrokeAlpha && FillAlpha == other.FillAlpha) return ReferenceEquals(SoftMask, other.SoftMask);
      return false;
    }

    public byte? StrokeAlpha;
    public byte? FillAlpha;
    public SoftMaskBase SoftMask;
  }
}
