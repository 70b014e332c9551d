/*
 * Gathers defaults and marker names for the syntax framework: default colors, a completion delay,
 * snippet and HTML text pieces, and the names that tag scopes and outline text. Apart from the two
 * const strings, these are public static fields, so any code can reassign them and every later
 * reader sees the new value.
 */
using System.Drawing;

namespace VelneNo.Syntax
{
    /// <summary>
    /// Constants used by Syntax framework.
    /// </summary>
    internal class SyntaxConsts
    {
        public SyntaxConsts()
        {}

        public static string DefaultLexSchemeVersion = "1.5";
        public const string DefaultAuthor = "Example Software, LLC.";
        public const string DefaultCopyright = "Copyright (c) 2004 - 2009 Example Software LLC.";
        /// <summary>
        /// Taken from SystemColors, so these defaults follow the system color scheme rather than
        /// fixed values.
        /// </summary>
        public static Color DefaultSymbolForeColor = SystemColors.WindowText;
        public static Color DefaultIndentsForeColor = SystemColors.ControlText;
        public static Color DefaultReswordForeColor = Color.Blue;
        public static Color DefaultNumbersForeColor = SystemColors.ControlText;
        public static Color DefaultCommentsForeColor = Color.Green;
        public static Color DefaultStringsForeColor = Color.Maroon;
        public static Color DefaultDirectivesForeColor = Color.Blue;
        public static Color DefaultXmlCommentsForeColor = Color.Gray;
        public static Color DefaultHtmlParamsForeColor = Color.Red;
        public static Color DefaultCodeSnippetForeColor = Color.Black;
        public static Color DefaultSyntaxErrorsForeColor = Color.Red;
        public static Color DefaultCodeSnippetBackColor = Color.FromArgb(180, 228, 180);
        public static Color DefaultTransparentColor = Color.Magenta;
        public static int DefaultCompletionDelay = 100;

        /// <summary>
        /// Marker names are matched against attribute names; SyntaxAttributes.PositionChanged, for
        /// one, tells Range.UpdatePos whether a name equals DefinitionScopeEnd.
        /// </summary>
        public static string OutlineText = "Outline_Text";
        public static string DeclarationScope = "Declaration_Scope";
        public static string DefinitionScope = "Definition_Scope";
        public static string DefinitionScopeEndExpected = "Definition_Scope_End_Expected";
        public static string DefinitionScopeEnd = "Definition_Scope_End";
        public static string BlockScope = "Block_Scope";
        public static string SuppressReparsingScope = "SuppressReparsing_Scope";
        /// <summary>
        /// Marks the caret location within snippet or template text.
        /// </summary>
        public static char DefaultCaretSymbol = '|';
        /// <summary>
        /// A carriage return followed by a line feed.
        /// </summary>
        public static string DefaultHtmlAutoIndentChars = "\r\n";
        /// <summary>
        /// Delimits snippet fields, while the separator below splits snippet paths.
        /// </summary>
        public static string DefaultSnippetDelimiter = "$";
        public static string DefaultSnippetPathSeparator = ">";
        /// <summary>
        /// HTML fragments for bold text and line breaks.
        /// </summary>
        public static string DefaultBoldTag = "<b>";
        public static string DefaultBoldEndTag = "</b>";
        public static string DefaultBrTag = "<br>";
        public static string SummaryDescription = "Summary";
    }
}
