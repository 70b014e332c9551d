namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the scope of instancing to shorten the life of large objects and reduce the the number of objects on the heap.
    /// You can use the instancing as unit of performing bulk operations of various objects.
    /// </summary>
    internal enum AllocationKind
    {
        /// <summary> No instancing. </summary>
        None,
        /// <summary> Through instancing, uses the pooled objects. </summary>
        PoolAllocatedItems,
    }
}
