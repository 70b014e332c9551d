/*
 * Single-component color space whose one operand is a tint read as a float. Its converter first
 * tries the alternate space and function from the base class; if that fails and entry 1 is a
 * colorant name, a fallback converter is used. That fallback knows only the colorant Black and
 * turns its tint into an opaque gray.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
  internal class SeparationColorSpace : ArrayColorSpaceBase
  {
    public SeparationColorSpace(Pdf.Spec.IPdfArray array) : base(array) { }
    private protected override ColorConverter CreateTintTransform()
    {
      var converter = base.CreateTintTransform();
      if (converter != null)
        return converter;
      // Reached only when the base converter could not be built.
      if (Pdf.Spec.IPdfArrayExt.TryGet(this.SourceArray, 1, out Pdf.Spec.PdfName colorant, true))
        return new ColorantTintTransform(colorant);
      return null;
    }

    override internal int ComponentCount => 1;
    override internal int OperandCount => 1;
    override internal ColorValue CreateDefaultValue() => new ArrayColorValue(this, new float[1]);
    override internal ColorValue ReadColorValue(IList<Pdf.Spec.IPdfObject> operands, int offset, ResourceContext context)
    {
      // A non-number operand gives null instead of a value.
      if (!(operands[operands.Count - offset - 1] is Pdf.Spec.IPdfNumber number))
        return null;
      float tint = (float)Pdf.Spec.IPdfNumberExt.AsFloat(number);
      return new ArrayColorValue(this, new float[] { tint });
    }

    private protected override Pdf.Wrappers.PdfWrapperBase CreateWrapper(Pdf.MergeDocumentsData data) => new SeparationColorSpace(null);

    internal class ColorantTintTransform : ColorConverter
    {
      private static readonly float[] Domain = new float[] { 0f, 1f };
      public Pdf.Spec.PdfName ColorantName;
      public ColorantTintTransform(Pdf.Spec.PdfName colorantName) { this.ColorantName = colorantName; }
      override internal bool TryConvertToRgb(float[] components, out uint argb)
      {
        // The name is compared ignoring case; every other colorant fails the conversion.
        if (string.Compare(Pdf.Spec.IPdfNameExt.AsString(this.ColorantName), "Black", true) == 0)
        {
          // Higher tint means darker: tint 0.4 gives round(102) = 102, level 153, so the result is
          // 0xFF999999; tint 0 is white and 1 is black.
          uint level = (uint)(255 - Math.Min(255, (int)Math.Round(components[0] * 255)));
          argb = 4278190080u | (level << 16) | (level << 8) | level;
          return true;
        }
        argb = 0;
        return false;
      }

      override internal float[] GetDomain(int count) => Domain;
    }
  }
}
