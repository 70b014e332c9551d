namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Defines a action of the segment collection.
    /// </summary>
    internal interface ISegmentsAction
    {
        /// <summary>
        /// Runs one action against the collection, taking options and results through the context.
        /// </summary>
        void Execute(ISegments segments, OperationContext operationContext);
    }
}
