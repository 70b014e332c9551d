namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Set operation used when merging two regions.
    /// </summary>
    internal enum RegionCombineMode
    {
        Union,
        Intersect,
        Xor,
        Exclude
    }
}
