/*
 * Tokens an HTML lexer produces; values count up implicitly from 0, so inserting a member
 * renumbers all those after it.
 */
namespace VelneNo.Syntax
{
    /// <summary>
    /// HTML lexer tokens
    /// </summary>
    internal enum HtmlLexerToken
    {
        None,

        WhiteSpace,
        Body,

        OpenTag,
        CloseTag,
        OpenEndTag,
        CloseEndTag,

        Equal,

        TagName,
        ParamName,
        ParamValue,

        Comment
    }
}
