/*
 * Kinds of JSON container, with None as zero and so the default.
 */
namespace GrapeCity.Documents.Spread
{
    internal enum JsonContainerType
    {
        None = 0,
        Object = 1,
        Array = 2,
        Constructor = 3,
    }
}
