using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Parse result type
    /// </summary>
    internal enum ParsedValueKind
    {
        /// <summary>
        /// Uninitialized state (all members are assigned zero)
        /// </summary>
        Uninitialized,

        /// <summary>
        /// unknown token found.
        /// </summary>
        Unknown,

        /// <summary>
        /// days only time span
        /// </summary>
        TimeSpan,

        /// <summary>
        /// DateTime
        /// </summary>
        DateTime,

        /// <summary>
        /// number
        /// </summary>
        Double
    }
}
