/*
 * Extends the image and visual operator contracts with PDF-side state: page resources, a settable
 * image name and image object, a read-only graphics state, and a query for the image's
 * quadrilateral bounds on the page.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Concurrent;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
    internal interface IPdfImageOperator : IImageOperator, IVisualOperator
    {
        PageResources Resources { get; }

        PdfName ImageName { get; set; }

        PdfImageObjectBase ImageObject { get; set; }

        ContentStreamRenderer.GraphicsState Options { get; }

        /// <summary>The quadrilateral the image covers on the page.</summary>
        void GetBoundsEx(out GrapeCity.Documents.Common.Quadrilateral bounds);
    }
}
