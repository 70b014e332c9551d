using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal abstract partial class ContentStreamRenderer
    {
        /// <summary>Colour spaces read pattern colours against the renderer's pattern resources.</summary>
        ColorSpaceResource global::GrapeCity.Documents.Core.ResourceContext.fs(PdfName name) => FindPatternResource(name);
    }
}
