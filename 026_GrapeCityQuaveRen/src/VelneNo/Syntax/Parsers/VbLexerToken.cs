using System;

namespace VelneNo.Syntax.Parsers
{
    /// <summary>
    /// The type of terminal token.
    /// </summary>
    internal enum VbLexerToken
    {
        /// <summary>
        /// Reserved word 'AddHandler'.
        /// </summary>
        AddHandler,

        /// <summary>
        /// Reserved word 'AddressOf'.
        /// </summary>
        AddressOf,

        /// <summary>
        /// Reserved word 'Alias'.
        /// </summary>
        Alias,

        /// <summary>
        /// Reserved word 'And'.
        /// </summary>
        And,

        /// <summary>
        /// Reserved word 'AndAlso'.
        /// </summary>
        AndAlso,

        /// <summary>
        /// Reserved word 'Ansi'.
        /// </summary>
        Ansi,

        /// <summary>
        /// Reserved word 'As'.
        /// </summary>
        As,

        /// <summary>
        /// Reserved word 'Assembly'.
        /// </summary>
        Assembly,

        /// <summary>
        /// Reserved word 'Auto'.
        /// </summary>
        Auto,

        /// <summary>
        /// Reserved word 'Boolean'.
        /// </summary>
        Boolean,

        /// <summary>
        /// Reserved word 'ByRef'.
        /// </summary>
        ByRef,

        /// <summary>
        /// Reserved word 'Byte'.
        /// </summary>
        Byte,

        /// <summary>
        /// Reserved word 'ByVal'.
        /// </summary>
        ByVal,

        /// <summary>
        /// Reserved word 'Call'.
        /// </summary>
        Call,

        /// <summary>
        /// Reserved word 'Case'.
        /// </summary>
        Case,

        /// <summary>
        /// Reserved word 'Catch'.
        /// </summary>
        Catch,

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
        /// Reserved word 'Char'.
        /// </summary>
        Char,

        /// <summary>
        /// Reserved word 'CInt'.
        /// </summary>
        CInt,

        /// <summary>
        /// Reserved word 'Class'.
        /// </summary>
        Class,

        /// <summary>
        /// Reserved word 'CLng'.
        /// </summary>
        CLng,

        /// <summary>
        /// Reserved word 'CObj'.
        /// </summary>
        CObj,

        /// <summary>
        /// Reserved word 'Const'.
        /// </summary>
        Const,

        /// <summary>
        /// Reserved word 'Continue'.
        /// </summary>
        Continue,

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
        /// Reserved word 'CType'.
        /// </summary>
        CType,

        /// <summary>
        /// Reserved word 'Date'.
        /// </summary>
        Date,

        /// <summary>
        /// Reserved word 'Decimal'.
        /// </summary>
        Decimal,

        /// <summary>
        /// Reserved word 'Declare'.
        /// </summary>
        Declare,

        /// <summary>
        /// Reserved word 'Default'.
        /// </summary>
        Default,

        /// <summary>
        /// Reserved word 'Delegate'.
        /// </summary>
        Delegate,

        /// <summary>
        /// Reserved word 'Dim'.
        /// </summary>
        Dim,

        /// <summary>
        /// Reserved word 'DirectCast'.
        /// </summary>
        DirectCast,

        /// <summary>
        /// Reserved word 'Do'.
        /// </summary>
        Do,

        /// <summary>
        /// Reserved word 'Double'.
        /// </summary>
        Double,

        /// <summary>
        /// Reserved word 'Each'.
        /// </summary>
        Each,

        /// <summary>
        /// Reserved word 'Else'.
        /// </summary>
        Else,

        /// <summary>
        /// Reserved word 'ElseIf'.
        /// </summary>
        ElseIf,

        /// <summary>
        /// Reserved word 'End'.
        /// </summary>
        End,

        /// <summary>
        /// Reserved word 'EndIf'.
        /// </summary>
        EndIf,

        /// <summary>
        /// Reserved word 'Enum'.
        /// </summary>
        Enum,

        /// <summary>
        /// Reserved word 'Erase'.
        /// </summary>
        Erase,

        /// <summary>
        /// Reserved word 'Error'.
        /// </summary>
        Error,

        /// <summary>
        /// Reserved word 'Event'.
        /// </summary>
        Event,

        /// <summary>
        /// Reserved word 'Exit'.
        /// </summary>
        Exit,

        /// <summary>
        /// Reserved word 'False'.
        /// </summary>
        False,

        /// <summary>
        /// Reserved word 'Finally'.
        /// </summary>
        Finally,

        /// <summary>
        /// Reserved word 'For'.
        /// </summary>
        For,

