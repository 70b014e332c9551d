using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Dictionary of metadata for entire report.
    /// </summary>
    public interface IMetadataDictionary : IMetadataDictionaryEntry, IEnumerable<IMetadataDictionaryEntry>
    {
        /// <summary>
        /// Add a mapping to report item.
        /// </summary>
        /// <param name="entry">Mapping entry.</param>
        void Add(IMetadataDictionaryEntry entry);

        /// <summary>
        /// Mapping by its id.
        /// </summary>
        /// <param name="id">Mapping item id.</param>
        /// <returns>Mapping entry.</returns>
        IMetadataDictionaryEntry this[string id] { get; }

        /// <summary>
        /// Gets nested area from point parameter.
        /// </summary>
        /// <param name="fromPoint">Defines from where point begins.</param>
        /// <returns>Checked area.</returns>
        IMetadataDictionaryEntry AreaFromPoint(PointFEx fromPoint);
    }
}
