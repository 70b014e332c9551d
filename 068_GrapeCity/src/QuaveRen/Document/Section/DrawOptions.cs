using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// The DrawOptions are not functional for <see cref="SimpleDocument"/> rendering.
    /// </summary>
    [Flags]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum DrawOptions
    {
        /// <summary>
        /// Draw nothing.
        /// </summary>
        None = 0,
        /// <summary>
        /// Draw page items.
        /// </summary>
        DrawPageItems = 1,
        /// <summary>
        /// Draw annotations.
        /// </summary>
        DrawAnno = 2,
        /// <summary>
        /// Draw everything.
        /// </summary>
        DrawAll = DrawPageItems | DrawAnno
    }
}
