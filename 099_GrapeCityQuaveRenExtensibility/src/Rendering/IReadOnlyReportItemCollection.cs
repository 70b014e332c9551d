using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Interface IReadOnlyReportItemCollection
    /// </summary>
    public interface IReadOnlyReportItemCollection :
        System.Collections.ICollection
    {
            /// <summary>
        /// Gets the element of the Report at the specified key. This object can be, for example,
        /// a TextBox, a Line or a CodeModule.
        /// </summary>
        /// <param name="name">The key of the desired element.</param>
        /// <returns>The element that is associated with the specified key</returns>
        Components.IReportItem this[string name] { get; }

        /// <summary>
        /// Gets the element of the Report at the specified index. This object can be, for example,
        /// a TextBox, a Line or a CodeModule.
        /// </summary>
        /// <param name="index">The index of the desired element.</param>
        /// <returns>The element at the specified index.</returns>
        Components.IReportItem this[int index] { get; }
    }
}