        /// <summary>
        /// Reserved word 'Friend'.
        /// </summary>
        Friend,

        /// <summary>
        /// Reserved word 'Function'.
        /// </summary>
        Function,

        /// <summary>
        /// Reserved word 'Get'.
        /// </summary>
        Get,

        /// <summary>
        /// Reserved word 'GetType'.
        /// </summary>
        GetType,

        /// <summary>
        /// Reserved word 'GoSub'.
        /// </summary>
        GoSub,

        /// <summary>
        /// Reserved word 'GoTo'.
        /// </summary>
        GoTo,

        /// <summary>
        /// Reserved word 'Handles'.
        /// </summary>
        Handles,

        /// <summary>
        /// Reserved word 'If'.
        /// </summary>
        If,

        /// <summary>
        /// Reserved word 'Implements'.
        /// </summary>
        Implements,

        /// <summary>
        /// Reserved word 'Imports'.
        /// </summary>
        Imports,

        /// <summary>
        /// Reserved word 'In'.
        /// </summary>
        In,

        /// <summary>
        /// Reserved word 'Inherits'.
        /// </summary>
        Inherits,

        /// <summary>
        /// Reserved word 'Integer'.
        /// </summary>
        Integer,

        /// <summary>
        /// Reserved word 'Interface'.
        /// </summary>
        Interface,

        /// <summary>
        /// Reserved word 'Is'.
        /// </summary>
        Is,

        /// <summary>
        /// Symbol 'IsNot'.
        /// </summary>
        IsNot,

        /// <summary>
        /// Reserved word 'IsFalse'.
        /// </summary>
        IsFalse,

        /// <summary>
        /// Reserved word 'IsTrue'.
        /// </summary>
        IsTrue,

        /// <summary>
        /// Reserved word 'Let'.
        /// </summary>
        Let,

        /// <summary>
        /// Reserved word 'Lib'.
        /// </summary>
        Lib,

        /// <summary>
        /// Reserved word 'Like'.
        /// </summary>
        Like,

        /// <summary>
        /// Reserved word 'Long'.
        /// </summary>
        Long,

        /// <summary>
        /// Reserved word 'Loop'.
        /// </summary>
        Loop,

        /// <summary>
        /// Reserved word 'Me'.
        /// </summary>
        Me,

        /// <summary>
        /// Reserved word 'Mid'.
        /// </summary>
        Mid,

        /// <summary>
        /// Reserved word 'Mod'.
        /// </summary>
        Mod,

        /// <summary>
        /// Reserved word 'Module'.
        /// </summary>
        Module,

        /// <summary>
        /// Reserved word 'MustInherit'.
        /// </summary>
        MustInherit,

        /// <summary>
        /// Reserved word 'MustOverride'.
        /// </summary>
        MustOverride,

        /// <summary>
        /// Reserved word 'MyBase'.
        /// </summary>
        MyBase,

        /// <summary>
        /// Reserved word 'MyClass'.
        /// </summary>
        MyClass,

        /// <summary>
        /// Reserved word 'Namespace'.
        /// </summary>
        Namespace,

        /// <summary>
        /// Reserved word 'New'.
        /// </summary>
        New,

        /// <summary>
        /// Reserved word 'Next'.
        /// </summary>
        Next,

        /// <summary>
        /// Reserved word 'Not'.
        /// </summary>
        Not,

        /// <summary>
        /// Reserved word 'Nothing'.
        /// </summary>
        Nothing,

        /// <summary>
        /// Reserved word 'NotInheritable'.
        /// </summary>
        NotInheritable,

        /// <summary>
        /// Reserved word 'NotOverridable'.
        /// </summary>
        NotOverridable,

        /// <summary>
        /// Reserved word 'Object'.
        /// </summary>
        Object,

        /// <summary>
        /// Reserved word 'Of'.
        /// </summary>
        Of,

        /// <summary>
        /// Reserved word 'On'.
        /// </summary>
        On,

        /// <summary>
        /// Reserved word 'Operator'.
        /// </summary>
        Operator,

        /// <summary>
        /// Reserved word 'Option'.
        /// </summary>
        Option,

        /// <summary>
        /// Reserved word 'Optional'.
        /// </summary>
        Optional,

        /// <summary>
        /// Reserved word 'Or'.
        /// </summary>
        Or,

        /// <summary>
        /// Reserved word 'OrElse'.
        /// </summary>
        OrElse,

        /// <summary>
        /// Reserved word 'Overloads'.
        /// </summary>
        Overloads,

        /// <summary>
        /// Reserved word 'Overridable'.
        /// </summary>
        Overridable,

