using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>What an image decoder reads from an image besides its data.</summary>
    internal interface IPdfImageResources
    {
        global::GrapeCity.Documents.Core.GroupKind GetColorSpace();

        PdfWrapperBase GetRes();

        PdfImage GetSoftMask();

        float[] GetMatte();

        int Width { get; }

        int Height { get; }

        int BitsPerComponent { get; }

        bool ImageMask { get; }

        float[] GetDecode();

        GrapeCity.Documents.Pdf.Spec.PdfStreamInfo GetImageStreamInfo();
    }
}
