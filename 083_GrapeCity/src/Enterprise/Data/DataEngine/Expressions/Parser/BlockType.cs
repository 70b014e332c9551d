/*
 * Kinds of code block the parser can be inside, with None for no open block, covering loops,
 * conditionals, members and type declarations.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    internal enum BlockType
    {
        None,

        Do,
        For,
        While,
        Select,
        If,
        Try,
        SyncLock,
        With,
        Sub,
        Function,
        Get,
        Set,
        Property,
        Class,
        Structure,
        Module,
        Interface,
        Enum,
        Namespace,
    }
}
