using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace VelneNo.Syntax.Lexer
{
    /// <summary>Lexical token types enumeration.</summary>
    internal enum LexToken
    {
        /// <summary>Lexical token type <see cref="Lexer.LexToken.Identifier"/> specify the identifier's or symbolic name's or data label.</summary>
        Identifier,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Number"/> specify the numeric constant.</summary>
        Number,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Resword"/> specify the reserved word in the programming language.</summary>
        Resword,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Comment"/> specify the comment.</summary>
        Comment,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.XmlComment"/> specify the xml comment.</summary>
        XmlComment,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Symbol"/> specify the any symbol in the programming language.</summary>
        Symbol,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Whitespace"/> specify the whitespace character set.</summary>
        Whitespace,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.String"/> specify the string constants.</summary>
        String,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Directive"/> specify the pre-processor directives.</summary>
        Directive,

        /// <summary>Lexical token type <see cref="Lexer.LexToken.Include"/> specify the pre-processor directives.</summary>
        Include,
    }

    /// <summary>Specifies the external functionality.</summary>
    internal interface ILexStates
        : System.Collections.Generic.IList<LexState>
    {
        /// <summary>Add the new lexical state.</summary>
        /// <returns>New the lexical state.</returns>
        LexState AddLexState();

        /// <summary>Insert the new lexical state.</summary>
        /// <param name="index">Index of collection.</param>
        /// <returns>New the lexical state.</returns>
        LexState InsertLexState(int index);

        /// <summary>Find the lexical state.</summary>
        /// <param name="name">Name of lexical state.</param>
        /// <returns>Reference to the lexical state if found.</returns>
        LexState FindLexState(string name);
    }

    /// <summary>Specifies the external functionality.</summary>
    internal interface ILexStyles
        : System.Collections.Generic.IList<LexStyle>
    {
        /// <summary>Add the new lexical style.</summary>
        /// <returns>New lexical style.</returns>
        LexStyle AddLexStyle();

        /// <summary>Insert the new lexical style.</summary>
        /// <param name="index">Index of collection.</param>
        /// <returns>New the lexical style.</returns>
        LexStyle InsertLexStyle(int index);

        /// <summary>Find the lexical style.</summary>
        /// <param name="name">Name of lexical style.</param>
        /// <returns>Reference to the lexical style if found.</returns>
        LexStyle FindLexStyle(string name);
    }
}
