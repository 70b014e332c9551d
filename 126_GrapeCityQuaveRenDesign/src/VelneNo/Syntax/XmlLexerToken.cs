/*
 * Tokens for an XML lexer and node kinds for its syntax tree; both enums count up implicitly from
 * 0.
 */
using System.Xml;

namespace VelneNo.Syntax
{
    /// <summary>
    /// XML lexer tokens
    /// </summary>
    internal enum XmlLexerToken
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

        Comment,

        /// <summary>
        /// The members above match HtmlLexerToken in name and value; the members from here on have
        /// no HTML counterpart.
        /// </summary>
        Interr,
        CDATA,
        CDATABody
    }

    /// <summary>
    /// XML syntax node types
    /// </summary>
    internal enum XmlNodeType
    {
        None,
        XmlUnit,
        XmlOpenTag,
        XmlCloseTag,
        XmlParameter,
        XmlParameters,
        XmlBody,
        XmlComment
    }
}