        /// <summary>
        /// Reserved word 'Overrides'.
        /// </summary>
        Overrides,

        /// <summary>
        /// Reserved word 'ParamArray'.
        /// </summary>
        ParamArray,

        /// <summary>
        /// Reserved word 'Partial'.
        /// </summary>
        Partial,

        /// <summary>
        /// Reserved word 'Preserve'.
        /// </summary>
        Preserve,

        /// <summary>
        /// Reserved word 'Private'.
        /// </summary>
        Private,

        /// <summary>
        /// Reserved word 'Property'.
        /// </summary>
        Property,

        /// <summary>
        /// Reserved word 'Protected'.
        /// </summary>
        Protected,

        /// <summary>
        /// Reserved word 'Public'.
        /// </summary>
        Public,

        /// <summary>
        /// Reserved word 'RaiseEvent'.
        /// </summary>
        RaiseEvent,

        /// <summary>
        /// Reserved word 'ReadOnly'.
        /// </summary>
        ReadOnly,

        /// <summary>
        /// Reserved word 'ReDim'.
        /// </summary>
        ReDim,

        /// <summary>
        /// Reserved word 'Region'.
        /// </summary>
        Region,

        /// <summary>
        /// Reserved word 'Rem'.
        /// </summary>
        REM,

        /// <summary>
        /// Reserved word 'RemoveHandler'.
        /// </summary>
        RemoveHandler,

        /// <summary>
        /// Reserved word 'Resume'.
        /// </summary>
        Resume,

        /// <summary>
        /// Reserved word 'Return'.
        /// </summary>
        Return,

        /// <summary>
        /// Reserved word 'Select'.
        /// </summary>
        Select,

        /// <summary>
        /// Reserved word 'Set'.
        /// </summary>
        Set,

        /// <summary>
        /// Reserved word 'Shadows'.
        /// </summary>
        Shadows,

        /// <summary>
        /// Reserved word 'Shared'.
        /// </summary>
        Shared,

        /// <summary>
        /// Reserved word 'Short'.
        /// </summary>
        Short,

        /// <summary>
        /// Reserved word 'Single'.
        /// </summary>
        Single,

        /// <summary>
        /// Reserved word 'Static'.
        /// </summary>
        Static,

        /// <summary>
        /// Reserved word 'Step'.
        /// </summary>
        Step,

        /// <summary>
        /// Reserved word 'Stop'.
        /// </summary>
        Stop,

        /// <summary>
        /// Reserved word 'String'.
        /// </summary>
        String,

        /// <summary>
        /// Reserved word 'Structure'.
        /// </summary>
        Structure,

        /// <summary>
        /// Reserved word 'Sub'.
        /// </summary>
        Sub,

        /// <summary>
        /// Reserved word 'SyncLock'.
        /// </summary>
        SyncLock,

        /// <summary>
        /// Reserved word 'Then'.
        /// </summary>
        Then,

        /// <summary>
        /// Reserved word 'Throw'.
        /// </summary>
        Throw,

        /// <summary>
        /// Reserved word 'To'.
        /// </summary>
        To,

        /// <summary>
        /// Reserved word 'True'.
        /// </summary>
        True,

        /// <summary>
        /// Reserved word 'Try'.
        /// </summary>
        Try,

        /// <summary>
        /// Reserved word 'TryCast'.
        /// </summary>
        TryCast,

        /// <summary>
        /// Reserved word 'TypeOf'.
        /// </summary>
        TypeOf,

        /// <summary>
        /// Reserved word 'Unicode'.
        /// </summary>
        Unicode,

        /// <summary>
        /// Reserved word 'Until'.
        /// </summary>
        Until,

        /// <summary>
        /// Reserved word 'Using'.
        /// </summary>
        Using,

        /// <summary>
        /// Reserved word 'Variant'.
        /// </summary>
        Variant,

        /// <summary>
        /// Reserved word 'Wend'.
        /// </summary>
        Wend,

        /// <summary>
        /// Reserved word 'When'.
        /// </summary>
        When,

        /// <summary>
        /// Reserved word 'While'.
        /// </summary>
        While,

        /// <summary>
        /// Reserved word 'With'.
        /// </summary>
        With,

        /// <summary>
        /// Reserved word 'WithEvents'.
        /// </summary>
        WithEvents,

        /// <summary>
        /// Reserved word 'WriteOnly'.
        /// </summary>
        WriteOnly,

        /// <summary>
        /// Reserved word 'Xor'.
        /// </summary>
        Xor,

        /// <summary>
        /// Symbol '{'.
        /// </summary>
        Open_brace,

