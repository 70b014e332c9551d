/*
 * Kinds of Visual Basic block, from loops and conditionals to member, type and namespace
 * declarations; None marks no block.
 */
namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees {
    internal enum BlockType {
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
