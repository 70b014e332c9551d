using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics
{
    /// <summary>An external object (image or form) that content streams paint with the Do operator.</summary>
    public interface IXObject : IPdfDict
    {
    }
}
