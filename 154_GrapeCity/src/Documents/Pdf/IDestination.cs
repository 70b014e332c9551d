/*
 * A PDF destination exposing its page and page index, either of which may be null.
 */
#nullable enable

using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf
{
    public interface IDestination : IPdfObject
    {
        Page? Page { get; }
        int? PageIndex { get; }
    }
}
