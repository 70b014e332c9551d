/*
 * Marked-content stack entries: the empty base type only gives the stack a common element type,
 * and OptionalContentScope records an optional-content group and whether it is visible.
 */
namespace GrapeCity.Documents.OpenType
{
    internal class MarkedContentEntry2
    {
    }

    internal class OptionalContentScope : MarkedContentEntry2
    {
        public readonly GrapeCity.Documents.Pdf.Layers.OptionalContentIdentifier Identifier;
        public readonly bool IsVisible;
        public OptionalContentScope(GrapeCity.Documents.Pdf.Layers.OptionalContentIdentifier identifier, bool isVisible)
        {
            this.Identifier = identifier;
            this.IsVisible = isVisible;
        }
    }
}
