namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner
{
    /// <summary>
    /// Used for SQL queries coloring (not necessary for parser).
    /// </summary>
    /// <remarks>
    /// These categories are mapped to colors and styles.
    /// </remarks>
    internal enum TokenCategory
    {
        /// <summary>Source code data.</summary>
        Content,
        /// <summary>Document outline such as tag delimiters in source code.</summary>
        Outline,
        /// <summary>Source code comment.</summary>
        Comment,
        /// <summary>Pre-processing directive.</summary>
        Directive,
        /// <summary>Error data, such as unrecognized text or invalid character escape.</summary>
        Error
    }

    /// <summary>Defines a color for the tokens which require specific coloring independent of their category. 
    /// The color setting has priority over the category.</summary>
    /// <remarks>Not all tokens would have a color value except for 'Text', which is used to continue the specific coloring 
    /// on the continuation lines. A scanner keeps scanning until the end of the token and sets the color to 'Text' to specify that 
    /// subsequent line should continue using the current color. So if a scanner begins scanning a multi-line string or a comment,
    /// it will continue creating tokens colored as comment/string on the subsequent lines until the end of the token. </remarks> 
    //note: there's a special VS token color - Identifier, and you can specify it for token
    internal enum TokenColor
    {
        /// <summary>Indicates that this token continues the previous color. </summary>
        Text,
        ///<summary>The color of reserved keywords. </summary>
        Keyword,
        ///<summary>The color of comments. </summary>
        Comment,
        ///<summary>The color of identifiers such as column and table names. </summary>
        Identifier,
        ///<summary> The color of string literals. </summary>
        String,
        /// <summary>The colors of numeric literals. </summary>
        Number
    }

    /// <summary>Flags indicating special token properties. </summary>
    internal enum TokenFlags
    {
        /// <summary>When this flag is set, the colorizer state machine continues the scanning on the next line. Used in strings or comments. </summary>
        IsIncomplete = 0x01,
    }

    //Used by the parser to trigger intellisense functions (such as member selection or parameter info) based on the token so that Intellisense can be triggered from within Irony code.
    [System.Flags]
    internal enum TokenTriggers
    {
        /// <summary>Default; no trigger.</summary>
        None = 0,

        //Trigger Member selection using the Intellisense (for c# i.e. after '.' operator)        
        MemberSelect = 0x01,

        //Flags
        //Trigger brace Matching using the Intellisense: currently (),[],{}
        MatchBraces = 0x02, 

        //Trigger Method overload selection (Ctl-Shift-Space in .Net languages).

        //Start of ParameterParsing
        ParameterStart = 0x10,
        //Next param
        ParameterNext = 0x20,
        //End
        ParameterEnd = 0x40, 
        // Use this to trigger Parameter switching
        Parameter = 0x80,

        /// <summary>All methods tips flags (for validation).</summary>
        MethodTip = Parameter | ParameterStart | ParameterNext | ParameterEnd,
        
    }

    /// <summary>A general major category for tokens. </summary>
    /// <remarks> Description process is split into two phases - 
    /// 1) Scanning - here we produce sequence of tokens, and 2) Parsing -here we produce the parse tree or abstract syntax tree (AST). 
    /// The parsing phase includes parser, which produces a parse tree, and an optional (for some languages) semantic phase when AST is produced 
    /// from the parse tree. In our model we merge the dynamic natures of scanning and parsing and allow interleaving the invocations of parser
    /// and scanner, with parser driving the process. On each reduce (or for many states, on a shift action)
    /// the parser calls scanner to continue scanning the text, because new tokens may be expected in the new parser state  and the scanner is state-dependent 
    /// (by using the current parser state value). This interleaving allows full cooperation between the parser and the scanner. The scanner can be under some conditions
    /// provide nested tokens, and change them on the fly. It can also be directed by the parser to switch to different "mode" in which it recognizes a different
    /// set of tokens and applies different set of scanning rules. In input stream (source file or a text buffer) we also provide generic, language-independent
    /// support for specifying outline and specific color for sections of text. </remarks>
    /// <example> In fact, even in the parsing phase we see stratification of processing into three levels. At the low level we have the driving parser 
    /// that analyze streams of tokens in ShiftXXX methods and progresses the recognition process through LALR grammar states. The module is driven by LALR-states automaton
    /// and has no knowledge of grammar structure. On the intermediate level, there are many thousands (10s of thousands for complex languages) of so called
    ///  Grammar states. Each state corresponds to multiple LALR states of the LALR automaton; the actual number depends of the way we cluster nested configurations
    /// into grammar states. The key dynamic feature of Irony is that we have full cooperation between the lowest level - driving parser - and the scanner.
    /// This cooperation allows sending the parser-identified context back to the scanner, which allows the scanner to change its mode and provide tokens that better match
    /// the expected symbols in the parser's token about the context it experienced (see Gplex documentation for info).
    /// It is an innovation that Irony is the first top-level parsing
    /// tool supporting this cooperation. While for Mixed-Code (embedded code) grammars this cooperation is inevitable, we also use the same feature in other languages
    /// to allow the scanner to compute (interpret) a literal value for a number or string and provide the structured value in the token.
    /// On this intermediate level we also combine syntax specification into operator precedence notion - so the grammar developer sees the  higher level and is not
    /// lost in the forest of hundreds grammar states, but still has power and control over the grammar productions as it would be in the YACC environment.
    /// The highest third level is where the AST tree is actually computed on the fly during parsing.  At this level the parser calls the AstBuilder which uses 
    /// the parser trace (node stack) to process the conversion of the parse tree into AST tree.  In a grammar, we have a capability to specify an abstract node type
    /// allowing creation of specialized node types for different grammar terms. In grammar you specify the AST "factory" methods only for the terms
    /// that need to produce specialized AST nodes; all other terms are handled by default (generic) algorithm, which tries to make AST as compact as possible, eliminating 
    /// empty and single child branches.
    /// </example>
    internal enum TokenType
    {
        /// <summary>A token category used by scanner for all content it doesn't recognize in the input stream. </summary>
        Unknown, //suppose this is the default for token

        /// <summary>Content text in input. </summary>
        Text,

        /// <summary>A token that represents a SQL keyword. </summary>
        Keyword,

        /// <summary>A token that represents an identifier in SQL, such as a column or table name. </summary>
        Identifier,

        /// <summary>A token that represents a literal value embedded in the query, such as a literal value, string, date or binary value.</summary>
        String,

        ///<summary> A numeric value or identifier. </summary>
        Literal,

        /// <summary> A token that represents an operator such as a '+' or a built in function name; scanner may also return parenthesis as operators.</summary>
        Operator,

        /// <summary>A SQL [allowed] delimiter: comma(s), semicolons, parenthesis or brackets</summary>
        Delimiter, //same as operator, but used as default category in token descr. by scanner for parsing.         

        /// <summary>A whitespace character or block of characters.</summary>
        WhiteSpace,

        /// <summary>Single-line comment (e.g. after // in C# or after -- in SQL).</summary>
        LineComment,

        /// <summary>Multi-line comment (/* ... */)</summary>
        Comment
    }
}
