/*
 * Set operations for merging two regions: union, intersect, xor and exclude.
 */
namespace GrapeCity.Documents.Imaging
{
    public enum RegionCombineMode
    {
        Union,
        Intersect,
        Xor,
        Exclude
    }
}
