using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents DetailBand Collection.
    /// </summary>
    public interface IDetailBandCollection : IEnumerable<IBand>, ICollection
    {
        /// <summary>
        /// Gets band.
        /// </summary>
        IBand this[string name] { get; }
        /// <summary>
        /// Gets band.
        /// </summary>
        IBand this[int index] { get; }
    }
}
