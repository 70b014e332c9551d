namespace GrapeCity.Documents.OpenType
{
    internal static partial class OpenTypeTags
    {
        public abstract partial class LookupHeader
        {
            /// <summary>Reads the lookup's subtables: count offsets (16-bit, from data) start at offsets.</summary>
            protected abstract unsafe void ReadSubtables(byte* data, byte* offsets, int count);
        }
    }
}
