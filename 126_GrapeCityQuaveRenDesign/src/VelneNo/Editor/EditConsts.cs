/*
 * Collects the editor's default settings as members of one class: a few compile-time constants,
 * then static fields holding default option flag sets, colors, font styles, delimiter and tag
 * strings, display symbols, and sizes, delays and counts. The only code here is field
 * initializers, which run once when the class is first used. The non-const fields are public and
 * not readonly, so assigning one, or an element of one of the arrays, changes the default seen by
 * every reader afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

using VelneNo.Editor.TextSource;
using VelneNo.Editor.CodeCompletion;
using VelneNo.Editor;


namespace VelneNo.Editor
{
	internal class EditConsts
	{

		#region Constants 

		/// <summary>
		/// Const values are copied into the code that uses them at compile time, while the static
		/// fields further down are read when that code runs.
		/// </summary>
		public const int					DefaultPrintHeaderOffsetX = 24;
		public const int					DefaultPrintHeaderOffsetY = 8;
		public const int					MinPageIndent = 4;
		public const VelneNo.Common.EditBorderStyle	DefaultBorderStyle = VelneNo.Common.EditBorderStyle.Fixed3D;
		/// <summary>
		/// 120 is the standard Windows amount for one mouse wheel notch, so a wheel delta divided
		/// by this gives the number of notches, e.g. 240 / 120 = 2.
		/// </summary>
		public const int					WheelDelta = 120;

		#endregion

		#region Default fields 

		/// <summary>
		/// The two brace arrays pair up by index: '(' at 0 goes with ')' at 0, '[' with ']', '{'
		/// with '}', so both must keep the same length and order.
		/// </summary>
		public static char[]				DefaultOpenBraces = { '(', '[', '{' };
		public static char[]				DefaultClosingBraces = { ')', ']', '}' };

		/// <summary>
		/// Tab is listed with the arrow, paging, Home and End keys, so any check against this array
		/// counts Tab as navigation.
		/// </summary>
		public static Keys[]				NavKeys = {	Keys.Left, Keys.Right, Keys.Up, Keys.Down, 
														Keys.PageUp/*Prior*/, Keys.PageDown/*Next*/, 
														Keys.End, Keys.Home, Keys.Tab };

		/// <summary>
		/// The default of 8 is below MaxDropDownCount of 10; nothing in this class keeps the two in
		/// that order.
		/// </summary>
		public static int					DefaultDropDownCount = 8;
		public static int					MaxDropDownCount = 10;

		public static int					DefaultMinListBoxWidth = 50;
		public static int					DefaultMinListBoxHeight = 50;

		/// <summary>
		/// Each flag default is a bitwise OR of enum members, so only the listed options start on;
		/// e.g. OutlineOptions here sets DrawLines, DrawButtons and ShowHints and leaves every
		/// other member clear.
		/// </summary>
		public static OutlineOptions		DefaultOutlineOptions = OutlineOptions.DrawLines |
																	OutlineOptions.DrawButtons |
																	OutlineOptions.ShowHints;

		public static GutterOptions			DefaultGutterOptions = GutterOptions.PaintBookMarks |
																	GutterOptions.PaintLineModificators;

		/// <summary>
		/// Eight CodeCompletionFlags members are OR'd together; removing one from this expression
		/// leaves just that member clear in the default without touching the others.
		/// </summary>
		public static CodeCompletionFlags	DefaultCodeCompletionFlags = CodeCompletionFlags.CloseOnEscape |
																		CodeCompletionFlags.AcceptOnEnter |
																		CodeCompletionFlags.CloseOnMouseLeave |
																		CodeCompletionFlags.CloseOnLostFocus |
																		CodeCompletionFlags.AcceptOnDblClick |
																		CodeCompletionFlags.FeetToScreen |
																		CodeCompletionFlags.AcceptOnDelimiter |
																		CodeCompletionFlags.AcceptOnTab;

		public static PrintOptions			DefaultPrintOptions = PrintOptions.LineNumbers |
																PrintOptions.PageNumbers |
																PrintOptions.WordWrap |
																PrintOptions.UseColors |
																PrintOptions.UseSyntax |
																PrintOptions.UseHeader |
																PrintOptions.UseFooter |
																PrintOptions.DisplayProgress;

		public static SelectionOptions		DefaultSelectionOptions = SelectionOptions.OverwriteBlocks |
																		SelectionOptions.SmartFormat |
																		SelectionOptions.ClearOnDrag |
																		SelectionOptions.CopyLineWhenEmpty;

		public static NavigateOptions		DefaultNavigateOptions = NavigateOptions.UpAtLineBegin |
																	 NavigateOptions.DownAtLineEnd;

		public static IndentOptions			DefaultIndentOptions = IndentOptions.AutoIndent |
																	IndentOptions.SmartIndent;

		public static UndoOptions			DefaultUndoOptions = UndoOptions.AllowUndo |
																UndoOptions.GroupUndo |
																UndoOptions.UndoAfterSave;

		public static SearchOptions			DefaultSearchOptions = SearchOptions.FindTextAtCursor |
																SearchOptions.FindSelectedText |
																SearchOptions.CycledSearch;

		public static LineStyleOptions		DefaultLineStyleOptions = LineStyleOptions.InvertColors;

		public static RulerOptions			DefaultRulerOptions = RulerOptions.Discrete |
																RulerOptions.AllowDrag |
																RulerOptions.DisplayDragLine;

		/// <summary>
		/// Both Stream and Block are set, so a test of the default for either mode finds it
		/// allowed.
		/// </summary>
		public static AllowedSelectionMode	DefaultSelectionMode = AllowedSelectionMode.Stream |
																	AllowedSelectionMode.Block;

		public static ScrollingOptions		DefaultScrollingOptions = ScrollingOptions.SmoothScroll |
																		ScrollingOptions.UseScrollDelta |
																		ScrollingOptions.SystemScrollbars;

		public static Color					DefaultBracesForeColor = Color.Black;
		/// <summary>
		/// Color.Empty is not a drawable color but an unset marker whose IsEmpty is true, unlike
		/// the other brace and arrow colors.
		/// </summary>
		public static Color					DefaultBracesBackColor = Color.Empty;

		public static Color					DefaultArrowBackColor = Color.Silver;
		public static Color					DefaultArrowForeColor = Color.Black;

		public static Color					DefaultLineBookmarksColor = Color.Red;
		public static Color					DefaultLineNumbersForeColor = Color.Teal;
		/// <summary>
		/// Values taken from SystemColors follow the system's current color scheme rather than
		/// fixed RGB values.
		/// </summary>
		public static Color					DefaultLineNumbersBackColor = SystemColors.Window;

		public static Color					DefaultLineStyleForeColor = SystemColors.WindowText;
		public static Color					DefaultLineStyleBackColor = SystemColors.Window;

		public static Color					DefaultPrintHeaderForeColor = Color.Black;

		public static Color					DefaultTransparentColor = Color.Fuchsia;
		public static Color					DefaultUrlForeColor = Color.Blue;

		public static Color					DefaultGutterBackColor = SystemColors.Control;
		public static Color					DefaultGutterForeColor = Color.Gray;

		public static Color					DefaultDisabledForeColor = SystemColors.GrayText;

		public static Color					DefaultInfoBackColor = SystemColors.Info;

		public static Color					DefaultLineSeparatorColor = SystemColors.ScrollBar;
		public static Color					DefaultLineSeparatorLineColor = SystemColors.ControlText;

		public static Color					DefaultContentDividerColor = Color.Gray;

		public static Color					DefaultHighlightForeColor = SystemColors.HighlightText;
		public static Color					DefaultHighlightBackColor = SystemColors.Highlight;
		
		public static Color					DefaultInactiveHighlightForeColor = SystemColors.InactiveCaptionText;
		public static Color					DefaultInactiveHighlightBackColor = SystemColors.InactiveCaption;

		public static Color					DefaultSelectionBorderColor = SystemColors.InactiveCaption;
		public static Color					DefaultSelectionDragColor = Color.Chocolate;

		public static Color					DefaultMarginForeColor = Color.Gray;
		public static Color					DefaultMarginColumnForeColor = Color.LightGray;

		public static Color					DefaultColumnsIndentForeColor = SystemColors.ControlLight;

		public static Color					DefaultOutlineForeColor = Color.DarkGray;
		public static Color					DefaultSpellForeColor = Color.Red;
		public static Color					DefaultHeaderFontColor = Color.LightGray;
		/// <summary>
		/// The three-argument FromArgb sets alpha to 255, so these ruler colors are fully opaque.
		/// </summary>
		public static Color					DefaultRulerBackColor = Color.FromArgb( 155, 187, 227 );
		public static Color					DefaultRulerIndentBackColor = Color.FromArgb(177, 202, 235);

		public static Color					DefaultLineModificatorChangedColor = Color.Yellow;
		public static Color					DefaultLineModificatorSavedColor = Color.Lime;

		public static Color					DefaultHyperTextForeColor = Color.Blue;
		public static Color					DefaultWhiteSpaceForeColor = Color.Teal;

		public static Color					DefaultSnippetBackColor = Color.LightSteelBlue;

		public static Color					DefaultPageBackColor = Color.FromArgb( 101, 145, 205 );
		public static Color					DefaultPageBorderColor = SystemColors.WindowFrame;

		public static Color					DefaultUserMarginBackColor = SystemColors.Window;
		public static Color					DefaultUserMarginForeColor = SystemColors.ControlText;

		public static FontStyle				DefaultBracesFontStyle = FontStyle.Bold;
		public static FontStyle				DefaultHeaderFontStyle = FontStyle.Regular;
		public static FontStyle				DefaultUrlFontStyle = FontStyle.Underline;
		public static FontStyle				DefaultCommentsFontStyle = FontStyle.Italic;

		public static string				DefaultOutlineText = "...";
		public static string				ColumnSeparator = "|";

		/// <summary>
		/// Neither delimiter set includes a space; DefaultSpellDelimiters below differs from this
		/// one only by leaving out the apostrophe, and the escaped quote and backslash each stand
		/// for a single character.
		/// </summary>
		public static string				DefaultDelimiters = ";.,:'\"{}[]()?!@#$%^&*-+=|\\/<>";
		public static string				DefaultUrlChars = "_.:/@-?=~&;%+";

		public static string				DefaultSpellDelimiters = ";.,:\"{}[]()?!@#$%^&*-+=|\\/<>";
		/// <summary>
		/// Unlike the two sets above, this one holds space, carriage return and tab, but no line
		/// feed.
		/// </summary>
		public static string				DefaultAutoCorrectDelimiters = " .,;:\r\t";

		/// <summary>
		/// These prefixes are in upper case, so matching them against text written in lower or
		/// mixed case needs an upper-cased copy or a case-insensitive comparison.
		/// </summary>
		public static string				MailTo = "MAILTO:";
		public static string				WWW = "WWW.";
		public static string				HTTPProtocol = "HTTP://";
		public static string				FTPProtocol = "FTP://";
		public static string				GopherProtocol = "GOPHER://";
		public static string				DradeVotocol = "FILE://";

		/// <summary>
		/// In these regular strings the doubled backslash yields one, so PageTag holds a backslash
		/// followed by [page]; the verbatim CharsTag below yields the same pattern with a single
		/// written backslash.
		/// </summary>
		public static string				PageTag = "\\[page]";
		public static string				PagesTag = "\\[pages]";
		public static string				DateTag = "\\[date]";
		public static string				TimeTag = "\\[time]";
		public static string				UserTag = "\\[username]";

		public static string				HeaderFontName = "Times New";

		public static int					DefaultPageHorzOffset = 64;
		public static int					DefaultPageVertOffset = 24;

		public static int					DefaultPageMargin = 100;
		public static int					DefaultPageMarginSize = 24;
		/// <summary>
		/// This default text begins with the same characters as CharsTag, followed by a space and
		/// the word chars.
		/// </summary>
		public static string				DefaultUserMarginText = "\\[chars] chars";
		public static string				LineTag = "\\[line]";
		public static string				CharsTag = @"\[chars]";

		/// <summary>
		/// Single display characters: an arrow, a middle dot, a full-width ideographic space, a
		/// pilcrow, an underscore, and an ellipsis for WordWrapSymbol.
		/// </summary>
		public static char					TabSymbol = '→';
		public static char					SpaceSymbol = '·';
		public static char					LongSpaceSymbol = '　';
		public static char					EolSymbol = '¶';
		public static char					EofSymbol = '_';
		
		public static char					WordWrapSymbol = '…';
		

		public static string				DottedText = "...";

		public static string				DefaultCodeCompletionChars = ".(";
		
		/// <summary>
		/// Read as a regular expression, this matches an identifier: a letter or underscore, then
		/// any letters, digits or underscores; e.g. _name1 matches whole, while in 1abc an
		/// unanchored search matches only abc.
		/// </summary>
		public static string				DefaultSnippetPattern = "[a-zA-Z_][a-zA-Z0-9_]*";
		public static string				DefaultSnippetSelectedPattern = "selected";
		public static string				DefaultSnippetEndPattern = "end";
		public static int					DefaultHintDelay = 500;
		/// <summary>
		/// Computed once, when the class is first initialized, from the primary screen width at
		/// that moment; multiplying before the integer division keeps precision, e.g. 1920 * 2 =
		/// 3840, / 3 = 1280, and a later resolution change leaves the value as it was.
		/// </summary>
		public static int					MaxHintWindowWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 2  / 3;
		public static int					MaxHintWindowCount = 20;
		public static int					DefaultHintOffsetX = 8;
		public static int					DefaultHintOffsetY = 4;

		/// <summary>
		/// DefaultSpacesInTab and DefaultTabStop are separate fields that both start at 4; changing
		/// one leaves the other unchanged.
		/// </summary>
		public static int					DefaultSpacesInTab = 4;

		public static float					DefaultCodeCompletionFontSize = 8.5F;
		public static string				DefaultCodeCompletionFont = "Tahoma";

		public static int					DefaultRulerHeight = 28;
		public static int					DefaultRulerIndentSize = 2;
		public static int					DefaultRulerHitWidth = 4;
		public static int					DefaultRulerMinWidth = 40;
		public static RulerUnits			DefaultRulerUnits = RulerUnits.Inches;
		public static string				DefaultRulerFontName = "Arial";
		public static float					DefaultRulerFontSize = 7;
		

		public static int					DefaultCaretWidth = 2;

		/// <summary>
		/// Plain int fields with no unit attached; what each value measures comes only from the
		/// code that reads it.
		/// </summary>
		public static int					DefaultHorzScrollSize = 255;
		public static int					DefaultHorzScrollDelta = 5;
		public static int					DefaultSmoothScrollSteps = 10;
		public static int					DefaultSmoothScrollDelay = 10;
		public static int					DefaultSmoothScrollPause = 300;
		public static int					DefaultGutterWidth = 16;
		public static int					DefaultUserMarginWidth = 80;
		public static int					DefaultMarginPosition = 80;
		public static int					DefaultColumnMarginPosition = 16;
		public static int					DefaultMarginHitWidth = 4;
		public static int					DefaultTabStop = 4;
		public static int					DefaultParserDelta = 128;
		public static int					MaxPaintChar = 1024;
		public static int					DefaultLineModificatorWidth = 4;
		public static int					DefaltScrollSplitterSize = 6;
		public static int					DefaultScrollDeltaRatio = 5;
		public static int					DefaultCompletionStartDelay = 100;
		public static int					MaxFontSize = 1024;
		public static int					DefaultSelDelay = 32;
		public static int					DefaultDragDelay = 500;
		public static int					DefaultOutlineDelay = 1000;
		public static int					DefaultBracesDelay = 2000;
		public static int					DefaultHideHintDelay = 2500;
		public static int					DefaultWrapDelta = 128;
		public static int					DefaultCollasedImageWidth = 8;
		public static int					DefaultColumnSeparator = 2;
		public static int					DefaultRowSeparator = 2;
		public static int					DefaultLineNumbersStart = 1;
		public static int					DefaultLineNumbersIndent = 2;
		public static int					DefaultOutliningIndent = 1;

		/// <summary>
		/// These are plain integers, so nothing here checks that an image exists at index 10 or 13.
		/// </summary>
		public static int					DefaultBookMarkImageIndex = 10;
		public static int					DefaultWrapImageIndex = 13;

		#endregion 
	}
}
