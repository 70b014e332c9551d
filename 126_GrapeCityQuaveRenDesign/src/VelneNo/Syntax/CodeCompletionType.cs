/*
 * Kinds of code completion request; None is 0, the default value.
 */
namespace VelneNo.Syntax
{
    internal enum CodeCompletionType
    {
        None,

        CompleteWord,

        ListMembers,

        ParameterInfo,

        QuickInfo,

        CodeSnippets,

        SpecialListMembers,

        CompleteComment
    }
}