        /// <summary>
        /// Symbol '}'.
        /// </summary>
        Close_brace,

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
        /// Symbol ';'.
        /// </summary>
        Semicolon,

        /// <summary>
        /// Symbol ':'.
        /// </summary>
        Colon,

        /// <summary>
        /// Symbol '#'.
        /// </summary>
        Pound,

        /// <summary>
        /// Symbol '_'.
        /// </summary>
        LineContinuation,

        /// <summary>
        /// Operator '+'.
        /// </summary>
        Plus,

        /// <summary>
        /// Operator '-'.
        /// </summary>
        Minus,

        /// <summary>
        /// Symbol '!'.
        /// </summary>
        Bang,

        /// <summary>
        /// Operator '='.
        /// </summary>
        Assign,

        /// <summary>
        /// Operator '&lt;'.
        /// </summary>
        Op_lt,

        /// <summary>
        /// Operator '&gt;'.
        /// </summary>
        Op_gt,

        /// <summary>
        /// Symbol '%'.
        /// </summary>
        Op_integer,

        /// <summary>
        /// Symbol '&amp;'.
        /// </summary>
        Op_long,

        /// <summary>
        /// Symbol '@'.
        /// </summary>
        Op_decimal,

        /// <summary>
        /// Operator '!'.
        /// </summary>
        Op_single,

        /// <summary>
        /// Operator '#'.
        /// </summary>
        Op_double,

        /// <summary>
        /// Operator '$'.
        /// </summary>
        Op_string,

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
        Carret,

        /// <summary>
        /// Operator '&lt;&lt;'.
        /// </summary>
        Op_shift_left,

        /// <summary>
        /// Operator '&gt;&gt;'.
        /// </summary>
        Op_shift_right,

        /// <summary>
        /// Operator '&lt;='.
        /// </summary>
        Op_le,

        /// <summary>
        /// Operator '&gt;='.
        /// </summary>
        Op_ge,

        /// <summary>
        /// Operator '&lt;&gt;'.
        /// </summary>
        Op_ne,

        /// <summary>
        /// Operator '*='.
        /// </summary>
        Op_mult_assign,

        /// <summary>
        /// Operator '/='.
        /// </summary>
        Op_div_assign,

        /// <summary>
        /// Operator '\='.
        /// </summary>
        Op_intdiv_assign,

        /// <summary>
        /// Operator '+='.
        /// </summary>
        Op_add_assign,

        /// <summary>
        /// Operator '-='.
        /// </summary>
        Op_sub_assign,

        /// <summary>
        /// Operator '&lt;&lt;='.
        /// </summary>
        Op_shift_left_assign,

        /// <summary>
        /// Operator '&gt;&gt;='.
        /// </summary>
        Op_shift_right_assign,

        /// <summary>
        /// Operator '^='.
        /// </summary>
        Op_exp_assign,

        /// <summary>
        /// Operator '&amp;='.
        /// </summary>
        String_and_assign,

        /// <summary>
        /// Whitespace.
        /// </summary>
        Whitespace_Literal,

        /// <summary>
        /// Identifier.
        /// </summary>
        Identifier_Literal,

        /// <summary>
        /// Literal of an integer.
        /// </summary>
        Integer_Literal,

        /// <summary>
        /// Literal of a 16-bit integer.
        /// </summary>
        Short_Literal,

        /// <summary>
        /// Literal of a 64-bit integer.
        /// </summary>
        Long_Literal,

        /// <summary>
        /// Literal of a float number.
        /// </summary>
        Float_Literal,

        /// <summary>
        /// Literal of a double number.
        /// </summary>
        Double_Literal,

        /// <summary>
        /// Literal of a decimal number.
        /// </summary>
        Decimal_Literal,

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
        /// Comment.
        /// </summary>
        Comment_Literal,

        /// <summary>
        /// XML comment.
        /// </summary>
        XmlComment_Literal,

        /// <summary>
        /// XML comment inside brackets.
        /// </summary>
        XmlInnerComment_Literal,

        /// <summary>
        /// XML inside brackets.
        /// </summary>
        Directive_Literal,
        #region Meta Tokens
        /// <summary>
        /// None is the last member, so its number equals the count of real token kinds before it,
        /// and it must stay last for that to hold. No member sets a value, so each member's number
        /// is its position. Inserting, removing or reordering a member renumbers every later token,
        /// which changes anything that stores or compares the raw numbers. The enum's default value
        /// is zero, which is AddHandler, not None. A field that is never assigned therefore reads
        /// as a reserved word, so None has to be assigned explicitly.
        /// </summary>
        None //Placeholder - not a VB.net Token
        #endregion
    }
}
