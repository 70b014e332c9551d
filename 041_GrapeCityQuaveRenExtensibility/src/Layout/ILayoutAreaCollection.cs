namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Collection of layout area objects.
    /// </summary>
    public interface ILayoutAreaCollection : IEnumerable<ILayoutArea>
    {
        /// <summary>
        /// Number of items in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get layout area by index.
        /// </summary>
        /// <param name="index">Layout area index.</param>
        /// <returns>Layout area.</returns>
        ILayoutArea this[int index] { get; }
    } //interface ILayoutAreaCollection
} //namespace
