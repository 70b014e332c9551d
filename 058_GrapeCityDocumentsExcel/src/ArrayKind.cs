using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Token Array Type
    /// </summary>
    internal enum ArrayKind
    {
        /// <summary>
        /// Single is zero, the default for a token that is not marked as an array.
        /// </summary>
        Single,
        WeakArray,
        StrongArray,
    }
}
