/*
 * Enumerations for completion data: kinds of XML documentation tag, kinds of snippet, member
 * attribute flags and parameter modifiers. They hold values only, with no logic.
 */
using System;

namespace VelneNo.Syntax.CodeCompletion
{
    internal enum XmlCommentType
    {
        /// <summary>
        /// Values are explicit, so each tag keeps its number if members are reordered; they run
        /// from 0 to 16 without gaps.
        /// </summary>
        C = 0,
        Para = 1,
        See = 2,
        Code = 3,
        Param = 4,
        Seealso = 5,
        Example = 6,
        Paramref = 7,
        Summary = 8,
        Exception = 9,
        Permission = 10,
        Name = 11,
        Value = 12,
        Include = 13,
        Remarks = 14,
        List = 15,
        Returns = 16,
    }

    internal enum SnippetType
    {
        None,
        SurroundsWith,
        Expansion,
        Refactoring
    }

    /// <summary>
    /// Flags lets values combine: CanRead | CanWrite is 0x003.
    /// </summary>
    [Flags]
    internal enum MemberAttribute
    {
        None = 0x000,
        CanRead = 0x001,
        CanWrite = 0x002,
        NoDescription = 0x004,
        NoIntellisense = 0x008,
    }

    internal enum ParameterModifer
    {
        None = 0x00,
        Optional = 0x01,
        In = 0x02,
        Out = 0x04,
        Retval = 0x8,
    }
}
