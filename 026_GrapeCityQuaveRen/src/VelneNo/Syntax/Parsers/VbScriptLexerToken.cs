using System;

namespace VelneNo.Syntax.Parsers
{
    /// <summary>
    /// The type of terminal token.
    /// </summary>
    internal enum VbScriptLexerToken
    {
        /// <summary>
        /// Reserved word 'Empty'.
        /// </summary>
        Empty,

        /// <summary>
        /// Reserved word 'False'.
        /// </summary>
        False,

        /// <summary>
        /// Reserved word 'Nothing'.
        /// </summary>
        Nothing,

        /// <summary>
        /// Reserved word 'Null'.
        /// </summary>
        Null,

        /// <summary>
        /// Reserved word 'True'.
        /// </summary>
        True,

        /// <summary>
        /// Reserved word 'Mod'.
        /// </summary>
        Mod,

        /// <summary>
        /// Reserved word 'Is'.
        /// </summary>
        Is,

        /// <summary>
        /// Reserved word 'Not'.
        /// </summary>
        Not,

        /// <summary>
        /// Reserved word 'And'.
        /// </summary>
        And,

        /// <summary>
        /// Reserved word 'Or'.
        /// </summary>
        Or,

        /// <summary>
        /// Reserved word 'Xor'.
        /// </summary>
        Xor,

        /// <summary>
        /// Reserved word 'Eqv'.
        /// </summary>
        Eqv,

        /// <summary>
        /// Reserved word 'Imp'.
        /// </summary>
        Imp,

        /// <summary>
        /// Reserved word 'Function'.
        /// </summary>
        Function,

        /// <summary>
        /// Reserved word 'Sub'.
        /// </summary>
        Sub,

        /// <summary>
        /// Reserved word 'Dim'.
        /// </summary>
        Dim,

        /// <summary>
        /// Reserved word 'Const'.
        /// </summary>
        Const,

        /// <summary>
        /// Reserved word 'ReDim'.
        /// </summary>
        ReDim,

        /// <summary>
        /// Reserved word 'Call'.
        /// </summary>
        Call,

        /// <summary>
        /// Reserved word 'Preserve'.
        /// </summary>
        Preserve,

        /// <summary>
        /// Reserved word 'Public'.
        /// </summary>
        Public,

        /// <summary>
        /// Reserved word 'Private'.
        /// </summary>
        Private,

        /// <summary>
        /// Reserved word 'Default'.
        /// </summary>
        Default,

        /// <summary>
        /// Reserved word 'Class'.
        /// </summary>
        Class,

        /// <summary>
        /// Reserved word 'Property'.
        /// </summary>
        Property,

        /// <summary>
        /// Reserved word 'New'.
        /// </summary>
        New,

        /// <summary>
        /// Reserved word 'Do'.
        /// </summary>
        Do,

        /// <summary>
        /// Reserved word 'Erase'.
        /// </summary>
        Erase,

        /// <summary>
        /// Reserved word 'Execute'.
        /// </summary>
        Execute,

        /// <summary>
        /// Reserved word 'ExecuteGlobal'.
        /// </summary>
        ExecuteGlobal,

        /// <summary>
        /// Reserved word 'Exit'.
        /// </summary>
        Exit,

        /// <summary>
        /// Reserved word 'For'.
        /// </summary>
        For,

        /// <summary>
        /// Reserved word 'If'.
        /// </summary>
        If,

        /// <summary>
        /// Reserved word 'On'.
        /// </summary>
        On,

        /// <summary>
        /// Reserved word 'Option'.
        /// </summary>
        Option,

        /// <summary>
        /// Reserved word 'Randomize'.
        /// </summary>
        Randomize,

        /// <summary>
        /// Reserved word 'Select'.
        /// </summary>
        Select,

        /// <summary>
        /// Reserved word 'Set'.
        /// </summary>
        Set,

        /// <summary>
        /// Reserved word 'Stop'.
        /// </summary>
        Stop,

        /// <summary>
        /// Reserved word 'While'.
        /// </summary>
        While,

        /// <summary>
        /// Reserved word 'With'.
        /// </summary>
        With,

        /// <summary>
        /// Reserved word 'Then'.
        /// </summary>
        Then,

        /// <summary>
        /// Reserved word 'Else'.
        /// </summary>
        Else,

        /// <summary>
        /// Reserved word 'ElseIf'.
        /// </summary>
        ElseIf,

        /// <summary>
        /// Reserved word 'Error'.
        /// </summary>
        Error,

        /// <summary>
        /// Reserved word 'Resume'.
        /// </summary>
        Resume,

        /// <summary>
        /// Reserved word 'Goto'.
        /// </summary>
        GoTo,

        /// <summary>
        /// Reserved word 'Get'.
        /// </summary>
        Get,

        /// <summary>
        /// Reserved word 'Let'.
        /// </summary>
        Let,

        /// <summary>
        /// Reserved word 'Next'.
        /// </summary>
        Next,

        /// <summary>
        /// Reserved word 'Case'.
        /// </summary>
        Case,

        /// <summary>
        /// Reserved word 'Wend'.
        /// </summary>
        Wend,

        /// <summary>
        /// Reserved word 'Loop'.
        /// </summary>
        Loop,

        /// <summary>
        /// Reserved word 'Until'.
        /// </summary>
        Until,

        /// <summary>
        /// Reserved word 'Each'.
        /// </summary>
        Each,

        /// <summary>
        /// Reserved word 'In'.
        /// </summary>
        In,

        /// <summary>
        /// Reserved word 'To'.
        /// </summary>
        To,

        /// <summary>
        /// Reserved word 'Step'.
        /// </summary>
        Step,

        /// <summary>
        /// Reserved word 'ByVal'.
        /// </summary>
        ByVal,

