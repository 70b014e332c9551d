/*
 * Lists the four kinds an edge can be classified as in geometry operations.
 */
namespace TelveVan.Geometry
{
    internal enum EdgeType
    {
        NORMAL,
        NON_CONTRIBUTING,
        SAME_TRANSITION,
        DIFFERENT_TRANSITION
    }
}
