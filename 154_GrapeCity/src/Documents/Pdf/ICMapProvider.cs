/*
 * Supplies CMapTable objects by name to callers that need character maps.
 */
using GrapeCity.Documents.Pdf.Text.CMap;

namespace GrapeCity.Documents.Pdf
{
    public interface ICMapProvider
    {
        CMapTable GetCMap(string name);
    }
}