        /// <summary>
        /// Reserved word 'ByRef'.
        /// </summary>
        ByRef,

        /// <summary>
        /// Reserved word 'End'.
        /// </summary>
        End,

        /// <summary>
        /// Reserved word 'Boolean'.
        /// </summary>
        Boolean,

        /// <summary>
        /// Reserved word 'Byte'.
        /// </summary>
        Byte,

        /// <summary>
        /// Reserved word 'Char'.
        /// </summary>
        Char,

        /// <summary>
        /// Reserved word 'Date'.
        /// </summary>
        Date,

        /// <summary>
        /// Reserved word 'Decimal'.
        /// </summary>
        Decimal,

        /// <summary>
        /// Reserved word 'Double'.
        /// </summary>
        Double,

        /// <summary>
        /// Reserved word 'Float'.
        /// </summary>
        Float,

        /// <summary>
        /// Reserved word 'DateTime'.
        /// </summary>
        DateTime,

        /// <summary>
        /// Reserved word 'Integer'.
        /// </summary>
        Integer,

        /// <summary>
        /// Reserved word 'Long'.
        /// </summary>
        Long,

        /// <summary>
        /// Reserved word 'Object'.
        /// </summary>
        Object,

        /// <summary>
        /// Reserved word 'Short'.
        /// </summary>
        Short,

        /// <summary>
        /// Reserved word 'Single'.
        /// </summary>
        Single,

        /// <summary>
        /// Reserved word 'String'.
        /// </summary>
        String,

        /// <summary>
        /// Reserved word 'CBool'.
        /// </summary>
        CBool,

        /// <summary>
        /// Reserved word 'CByte'.
        /// </summary>
        CByte,

        /// <summary>
        /// Reserved word 'CChar'.
        /// </summary>
        CChar,

        /// <summary>
        /// Reserved word 'CDate'.
        /// </summary>
        CDate,

        /// <summary>
        /// Reserved word 'CDbl'.
        /// </summary>
        CDbl,

        /// <summary>
        /// Reserved word 'CDec'.
        /// </summary>
        CDec,

        /// <summary>
        /// Reserved word 'CInt'.
        /// </summary>
        CInt,

        /// <summary>
        /// Reserved word 'CLng'.
        /// </summary>
        CLng,

        /// <summary>
        /// Reserved word 'CObj'.
        /// </summary>
        CObj,

        /// <summary>
        /// Reserved word 'CShort'.
        /// </summary>
        CShort,

        /// <summary>
        /// Reserved word 'CSng'.
        /// </summary>
        CSng,

        /// <summary>
        /// Reserved word 'CStr'.
        /// </summary>
        CStr,

        /// <summary>
        /// Symbol '('.
        /// </summary>
        Open_parens,

        /// <summary>
        /// Symbol ')'.
        /// </summary>
        Close_parens,

        /// <summary>
        /// Symbol '.'.
        /// </summary>
        Dot,

        /// <summary>
        /// Symbol ','.
        /// </summary>
        Comma,

        /// <summary>
        /// Symbol ':'.
        /// </summary>
        Colon,

        /// <summary>
        /// Operator '+'.
        /// </summary>
        Plus,

        /// <summary>
        /// Operator '-'.
        /// </summary>
        Minus,

        /// <summary>
        /// Operator '&lt;&gt;'.
        /// </summary>
        Op_ne,

        /// <summary>
        /// Operator '&lt;='.
        /// </summary>
        Op_le,

        /// <summary>
        /// Operator '&lt;'.
        /// </summary>
        Op_lt,

        /// <summary>
        /// Operator '&gt;='.
        /// </summary>
        Op_ge,

        /// <summary>
        /// Operator '&gt;'.
        /// </summary>
        Op_gt,

        /// <summary>
        /// Operator '='.
        /// </summary>
        Assign,

        /// <summary>
        /// Operator "&amp;".
        /// </summary>
        Op_and,

        /// <summary>
        /// Operator '*'.
        /// </summary>
        Star,

        /// <summary>
        /// Operator '/'.
        /// </summary>
        Div,

        /// <summary>
        /// Operator '\'.
        /// </summary>
        IntDiv,

        /// <summary>
        /// Operator '^'.
        /// </summary>
        Exponent,

        /// <summary>
        /// Symbol '_'.
        /// </summary>
        LineContinuation,

        /// <summary>
        /// Literal of an integer.
        /// </summary>
        Integer_Literal,

        /// <summary>
        /// Literal of a float number.
        /// </summary>
        Float_Literal,

        /// <summary>
        /// Literal of a double number.
        /// </summary>
        Double_Literal,

        /// <summary>
        /// Literal of a date.
        /// </summary>
        Date_Literal,

        /// <summary>
        /// Literal of a char quoted by either single or double quote.
        /// </summary>
        Character_Literal,

        /// <summary>
        /// Literal of a string quoted by either single or double quote.
        /// </summary>
        String_Literal,

        /// <summary>
        /// Identifier.
        /// </summary>
        Identifier_Literal,

        /// <summary>
        /// Comment.
        /// </summary>
        Comment_Literal,

        /// <summary>
        /// XML inside brackets.
        /// </summary>
        Directive_Literal,

        /// <summary>
        /// Whitespace.
        /// </summary>
        Whitespace_Literal,
        #region Meta Entries
        /// <summary>
        /// The same rules apply here as in the other token enum. Values are positions, None is last
        /// and equals the count of real kinds, and zero is Empty rather than None. Names shared
        /// with VbLexerToken carry different numbers here: False is 1 in this enum but far later in
        /// the other. Convert between the two enums by name, never by casting the integer.
        /// </summary>
        None //Placeholder - not a classic ASP VBScript Token
        #endregion
    }
}
