using System;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Enumerates the modes available for custom annotation drawing in export.
    /// </summary>
    [Flags]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum DrawOptions
    {
        /// <summary>
        /// Neither page nor free-standing annotations are drawn.
        /// </summary>
        None = 0,

        /// <summary>
        /// Only page annotations are drawn.
        /// </summary>
        DrawPageItems = 1,

        /// <summary>
        /// Only free-standing annotations are drawn.
        /// </summary>
        DrawAnno = 2,

        /// <summary>
        /// All annotations (page and free-standing) are drawn.
        /// </summary>
        DrawAll = DrawPageItems | DrawAnno
    }
}
