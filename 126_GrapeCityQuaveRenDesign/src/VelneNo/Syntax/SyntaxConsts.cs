/*
 * Shared defaults for the syntax layer. They cover the lexer scheme version, colors for each kind
 * of token, snippet colors and the completion delay. They also include scope and outline key
 * strings, snippet delimiters, the caret symbol and a few HTML tags.
 */
using System.Drawing;

namespace VelneNo.Syntax
{
	internal class SyntaxConsts
	{
		public static string DefaultLexSchemeVersion = "1.5";

		#region Default colors & fonts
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
		/// <summary>
		/// The snippet background is given as explicit RGB components rather than a named or system
		/// color.
		/// </summary>
		public static Color DefaultCodeSnippetBackColor = Color.FromArgb(180, 228, 180);

		public static Color DefaultTransparentColor = Color.Magenta;

        public static int DefaultCompletionDelay = 100;
        #endregion

        #region Internal consts
		public const string DefaultAuthor = "Sample Vendor, LLC.";
		public const string DefaultCopyright = "Copyright (c) 2004 - 2009 Sample Vendor LLC.";

		public static string OutlineText = "Outline_Text";
		public static string DeclarationScope = "Declaration_Scope";
		public static string DefinitionScope = "Definition_Scope";
		public static string DefinitionScopeEndExpected = "Definition_Scope_End_Expected";
		public static string DefinitionScopeEnd = "Definition_Scope_End";
		public static string BlockScope = "Block_Scope";
		public static string SuppressReparsingScope = "SuppressReparsing_Scope";

		public static char DefaultCaretSymbol = '|';
		/// <summary>
		/// HTML auto-indent characters are a carriage return followed by a line feed.
		/// </summary>
		public static string DefaultHtmlAutoIndentChars = "\r\n";
		public static string DefaultSnippetDelimiter = "$";
		public static string DefaultSnippetPathSeparator = ">";
		/// <summary>
		/// The markup is lowercase HTML, and only the bold, bold-end and break tags are defined
		/// here.
		/// </summary>
		public static string DefaultBoldTag = "<b>";
		public static string DefaultBoldEndTag = "</b>";
		public static string DefaultBrTag = "<br>";

        public static string SummaryDescription = "Summary";
		#endregion
	}

}
