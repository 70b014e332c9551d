using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Flags that denote report item layout direction.
    /// </summary>
    [Flags]
    public enum LayoutDirection : byte
    {
        /// <summary>
        /// Layout direction is not defined.
        /// </summary>
        None = 0,
        /// <summary>
        /// Layout direction is horizontal.
        /// </summary>
        Horizontal = 0x01,
        /// <summary>
        /// Layout direction is vertical.
        /// </summary>
        Vertical = 0x02,
        /// <summary>
        /// Layout can split in both directions.
        /// </summary>
        Both = Horizontal | Vertical
    }
}
