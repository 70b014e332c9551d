/*
 * Stands for a color space with no color model here, holding only its source PDF object, which can
 * be read and replaced. It produces no default value, reads no value from operands, reports zero
 * components and an operand count of -1, so callers get null where a color value is asked for.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
  using GrapeCity.Documents.Pdf;
  using GrapeCity.Documents.Pdf.Spec;
  using GrapeCity.Documents.Pdf.Wrappers;
  using System.Collections.Generic;
  using Pdf = GrapeCity.Documents.Pdf.Spec;

  internal class UnknownColorSpace : ColorSpace2
  {
    IPdfObject source;

    public UnknownColorSpace(IPdfObject source)
    {
      this.source = source;
    }

    override internal ColorValue CreateDefaultValue() => null;

    override internal ColorValue ReadColorValue(IList<Pdf.IPdfObject> operands, int offset, ResourceContext context) => null;
    override internal int ComponentCount => 0;
    override internal int OperandCount => -1;

    override public IPdfObject PdfObject
    {
      get => this.source;
      internal set => this.source = value;
    }

    /// <summary>
    /// The new instance starts without a source object.
    /// </summary>
    private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data) => new UnknownColorSpace(null);

    override public string ToString() => "ColorSpace: Unknown";
  }
}
