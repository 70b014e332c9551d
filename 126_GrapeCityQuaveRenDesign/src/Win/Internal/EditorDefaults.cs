/*
 * Gathers the editor's default settings in one place as public static fields and a few constants.
 * These cover option flag sets built by OR-ing enum members, colors, font styles, brace pairs,
 * delimiter and tag strings, visible symbols for whitespace and line ends, sizes, counts and
 * delays, and navigation keys. Every value comes from a field initializer, and the class has no
 * methods or instance members. Apart from the five const members, the fields are static but not
 * readonly, so assigning one changes the value that every later reader of that field sees.
 */
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.CodeCompletion;
using VelneNo.Editor.TextSource;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	#region Defaults
	/// <summary>
	/// Has no instance members, so callers read the fields and constants through the type name
	/// rather than from an instance.
	/// </summary>
	class EditorDefaults
	{
		#region Defaults
		public static OutlineOptions DefaultOutlineOptions = OutlineOptions.ShowAll;
		/// <summary>
		/// The bitwise OR merges three GutterOptions members into one value; dropping a member from
		/// this expression turns off only that option.
		/// </summary>
		public static GutterOptions DefaultGutterOptions = GutterOptions.LineNumbers | GutterOptions.BookMarks | GutterOptions.LineModificators;
		public static CodeCompletionFlags DefaultCodeCompletionFlags = CodeCompletionFlags.KeyWords | CodeCompletionFlags.Functions | CodeCompletionFlags.Members;
		public static PrintOptions DefaultPrintOptions = PrintOptions.Header | PrintOptions.LineNumbers | PrintOptions.MarkBookmarks | PrintOptions.MarkSelection | PrintOptions.Color;
		public static SelectionOptions DefaultSelectionOptions = SelectionOptions.Selection | SelectionOptions.ShowMarks | SelectionOptions.Overwrite;
		public static NavigateOptions DefaultNavigateOptions = NavigateOptions.BackAfterDelete;
		public static IndentOptions DefaultIndentOptions = IndentOptions.BackSpaceUnindent;
		public static UndoOptions DefaultUndoOptions = UndoOptions.None;
		public static SearchOptions DefaultSearchOptions = SearchOptions.FromStart;
		public static LineStyleOptions DefaultLineStyleOptions = LineStyleOptions.None;
		public static RulerOptions DefaultRulerOptions = RulerOptions.Visible | RulerOptions.Indent | RulerOptions.Margins;
		public static AllowedSelectionMode DefaultSelectionMode = AllowedSelectionMode.Text | AllowedSelectionMode.Column;
		public static ScrollingOptions DefaultScrollingOptions = ScrollingOptions.VerticalIfNeeded;

		/// <summary>
		/// Color.Empty is a distinct value whose IsEmpty is true, not black or transparent, so code
		/// that reads it can tell "no color chosen" apart from any real color.
		/// </summary>
		public static Color DefaultBracesForeColor = Color.Empty;
		public static Color DefaultBracesBackColor = Color.Empty;
		public static Color DefaultArrowBackColor = Color.Yellow;
		public static Color DefaultArrowForeColor = Color.Black;
		public static Color DefaultLineBookmarksColor = Color.Red;
		public static Color DefaultLineNumbersForeColor = Color.DarkGray;
		public static Color DefaultLineNumbersBackColor = Color.Empty;
		public static Color DefaultLineStyleForeColor = Color.White;
		public static Color DefaultLineStyleBackColor = Color.Silver;
		public static Color DefaultPrintHeaderForeColor = Color.Red;
		/// <summary>
		/// The three-argument Color.FromArgb overload takes red, green and blue and sets alpha to
		/// 255, so this color is fully opaque.
		/// </summary>
		public static Color DefaultTransparentColor = Color.FromArgb(0xFF, 0x00, 0xFF);
		public static Color DefaultUrlForeColor = Color.Blue;
		public static Color DefaultGutterBackColor = Color.Empty;
		public static Color DefaultGutterForeColor = Color.Empty;
		public static Color DefaultDisabledForeColor = Color.LightGray;
		public static Color DefaultInfoBackColor = Color.FloralWhite;
		public static Color DefaultLineSeparatorColor = Color.Empty;
		public static Color DefaultLineSeparatorLineColor = Color.LightGray;
		public static Color DefaultContentDividerColor = Color.Empty;
		public static Color DefaultHighlightForeColor = Color.Empty;
		public static Color DefaultHighlightBackColor = Color.Empty;
		public static Color DefaultInactiveHighlightForeColor = Color.Empty;
		public static Color DefaultInactiveHighlightBackColor = Color.Empty;
		public static Color DefaultSelectionBorderColor = Color.Empty;
		public static Color DefaultSelectionDragColor = Color.LightGray;
		public static Color DefaultMarginForeColor = Color.LightCoral;
		public static Color DefaultMarginColumnForeColor = Color.LightCoral;
		public static Color DefaultColumnsIndentForeColor = Color.Silver;
		public static Color DefaultOutlineForeColor = Color.CornflowerBlue;
		public static Color DefaultSpellForeColor = Color.Red;
		public static Color DefaultHeaderFontColor = Color.Empty;
		public static Color DefaultRulerBackColor = Color.White;
		public static Color DefaultRulerIndentBackColor = Color.Pink;
		public static Color DefaultLineModificatorChangedColor = Color.Yellow;
		public static Color DefaultLineModificatorSavedColor = Color.LimeGreen;
		public static Color DefaultHyperTextForeColor = Color.RoyalBlue;
		public static Color DefaultWhiteSpaceForeColor = Color.LightSteelBlue;
		/// <summary>
		/// Same three-argument overload as above, so alpha is again 255.
		/// </summary>
		public static Color DefaultSnippetBackColor = Color.FromArgb(0xFF, 0xF8, 0xC6);
		public static Color DefaultPageBackColor = Color.White;
		public static Color DefaultPageBorderColor = Color.LightGray;
		public static Color DefaultUserMarginBackColor = Color.White;
		public static Color DefaultUserMarginForeColor = Color.LightGray;

		public static FontStyle DefaultBracesFontStyle = FontStyle.Bold;
		public static FontStyle DefaultHeaderFontStyle = FontStyle.Bold;
		public static FontStyle DefaultUrlFontStyle = FontStyle.Underline;
		public static FontStyle DefaultCommentsFontStyle = FontStyle.Italic;

		/// <summary>
		/// The two arrays line up by position: '{' with '}', '(' with ')', '[' with ']', and '%' at
		/// index 3 in both. Both arrays must keep the same length and order for these pairs to stay
		/// aligned.
		/// </summary>
		public static char[] DefaultOpenBraces = new[] { '{', '(', '[', '%' };
		public static char[] DefaultClosingBraces = new[] { '}', ')', ']', '%' };

		public static string DefaultOutlineText = "...";
		public static string ColumnSeparator = ", ";
		/// <summary>
		/// Starts with a space and a tab; "\\" is one backslash and "\"" one double quote. Unlike
		/// the spell and autocorrect sets below, this set has no ';'.
		/// </summary>
		public static string DefaultDelimiters = " \t~!@#$%^&*()_-+|\\={}[]:\"'.,<>./?";
		public static string DefaultUrlChars = ".,;:[](){}<>";
		/// <summary>
		/// Holds the same characters as DefaultAutoCorrectDelimiters plus the two trailing Cyrillic
		/// letters. Like the symbols and the '№' further down, these non-ASCII literals need a
		/// source encoding that keeps them intact.
		/// </summary>
		public static string DefaultSpellDelimiters = " \t~!@#$%^&*()_-+|\\={}[]:\"'.,<>/?;ёЁ";
		public static string DefaultAutoCorrectDelimiters = " \t~!@#$%^&*()_-+|\\={}[]:\"'.,<>/?;";
		public static string MailTo = "mailto:";
		public static string WWW = "www";
		public static string HTTPProtocol = "http://";
		public static string FTPProtocol = "ftp://";
		public static string GopherProtocol = "gopher://";
		public static string DradeVotocol = "file://";
		public static string PageTag = "[Page ~N]";
		public static string PagesTag = "[Pages ~T]";
		public static string DateTag = "~Date";
		public static string TimeTag = "~Time";
		public static string UserTag = "[User ~N]";
		public static string HeaderFontName = "Arial";
		public static int DefaultPageHorzOffset = 40;
		public static int DefaultPageVertOffset = 20;
		public static int DefaultPageMargin = 10;
		public static int DefaultPageMarginSize = 10;
		public static string DefaultUserMarginText = "~#";
		public static string LineTag = "~L";
		public static string CharsTag = "~R";
		public static char TabSymbol = '»';
		public static char SpaceSymbol = '·';
		public static char LongSpaceSymbol = '—';
		public static char EolSymbol = '¶';
		public static char EofSymbol = '†';
		/// <summary>
		/// Unlike its neighbors, this character is written as a numeric cast rather than a literal;
		/// the cast turns the code 0xAC into a char.
		/// </summary>
		public static char WordWrapSymbol = (char)0xAC;
		public static string DottedText = "...";
		/// <summary>
		/// Includes tab, carriage return and line feed through escapes, and both quote characters
		/// through \' and \".
		/// </summary>
		public static string DefaultCodeCompletionChars = " \\:<>.?!@#$%^&*()+=[]{}/,;\t\r\n-|~`\'\"№";
		/// <summary>
		/// "\a" is the alert control character U+0007. All three patterns share the "&lt;%\a" start
		/// and "%&gt;" end: the selected form adds '|' before the end, and the end form adds
		/// "&lt;&amp;selection&amp;&gt;|".
		/// </summary>
		public static string DefaultSnippetPattern = "<%\a%>";
		public static string DefaultSnippetSelectedPattern = "<%\a|%>";
		public static string DefaultSnippetEndPattern = "<%\a<&selection&>|%>";

		/// <summary>
		/// The default of 8 sits below MaxDropDownCount, which is 20.
		/// </summary>
		public static int DefaultDropDownCount = 8;
		public static int MaxDropDownCount = 20;
		public static int DefaultMinListBoxWidth = 240;
		public static int DefaultMinListBoxHeight = 90;
		public static int DefaultHintDelay = 500;
		public static int MaxHintWindowWidth = 300;
		public static int MaxHintWindowCount = 3;
		public static int DefaultHintOffsetX = 16;
		public static int DefaultHintOffsetY = 16;
		public static int DefaultSpacesInTab = 4;
		public static float DefaultCodeCompletionFontSize = 8.0f;
		public static string DefaultCodeCompletionFont = "Courier New";

		public static int DefaultRulerHeight = 20;
		public static int DefaultRulerIndentSize = 4;
		public static int DefaultRulerHitWidth = 5;
		public static int DefaultRulerMinWidth = 20;
		public static RulerUnits DefaultRulerUnits = RulerUnits.Characters;
		public static string DefaultRulerFontName = "Courier New";
		public static float DefaultRulerFontSize = 8.0f;

		/// <summary>
		/// Being const, this value is copied into each compiled place that reads it, so a change
		/// only takes effect in assemblies that are rebuilt.
		/// </summary>
		public const int DefaultPrintHeaderOffsetX = 24;
		public const int DefaultPrintHeaderOffsetY = 8;

		public const int MinPageIndent = 4;

		/// <summary>
		/// An enum value can be const because it is a compile-time constant, unlike the Color and
		/// array defaults above.
		/// </summary>
		public const EditBorderStyle DefaultBorderStyle = EditBorderStyle.Fixed3D;

		public static int DefaultCaretWidth = 1;
		public static int DefaultHorzScrollSize = 10;
		public static int DefaultHorzScrollDelta = 50;
		public static int DefaultSmoothScrollSteps = 3;
		public static int DefaultSmoothScrollDelay = 1;
		public static int DefaultSmoothScrollPause = 1;

		public static int DefaultGutterWidth = 60;
		public static int DefaultUserMarginWidth = 160;
		public static int DefaultMarginPosition = 135;
		public static int DefaultColumnMarginPosition = 990;
		public static int DefaultMarginHitWidth = 3;

		public static int DefaultTabStop = 4;

		public static int DefaultParserDelta = 400;
		public static int MaxPaintChar = 2000;
		public static int DefaultLineModificatorWidth = 3;
		public static int DefaltScrollSplitterSize = 20;
		public static int DefaultScrollDeltaRatio = 3;
		public static int DefaultCompletionStartDelay = 300;
		public static int MaxFontSize = 72;
		public static int DefaultSelDelay = 300;
		public static int DefaultDragDelay = 300;
		public static int DefaultOutlineDelay = 400;
		public static int DefaultBracesDelay = 600;
		public static int DefaultHideHintDelay = 4000;
		public static int DefaultWrapDelta = 10;
		public static int DefaultCollasedImageWidth = 8;
		public static int DefaultColumnSeparator = -1;
		public static int DefaultRowSeparator = -1;
		public static int DefaultLineNumbersStart = 1;
		public static int DefaultLineNumbersIndent = 60;
		public static int DefaultOutliningIndent = 0;
		public static int DefaultBookMarkImageIndex = 0;
		public static int DefaultWrapImageIndex = 1;

		/// <summary>
		/// 120 is the Windows mouse-wheel step for one notch. Dividing a MouseEventArgs.Delta by it
		/// gives the notch count, for example 240 / 120 = 2, and -120 / 120 = -1 for one notch the
		/// other way.
		/// </summary>
		public const int WheelDelta = 120;

		/// <summary>
		/// Sixteen entries: the four arrows, PageUp (Keys.Prior), PageDown (Keys.Next), Home and
		/// End, each listed alone and again OR-ed with Keys.Control. A lookup only matches the
		/// exact key-and-modifier values listed here, so Shift combinations are not in the set.
		/// </summary>
		public static Keys[] NavKeys = {
													   Keys.Up,
													   Keys.Down,
													   Keys.Left,
													   Keys.Right,
													   Keys.Up | Keys.Control,
													   Keys.Down | Keys.Control,
													   Keys.Left | Keys.Control,
													   Keys.Right | Keys.Control,
													   Keys.Prior,
													   Keys.Next,
													   Keys.Prior | Keys.Control,
													   Keys.Next | Keys.Control,
													   Keys.Home, Keys.End,
													   Keys.Home | Keys.Control,
													   Keys.End | Keys.Control 
												   };
		#endregion
	}
	#endregion Defaults
}
