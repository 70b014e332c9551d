/*
 * Bit flags classifying criteria values by kind.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum CriteriaTypeFlags
    {
        None = 0x00,
        Empty = 0x01,
        Number = 0x02,
        EmptyText = 0x04,
        NonEmptyText = 0x08,
        /// <summary>
        /// Text is 0x0C, which is EmptyText | NonEmptyText; All is 0x7F, which sets every bit from
        /// Empty through UserDefined.
        /// </summary>
        Text = 0x0C,
        Logical = 0x10,
        Error = 0x20,
        UserDefined = 0x40,
        All = 0x7F
    }
}
