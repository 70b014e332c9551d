using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a chart palette.
    /// </summary>
    public interface IPalette : IEnumerable<PaletteEntry>
    {
        /// <summary>
        /// Number of palette entries; valid indexes run from 0 to Count minus 1.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// PaletteEntry at the entry.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        PaletteEntry this[int index] { get; }
    }
}
